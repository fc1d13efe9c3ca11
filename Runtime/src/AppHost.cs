using System.Collections.Generic;
using Runtime;

/// <summary>
/// Process-wide remote desktop state: the desktop sessions on this machine and the one being
/// remoted.
/// </summary>
internal sealed class AppHost
{
    private static readonly AppHost instance = new();
    private readonly object sync = new();
    private List<DesktopSession> activeSessions = [];
    private int activeSessionId;

    public static AppHost GetInstance() => instance;

    public List<DesktopSession> ActiveSessions { get { lock (sync) return activeSessions; } }

    public int ActiveSessionId { get { lock (sync) return activeSessionId; } }

    /// <summary>
    /// Keeps the sessions the agent reports to supervisors.
    /// </summary>
    public void UpdateActiveSessions(List<DesktopSession> sessions, AgentController agentController)
    {
        lock (sync) activeSessions = sessions ?? [];
    }

    public void SetActiveSessionId(int sessionId)
    {
        lock (sync) activeSessionId = sessionId;
    }
}
