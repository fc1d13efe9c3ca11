/// <summary>
/// State of a user in the list the service sends; the popup lists only Connected users.
/// </summary>
internal enum UserStatus
{
    Connected,
    Disconnected
}

/// <summary>
/// A supervisor connected to this device, as the desktop UI shows it.
/// </summary>
internal sealed class ConnectedUser
{
    /// <summary>The supervisor's id (the service's uid), sent back to drop its connection.</summary>
    public byte[] ConnectionID { get; set; }

    public string UserName { get; set; }

    /// <summary>The supervisor's alias: its machine name; empty for a local connection.</summary>
    public string UserAlias { get; set; }

    /// <summary>The user's state.</summary>
    public UserStatus StopInvolontarily { get; set; }
}
