namespace Runtime.Internal;

// Payloads the agent raises for supervisor requests and assistance notifications; the service
// relays them to its desktop UI and helper.

internal enum RemoteControlMode
{
    Undefined,
    Attended,
    Unattended
}

[MessageContract]
internal struct DaRequestAssitReqMessage
{
    [Order(0)] public bool requested;
}

[MessageContract]
internal struct DeviceCanRequestAssistanceNotify
{
    [Order(0)] public bool canRequestAssistance;
}

[MessageContract]
internal struct RequireInfoForAssistanceRequestNotify
{
    [Order(0)] public bool requireInfo;
}

[MessageContract]
internal struct RegisterDeviceReply
{
    [Order(0)] public int status;
}

[MessageContract]
internal struct ScreenRefresh
{
    [Order(0)] public uint refreshMode;
    [Order(1)] public byte[] prevScreenHash;
    [Order(2)] public bool autoGetPrevScreenHash;
}

[MessageContract]
internal struct SelectDisplay
{
    [Order(0)] public uint displayIndex;
}

[MessageContract]
internal struct MouseMessage
{
    [Order(0)] public uint mouseX;
    [Order(1)] public int mouseY;
    [Order(2)] public int mouseState;
}

[MessageContract]
internal struct KeyMessage
{
    [Order(0)] public int delphiKey;
    [Order(1)] public int flags;
}

/// <summary>Values of the "RuntimeMode" setting: connected to the access server or local only.</summary>
internal static class RuntimeMode
{
    public const string LOCAL = "LOCAL";
    public const string SERVICE = "SERVICE";
}
