using System.Text.Json.Serialization;

namespace Runtime.API.Notifications;

/// <summary>
/// Base of every event sent on the device-status stream; the "$type" field names the event.
/// </summary>
[JsonDerivedType(typeof(AnonymousCredentialNotification), "AnonymousCredential")]
[JsonDerivedType(typeof(AssistanceRequestStatusNotification), "AssistanceRequestStatus")]
[JsonDerivedType(typeof(CanOpenAssistanceRequestNotification), "CanOpenAssistanceRequest")]
[JsonDerivedType(typeof(ConnectionStatusNotification), "ConnectionStatus")]
[JsonDerivedType(typeof(ConnectionsNotification), "Connections")]
[JsonDerivedType(typeof(DeviceNameNotification), "DeviceName")]
[JsonDerivedType(typeof(DomainNameNotification), "DomainName")]
[JsonDerivedType(typeof(DomainRegistrationStatusNotification), "DomainRegistrationStatus")]
[JsonDerivedType(typeof(IdentityValidationErrorNotification), "IdentityValidationError")]
[JsonDerivedType(typeof(LicenseStatusNotification), "LicenseStatus")]
[JsonDerivedType(typeof(PasswordProtectionNotification), "PasswordProtection")]
[JsonDerivedType(typeof(RegistrationErrorNotification), "RegistrationError")]
[JsonDerivedType(typeof(RegistrationStatusNotification), "RegistrationStatus")]
[JsonDerivedType(typeof(RequireInfoForAssistanceRequestNotification), "RequireInfoForAssistanceRequest")]
[JsonDerivedType(typeof(SslErrorNotification), "SslError")]
[JsonDerivedType(typeof(UecStatusNotification), "UecStatus")]
public abstract class DeviceStatusNotification;
