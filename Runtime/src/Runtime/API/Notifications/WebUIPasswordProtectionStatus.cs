namespace Runtime.API.Notifications;

/// <summary>Whether the web UI asks for its sign-in password.</summary>
public enum WebUIPasswordProtectionStatus
{
    Unprotected,
    Protected
}

/// <summary>
/// Outcome of the device registration at the access server, as the agent reports it; the numbers
/// are those RegistrationErrorCode shows to the web UI.
/// </summary>
public enum RegistrationStatus
{
    NoError = 0,
    DeviceRegistrationErrorBlobAndPassedHWMismatch = 1,
    DeviceRegistrationErrorBlobAndServerMismatch = 2,
    BlobDecodeException = 3
}
