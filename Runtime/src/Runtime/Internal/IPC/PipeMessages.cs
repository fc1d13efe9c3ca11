using System.Collections.Generic;

namespace Runtime.Internal.IPC;

// Payloads of the local pipe messages (IPCMessageType), written with ObjectSerializer.

[MessageContract]
internal struct IntValuePipeMsg
{
    [Order(0)] public int value;
}

[MessageContract]
internal struct EnableDisableLocalConnectionPipeMsg
{
    [Order(0)] public bool Enabled;
    [Order(1)] public string Password;
}

[MessageContract]
internal struct AnonymousChangedPipeMsg
{
    [Order(0)] public bool state;
    [Order(1)] public string id;
    [Order(2)] public string password;
}

[MessageContract]
internal struct ChatPipeMsg
{
    [Order(0)] public int sessionId;
    [Order(1)] public string operatorName;
    [Order(2)] public string message;
}

[MessageContract]
internal struct UpdateLanguageIpcMessage
{
    [Order(0)] public string language;
}

[MessageContract]
internal struct RuntimeConnClientInfo
{
    [Order(0)] public byte[] uid;
    [Order(1)] public string machineName;
    [Order(2)] public string userName;
    [Order(3)] public string remoteEndPoint;
}

[MessageContract]
internal struct SupervisorListIPCMsg
{
    [Order(0)] public List<RuntimeConnClientInfo> list;
}


[MessageContract]
internal struct ClipboardSetTextPipeMsg
{
    [Order(0)] public int sessionId;
    [Order(1)] public string text;
}

[MessageContract]
internal struct ClipboardGetTextRequestPipeMsg
{
    [Order(0)] public int sessionId;
    [Order(1)] public bool fromLocal;
}

[MessageContract]
internal struct ClipboardSetPushRequestPipeMsg
{
    [Order(0)] public int sessionId;
    [Order(1)] public string text;
}

[MessageContract]
internal struct ScreenRefreshPipeMsg
{
    [Order(0)] public RemoteControlMode controlMode;
    [Order(1)] public uint displayIndex;
    [Order(2)] public uint refreshType;
    [Order(3)] public byte[] prevScreenHash;
    [Order(4)] public bool autoDetect;
}

[MessageContract]
internal struct MouseMessagePipeMsg
{
    [Order(0)] public int mouseX;
    [Order(1)] public int mouseY;
    [Order(2)] public int mouseState;
}

[MessageContract]
internal struct KeyboardMessagePipeMsg
{
    [Order(0)] public int keyVal;
    [Order(1)] public int flags;
}
