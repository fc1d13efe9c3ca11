/// <summary>
/// Status codes of the TLS layer behind SecureSocketStream. Some codes carry two names.
/// </summary>
internal enum SslErrorCode
{
    Success = 0,
    ErrorNone = 0,
    None = 0,
    WantRead = 1,
    WantWrite = 2,
    InternalError = 3,
    CertificateUntrusted = 4,
    CertificateExpired = 5,
    ExpiredCertificate = 5,
    CertificateRevoked = 6,
    CertificateNameMismatch = 7,
    InvalidPeerSubjectName = 7,
}

/// <summary>
/// Failure of the encrypted transport, with the TLS status code and the TLS library's own text.
/// </summary>
internal sealed class TransportException : System.Exception
{
    private readonly SslErrorCode errorCode;

    public TransportException(string message) : this(message, SslErrorCode.InternalError)
    {
    }

    public TransportException(string message, SslErrorCode errorCode) : base(message)
    {
        this.errorCode = errorCode;
    }

    public TransportException(string message, string detail, SslErrorCode errorCode) : base(message + ": " + detail)
    {
        this.errorCode = errorCode;
    }

    public SslErrorCode GetErrorCode()
    {
        return errorCode;
    }
}
