using System.Collections.Generic;

namespace Runtime.Internal.IPC;

// The payloads of the service's local pipe that the desktop UI reads or writes, the same fields in
// the same order as in Runtime/src/Runtime/Internal/IPC/PipeMessages.cs (written with
// ObjectSerializer).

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
