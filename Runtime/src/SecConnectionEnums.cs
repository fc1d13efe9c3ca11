/// <summary>
/// Kind of connection the native SEC service creates: a named pipe or a network port.
/// </summary>
internal enum ConnectionType
{
    NamedPipe = 0,
    Network = 1,
}

/// <summary>
/// Status of a SEC connection as read back from the native service (0 pending, 1 or 2 connected).
/// </summary>
internal enum ConnectionStatus2
{
    Pending,
    Connected,
    Failed,
}

/// <summary>
/// What the shared serial port carries: data only, data with control signals, or data with
/// configuration.
/// </summary>
internal enum DataPortMode
{
    DataPortOnly = 0,
    DataPortConfigCtrlSignals = 1,
    DataPortConfig = 2,
}

/// <summary>
/// The codec field of the connection options: the serial flow control for a shared port (none,
/// XON/XOFF, RTS/CTS) and the key type when it carries a certificate request.
/// </summary>
internal enum CertificateType
{
    None = 0,
    XonXoff = 1,
    RtsCts = 2,
    Dsa = 3,
    ECDsa = 4,
}
