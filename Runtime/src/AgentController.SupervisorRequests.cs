/// <summary>Takes a remote-control request of a supervisor (named in the frame header); true when it is taken.</summary>
internal delegate bool SupervisorRequestHandler(byte[] supervisor, ProtectedBlob request);

internal sealed partial class AgentController
{
    /// <summary>
    /// The supervisors' remote-control requests that OnFrame does not handle itself (the file
    /// explorer, processes and remote desktop: Runtime.FileExplorer.InteractiveFileExplorer).
    /// </summary>
    public event SupervisorRequestHandler SupervisorRequest;

    /// <summary>Answers a supervisor: the frame header names it.</summary>
    public bool SendToSupervisor(byte[] supervisor, RemoteControlMessageType type, object body) => Send(type, body, supervisor);

    /// <summary>A request counts only from a connected supervisor.</summary>
    private bool OnSupervisorRequest(ProtectedBlob blob)
    {
        byte[] supervisor = blob.Header.x;
        if (supervisor is not { Length: 16 } || SupervisorRequest is not { } handler)
            return false;
        lock (SupervisorListeners)
            if (!SupervisorListeners.ContainsKey(supervisor))
                return false;
        return handler(supervisor, blob);
    }
}
