using System.Text.Json.Serialization;

namespace Runtime.API.Data;

/// <summary>
/// Whether the device connects to the access server again after a reboot; "$type" names the mode.
/// </summary>
[JsonDerivedType(typeof(NeverReconnect), nameof(NeverReconnect))]
[JsonDerivedType(typeof(ReconnectOnReboot), nameof(ReconnectOnReboot))]
public abstract class ReconnectConfiguration
{
    public class NeverReconnect : ReconnectConfiguration;

    public class ReconnectOnReboot : ReconnectConfiguration;
}
