using Microsoft.Extensions.DependencyInjection;

namespace Runtime;

internal partial class RuntimeHostService
{
    /// <summary>The port LocalWebSocketServer listens on.</summary>
    private const int LocalConnectionPort = 5937;

    private RuntimeMessageDispatcher? m_hmiDispatcher;

    /// <summary>
    /// On Linux the agent takes the local HMI runtime's commands over the POSIX message queues.
    /// The agent's VPN and internet-sharing refreshes (queued by NetworkManager or asked by the HMI
    /// runtime) re-read the adapters' addresses (IpSupervisor) and the sharing settings
    /// (ConnectionSettings3).
    /// </summary>
    private void StartLocalLinks()
    {
        if (OperatingSystem.IsLinux())
            m_hmiDispatcher ??= new RuntimeMessageDispatcher(m_AccessCtx);
        m_AccessCtx.NetconControl.Requested += RefreshVpnAddresses;
        m_AccessCtx.ProxyControl.Requested += RefreshInternetSharing;
    }

    private void RefreshVpnAddresses()
    {
        try
        {
            IpSupervisor? supervisor = Program.ServiceProvider?.GetService<IpSupervisor>();
            if (supervisor == null)
                return;
            supervisor.RequestRefresh();
            supervisor.CheckAndRefresh(out bool addressesChanged, out bool adaptersChanged, out bool interfacesChanged);
            _logger.Information("VPN addresses refreshed on {Interfaces} (addresses changed {Addresses}, adapters changed {Adapters}, interfaces changed {InterfacesChanged})",
                string.Join(", ", supervisor.GetInterfaceNames()), addressesChanged, adaptersChanged, interfacesChanged);
        }
        catch (Exception e)
        {
            _logger.Error(e, "VPN refresh failed");
        }
    }

    private void RefreshInternetSharing()
    {
        try
        {
            ConnectionSettings3 sharing = ConnectionSettings3.GetInstance();
            _logger.Information("Internet sharing refreshed: adapters [{Adapters}], MAC policy {Mode}, allowed [{Allowed}]",
                string.Join(", ", sharing.GetPathList()), sharing.GetAccessMode(), string.Join(", ", sharing.GetIgnoredList()));
        }
        catch (Exception e)
        {
            _logger.Error(e, "Internet sharing refresh failed");
        }
    }
}
