namespace Runtime.API;

/// <summary>Queues the network refreshes that follow a change of the network settings.</summary>
public interface INetworkManager
{
    ValueTask ForceLanDiscovery();
    ValueTask UpdateInternetSharing();
    ValueTask UpdateVPNConfiguration();
}
