using System.Threading.Channels;

namespace Runtime.API;

/// <summary>
/// Coalesces refresh requests: each kind has a one-slot channel and a single background loop that
/// runs the matching RuntimeHostService call.
/// </summary>
internal class NetworkManager : INetworkManager
{
    private readonly RuntimeHostService _ubiquityRuntimeService;

    private readonly Channel<byte> lanChannel;
    private readonly Channel<byte> internetSharingChannel;
    private readonly Channel<byte> vpnChannel;

    public NetworkManager(RuntimeHostService ubiquityRuntimeService)
    {
        lanChannel = CreateChannel();
        internetSharingChannel = CreateChannel();
        vpnChannel = CreateChannel();

        _ubiquityRuntimeService = ubiquityRuntimeService;

        _ = Task.Run(ProcessLanDiscoveryRequests);

        // Like the other loops, this async lambda runs for the service's lifetime and is not
        // observed, so an exception from the refresh is caught inside it.
        Action internetSharingLoop = async () =>
        {
            while (true)
            {
                _ = await internetSharingChannel.Reader.ReadAsync();

                try
                {
                    _ubiquityRuntimeService.UpdateInternetSharing();
                }
                catch (Exception)
                {
                    // Keep the loop alive so later requests are still processed.
                }
            }
        };

        _ = Task.Run(internetSharingLoop);

        _ = Task.Run(ProcessVpnConfigurationRequests);
    }

    /// <summary>
    /// Returns as soon as the request is queued or dropped, not when discovery finishes.
    /// </summary>
    public async ValueTask ForceLanDiscovery()
    {
        await this.lanChannel.Writer.WriteAsync(0);
    }

    public async ValueTask UpdateInternetSharing()
    {
        await this.internetSharingChannel.Writer.WriteAsync(0);
    }

    public async ValueTask UpdateVPNConfiguration()
    {
        await this.vpnChannel.Writer.WriteAsync(0);
    }

    private async void ProcessVpnConfigurationRequests()
    {
        while (true)
        {
            _ = await vpnChannel.Reader.ReadAsync();

            try
            {
                _ubiquityRuntimeService.UpdateVPNConfig();
                // A VPN config change is always followed by LAN discovery.
                _ubiquityRuntimeService.ForceLanDiscovery();
            }
            catch (Exception)
            {
                // Keep the loop alive so later requests are still processed.
            }
        }
    }

    private async void ProcessLanDiscoveryRequests()
    {
        while (true)
        {
            _ = await lanChannel.Reader.ReadAsync();

            try
            {
                _ubiquityRuntimeService.ForceLanDiscovery();
            }
            catch (Exception)
            {
                // Keep the loop alive so later requests are still processed.
            }
        }
    }

    private Channel<byte> CreateChannel()
    {
        // With capacity 1 and DropWrite, a request made while one is already pending is discarded
        // and writers never wait. A burst of calls therefore results in at most one pending run,
        // plus any run already in progress.
        var options = new BoundedChannelOptions(1)
        {
            SingleWriter = false,
            SingleReader = true,
            AllowSynchronousContinuations = true,
            FullMode = BoundedChannelFullMode.DropWrite
        };

        return Channel.CreateBounded<byte>(options);
    }
}
