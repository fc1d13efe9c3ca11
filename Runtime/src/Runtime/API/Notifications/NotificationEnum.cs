
/*
 * Defines the public notification enums and internal extension methods that translate internal
 * connection, SSL, license and registration codes into them. Each translator is a switch with a
 * catch-all arm, so a value it does not list still maps to a defined public member instead of
 * throwing.
 */
namespace Runtime.API.Notifications;

public static class NotificationEnum
{
    public enum ConnectionStatus
    {
        ConnectedAndValidated = 1,
        Connected = 2,
        Connecting = 3,
        Disconnected = 4,
        Failed = 5
    }

    /// <summary>
    /// Any state outside the five listed is reported as Disconnected.
    /// </summary>
    internal static ConnectionStatus ToConnectionStatus(this ConnectionState connectionState)
    {
        return connectionState switch
        {
            ConnectionState.ConnectedAndValidated => ConnectionStatus.ConnectedAndValidated,
            ConnectionState.Connected => ConnectionStatus.Connected,
            ConnectionState.Connecting => ConnectionStatus.Connecting,
            ConnectionState.Disconnected => ConnectionStatus.Disconnected,
            ConnectionState.Failed => ConnectionStatus.Failed,
            _ => ConnectionStatus.Disconnected
        };
    }

    public enum SSLError
    {
        NoError = 0,
        InvalidCertificate = 1,
        InvalidPeerSubjectName = 2,
        ExpiredCertificate = 3
    }

    /// <summary>
    /// Takes the int form, such as SslErrorStatusEventArgs.ErrorCode, and casts it back to
    /// SslErrorCode. Every code other than none, expired or peer-name mismatch becomes
    /// InvalidCertificate, and so does any unknown number.
    /// </summary>
    internal static SSLError ToSslError(this int sslCallbackError)
    {
        return (SslErrorCode)sslCallbackError switch
        {
            SslErrorCode.ErrorNone => SSLError.NoError,
            SslErrorCode.ExpiredCertificate => SSLError.ExpiredCertificate,
            SslErrorCode.InvalidPeerSubjectName => SSLError.InvalidPeerSubjectName,
            _ => SSLError.InvalidCertificate
        };
    }

    public enum LicenseType
    {
        Undefined = 0,
        Free = 1,
        Pro = 2,
        Basic = 3,
        ProDemo = 4,
        BasicDemo = 5,
        Pro20 = 6,
        ProR = 7,
        Expired = 100,
        WrongOEM = 101,
        UniQloudRuntime = 1500,
        UniQloudRuntimeDemo = 1501
    }

    /// <summary>
    /// Each Legacy kind maps one to one onto its matching public member, and ITTeam and Mentor map
    /// onto the two UniQloudRuntime members. Any other value yields Undefined.
    /// </summary>
    internal static LicenseType ToLicenseType(this int licenseValidationType)
    {
        return (LicenseKind)licenseValidationType switch
        {
            LicenseKind.Legacy1 => LicenseType.Free,
            LicenseKind.Legacy2 => LicenseType.Pro,
            LicenseKind.Legacy3 => LicenseType.Basic,
            LicenseKind.Legacy4 => LicenseType.ProDemo,
            LicenseKind.Legacy5 => LicenseType.BasicDemo,
            LicenseKind.Legacy6 => LicenseType.Pro20,
            LicenseKind.Legacy7 => LicenseType.ProR,
            LicenseKind.Legacy100 => LicenseType.Expired,
            LicenseKind.Legacy101 => LicenseType.WrongOEM,
            LicenseKind.ITTeam => LicenseType.UniQloudRuntime,
            LicenseKind.Mentor => LicenseType.UniQloudRuntimeDemo,
            _ => LicenseType.Undefined
        };
    }

    public enum RegistrationErrorCode
    {
        NoError = 0,
        DeviceRegistrationErrorBlobAndPassedHWMismatch = 1,
        DeviceRegistrationErrorBlobAndServerMismatch = 2,
        BlobDecodeException = 3
    }

    /// <summary>
    /// Only the three listed failure statuses pass through. Every other value, recognized or not,
    /// is reported as NoError, so a failure status not listed here reads as success.
    /// </summary>
    internal static RegistrationErrorCode ToRegistrationErrorCode(this int registrationStatus)
    {
        return (RegistrationStatus)registrationStatus switch
        {
            RegistrationStatus.DeviceRegistrationErrorBlobAndPassedHWMismatch => RegistrationErrorCode
                .DeviceRegistrationErrorBlobAndPassedHWMismatch,
            RegistrationStatus.DeviceRegistrationErrorBlobAndServerMismatch => RegistrationErrorCode
                .DeviceRegistrationErrorBlobAndServerMismatch,
            RegistrationStatus.BlobDecodeException => RegistrationErrorCode.BlobDecodeException,
            _ => RegistrationErrorCode.NoError
        };
    }
}
