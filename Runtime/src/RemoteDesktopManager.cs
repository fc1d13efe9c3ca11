/*
 * Controls a remote desktop component and its helper process behind one lock, tracking two flags:
 * whether remote desktop is started and whether the helper has been answered. Start runs the
 * asynchronous start synchronously and, on success, links session tracking to AppHost. On Windows
 * it does this by subscribing to session-change events, and on Linux by pushing the current
 * session list once. SendStartedReply answers the helper and sets both flags. Stop tells the
 * helper to quit, stops the desktop, clears both flags and resets AppHost to an empty session list
 * and session id 0. ExecuteCAD runs only while started.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using Runtime;
using Runtime.CoreOperations;

internal sealed class RemoteDesktopManager : global::Runtime.IRemoteDesktopManager
{
    private readonly ILogger<RemoteDesktopManager> logger;
    private readonly ICoreRemoteDesktop remoteDesktop;
    private readonly IAgentSession agentSession;
    private readonly AgentController agentController;
    /// <summary>
    /// Every public method except the property holds this lock while blocking on an asynchronous
    /// call, so a slow start or stop delays all the others.
    /// </summary>
    private object syncRoot = new();
    /// <summary>
    /// isHelperReady is set only by SendStartedReply and cleared by Stop and Restart; isStarted
    /// follows the start, stop and restart results.
    /// </summary>
    private bool isStarted, isHelperReady;

    public RemoteDesktopManager(ILogger<RemoteDesktopManager> logger, ICoreRemoteDesktop remoteDesktop, IAgentSession agentSession, AgentController agentController)
    {
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        this.remoteDesktop = remoteDesktop ?? throw new ArgumentNullException(nameof(remoteDesktop));
        this.agentSession = agentSession ?? throw new ArgumentNullException(nameof(agentSession));
        this.agentController = agentController ?? throw new ArgumentNullException(nameof(agentController));
    }

    /// <summary>
    /// Read without taking the lock.
    /// </summary>
    public bool IsRuntimeHelperReadyToCommunicate
    {
        get {
            return isHelperReady;
        }
    }

    public void SendStartedReply()
    {
        lock (syncRoot)
        {
            // A repeated started message is logged and ignored, so the reply is sent at most once
            // until Stop or Restart clears the flag.
            if (isHelperReady)
            {
                logger.LogWarning("ReceivedRuntimeHelperStarted event is already fired");
                return;
            }
            try
            {
                agentSession.Send(IPCMessageType.RuntimeHelperStartedReply, default(PriorityValue));
                // Both flags are set only after Send returns without throwing, so a failed send
                // leaves them unchanged and a later message can retry. This also marks the desktop
                // started even if Start was never called.
                isHelperReady = isStarted = true;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Sending HardResetStartedReply to runtimehelper is failed");
            }
        }
    }

    public void Start(int sessionId)
    {
        lock (syncRoot)
        {
            if (isStarted)
            {
                logger.LogDebug("Remote Desktop is already started");
                return;
            }
            try
            {
                // Any exception, or a false result, leaves isStarted false, so the session wiring
                // below is skipped and a later Start tries again.
                isStarted = remoteDesktop.StartRemoteDesktopAsync(sessionId).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Start remote desktop is throw an exception.");
                isStarted = false;
            }
            if (isStarted)
            {
                // Windows receives ongoing updates through the event, while Linux gets a single
                // snapshot of the sessions at start time.
                if (OperatingSystem.IsWindows())
                {
                    remoteDesktop.ActiveDesktopSessionsChanged += OnActiveDesktopSessionsChanged;
                }
                else if (OperatingSystem.IsLinux())
                {
                    AppHost.GetInstance().UpdateActiveSessions(SystemHelper.DesktopSessionFactory.GetSessions(), agentController);
                }
            }
        }
    }

    public void Stop()
    {
        lock (syncRoot)
        {
            if (!isStarted)
            {
                logger.LogDebug("Remote Desktop is already stopped");
                return;
            }
            try
            {
                try
                {
                    // A failed quit request is only logged, so the desktop is still stopped.
                    agentSession.Send(IPCMessageType.QuitRuntimeHelper, null);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Sending QuitRuntimeHelper to runtimehelper is failed");
                }
                remoteDesktop.StopRemoteDesktopAsync().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Stop remote desktop is throw an exception.");
            }
            finally
            {
                // Cleared in finally, so even a failed stop leaves the manager in the stopped
                // state and lets Start run again.
                isHelperReady = false;
                isStarted = false;
            }
            // isStarted is always false at this point, so the cleanup always runs after a stop
            // attempt.
            if (!isStarted)
            {
                if (OperatingSystem.IsWindows())
                {
                    // Undoes the Windows subscription made in Start; Linux registered no handler.
                    remoteDesktop.ActiveDesktopSessionsChanged -= OnActiveDesktopSessionsChanged;
                }

                // Clears AppHost's session list and sets the active id to 0 whether or not the
                // stop succeeded.
                AppHost.GetInstance().UpdateActiveSessions([], agentController);

                AppHost.GetInstance().SetActiveSessionId(0);
            }
        }
    }

    public void Restart(int sessionId)
    {
        lock (syncRoot)
        {
            isHelperReady = false;
            // Unlike Start, there is no isStarted check, no exception handling and no event
            // wiring. isHelperReady stays false until the helper sends its started message again.
            isStarted = remoteDesktop.RestartRemoteDesktopAsync(sessionId).GetAwaiter().GetResult();
        }
    }

    public void ExecuteCAD()
    {
        lock (syncRoot)
        {
            // Logs a warning and does nothing unless a start, restart or helper reply has marked
            // the desktop started.
            if (!isStarted)
            {
                logger.LogWarning("Remote desktop is not ready");
                return;
            }   
            try
            {
                remoteDesktop.ExecuteCADAsync().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "ExecCAD failed for the active session");
            }
        }
    }

    /// <summary>
    /// Raised by the remote desktop component on Windows and runs without the lock. It sets the new
    /// active id before pushing the updated session list.
    /// </summary>
    private void OnActiveDesktopSessionsChanged(object sender, ActiveDesktopSessionsChangedEventArgs args)
    {
    	AppHost.GetInstance().SetActiveSessionId(args.NewSessionId);
        AppHost.GetInstance().UpdateActiveSessions(args.ActiveSessions, agentController);
    }
}
