namespace Runtime;

/// <summary>
/// Starts, stops and restarts the remote desktop and tracks whether the session agent (runtime
/// helper) has reported it is ready.
/// </summary>
internal interface IRemoteDesktopManager
{
    bool IsRuntimeHelperReadyToCommunicate { get; }
    void SendStartedReply();
    void Start(int sessionId);
    void Stop();
    void Restart(int sessionId);
    void ExecuteCAD();
}
