using System;
using System.ComponentModel;

/// <summary>
/// The agent's connection to the access server: the hosts, port and proxy taken from the settings
/// (built by ConnectionInfoFactory) and the link's actual and requested state. The static fields
/// describe the connection currently in use, for the network parts that probe peers over it.
/// </summary>
internal sealed class FailoverConnection : INotifyPropertyChanged
{
    public enum ConnectionMode
    {
        Direct,
        Proxy,
        Secondary
    }

    public static string transport = string.Empty;
    public static string proxyHost = string.Empty;
    public static ushort proxyPort;
    public static ushort currentPort;
    public static ConnectionMode currentMode;

    public readonly string PrimaryHost;
    public readonly string SecondaryHost;
    public readonly ConnectionSettings2 Settings;
    public readonly string ProxyHost;
    public readonly ushort ProxyPort;
    public readonly string ProxyUser;
    public readonly string ProxyPassword;
    public readonly ushort Port;
    public readonly ushort FallbackPort;
    public readonly ConnectionMode Mode;
    public readonly ConnectionMode CheckedMode;
    public readonly string Name;

    private ConnectionState _connectionStatus = ConnectionState.Disconnected;
    private ConnectionState _requestedStatus = ConnectionState.Disconnected;

    public event PropertyChangedEventHandler PropertyChanged;

    public FailoverConnection(string primaryHost, string secondaryHost, ConnectionSettings2 settings, string proxyHost,
        ushort proxyPort, string proxyUser, string proxyPassword, ushort port, ushort fallbackPort,
        ConnectionMode mode, ConnectionMode checkedMode, string connectionName)
    {
        PrimaryHost = primaryHost;
        SecondaryHost = secondaryHost;
        Settings = settings;
        ProxyHost = proxyHost;
        ProxyPort = proxyPort;
        ProxyUser = proxyUser;
        ProxyPassword = proxyPassword;
        Port = port;
        FallbackPort = fallbackPort;
        Mode = mode;
        CheckedMode = checkedMode;
        Name = connectionName;
        UseHost(primaryHost, mode);
    }

    public ConnectionState ConnectionStatus
    {
        get => _connectionStatus;
        set => Set(ref _connectionStatus, value, nameof(ConnectionStatus));
    }

    public ConnectionState RequestedServerConnectionStatus
    {
        get => _requestedStatus;
        set => Set(ref _requestedStatus, value, nameof(RequestedServerConnectionStatus));
    }

    /// <summary>Connected and ConnectedAndValidated both count as connected.</summary>
    public bool IsConnected => _connectionStatus == ConnectionState.Connected || _connectionStatus == ConnectionState.ConnectedAndValidated;

    /// <summary>
    /// After a failover the static current port is set back to the configured port (no forced
    /// port is kept).
    /// </summary>
    public void ResetForcedPortIfUnset()
    {
        currentPort = Port;
    }

    /// <summary>Records the host the link is about to use, for the static view of the current connection.</summary>
    public void UseHost(string host, ConnectionMode mode)
    {
        transport = host ?? string.Empty;
        proxyHost = ProxyHost ?? string.Empty;
        proxyPort = ProxyPort;
        currentPort = Port;
        currentMode = mode;
    }

    private void Set(ref ConnectionState field, ConnectionState value, string name)
    {
        if (field == value)
            return;
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}

/// <summary>Connection option read from the settings as an int (default 1).</summary>
internal enum ConnectionSettings2
{
    Undefined = -1,
    None = 0,
    Default = 1
}

internal enum EndpointRole
{
    Client,
    Server
}

internal interface IPayloadBuilder
{
    FailoverConnection BuildPacket(AppConfiguration configuration, IServiceHost host, string connectionName);
}

/// <summary>
/// How the agent reaches the access server when the settings name no proxy: through the system's
/// proxy (the https_proxy environment variable) when one is set, else directly.
/// </summary>
internal static class StartupModeResolver
{
    public static FailoverConnection.ConnectionMode ReadStartupMode()
    {
        return string.IsNullOrEmpty(GetProxyVariable())
            ? FailoverConnection.ConnectionMode.Direct
            : FailoverConnection.ConnectionMode.Proxy;
    }

    /// <summary>Like ReadStartupMode, but a proxy value that is not a valid URI gives Direct.</summary>
    public static FailoverConnection.ConnectionMode ReadStartupModeChecked()
    {
        string proxy = GetProxyVariable();
        return !string.IsNullOrEmpty(proxy) && Uri.TryCreate(proxy, UriKind.Absolute, out _)
            ? FailoverConnection.ConnectionMode.Proxy
            : FailoverConnection.ConnectionMode.Direct;
    }

    private static string GetProxyVariable()
    {
        return Environment.GetEnvironmentVariable("https_proxy") ?? Environment.GetEnvironmentVariable("HTTPS_PROXY");
    }
}
