using System.IO.Ports;

/// <summary>
/// Settings of a SEC serial-over-IP port; SocketCommandClient reuses the same fields for the
/// storage daemon's key requests (host, key length, exponent, padding, strength, key type).
/// </summary>
internal sealed class ConnectionOptions2
{
    public EndpointRole Transport { get; set; }
    public string Host { get; set; } = string.Empty;
    public int Port { get; set; }
    public DataPortMode Security { get; set; }
    public int Timeout { get; set; }
    public int MaxRetries { get; set; }
    public int ReadBufferSize { get; set; }
    public int WriteBufferSize { get; set; }
    public Parity ParityMode { get; set; }
    public StopBits StopBitCount { get; set; }
    public CertificateType Codec { get; set; }
    public int Flags { get; set; }
    public int Version { get; set; }
    public string? Label { get; set; }
}

/// <summary>
/// Failure of the SEC serial service or the storage daemon.
/// </summary>
internal sealed class SecException : Exception
{
    public SecException(string message) : base(message)
    {
    }
}
