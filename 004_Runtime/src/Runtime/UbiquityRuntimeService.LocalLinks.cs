namespace Runtime;

internal partial class RuntimeHostService
{
    /// <summary>The port LocalWebSocketServer listens on, as the "RuntimeListeningPort" setting holds it.</summary>
    private const string LocalConnectionPort = "5937";

    private RuntimeMessageDispatcher? m_hmiDispatcher;

    /// <summary>
    /// On Linux the agent takes the local HMI runtime's commands over the POSIX message queues.
    /// </summary>
    private void StartHmiLink()
    {
        if (OperatingSystem.IsLinux())
            m_hmiDispatcher ??= new RuntimeMessageDispatcher(m_AccessCtx);
    }
}
