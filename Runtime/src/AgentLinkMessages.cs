using System;

// Bodies of the agent's messages to and from the access server that no other contract carries.
// The other messages use the contracts named in AgentController.OnFrame.

/// <summary>
/// The device's identity on the access server (DeviceRegistrationInfo after registration,
/// GenerateRuntimeDomainIdentityReply after an identity reset). A device without a domain id is
/// anonymous and is reached with the anonymous id and password.
/// </summary>
[MessageContract]
internal struct DeviceIdentityInfo
{
    [Order(0)] public byte[] DeviceId;
    [Order(1)] public byte[] DomainId;
    [Order(2)] public byte[] TenantId;
    [Order(3)] public string DomainName;
    [Order(4)] public string AnonymousId;
    [Order(5)] public string AnonymousPassword;
}

/// <summary>An assistance request as the device opens it (DeviceOpenRequestAssistanceRequest).</summary>
[MessageContract]
internal struct AssistanceTicket
{
    [Order(0)] public string Name;
    [Order(1)] public string ContactInfo;
    [Order(2)] public string Description;
}

/// <summary>Time range of a connection-log export (ConnectionLogsExportRequest).</summary>
[MessageContract]
internal struct ConnectionLogRange
{
    [Order(0)] public DateTimeOffset From;
    [Order(1)] public DateTimeOffset To;
}

/// <summary>The device's licence as the access server tells it (NotifyDeviceLicenseUpdate): its serial number and kind (a LicenseKind).</summary>
[MessageContract]
internal struct DeviceLicenseInfo
{
    [Order(0)] public string SerialNumber;
    [Order(1)] public int LicenseType;
}
