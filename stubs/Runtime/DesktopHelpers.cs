// STAND-IN (outside code): the desktop side of remote control. On the real host the service starts a
// helper program in the user's desktop session (input filter, screen capture, clipboard), watches the
// X11 desktop on Linux and sends the secure attention sequence through Windows' sas.dll. None of those
// programs or desktops exist in this tree or in a headless container. These classes keep the state the
// service reads (active session, helper started or not) and log what the real helper would be asked.
using System;
using Runtime.Internal.IPC;
using Serilog;

namespace Runtime.Internal.Sessions
{
    internal sealed class DesktopSessionManager
    {
        private static readonly DesktopSessionManager Instance = new DesktopSessionManager();
        private int _activeUserSession;
        private bool _helperRunning;

        public static DesktopSessionManager GetInstance() => Instance;

        public int GetSessionId() => _activeUserSession;

        public int GetActiveUserSession() => _activeUserSession;

        public void SetActiveUserSession(int sessionId) => _activeUserSession = sessionId;

        public void SetCaptureModule(object module)
        {
        }

        public void StartHelper()
        {
            if (!_helperRunning)
                Log.Information("Desktop helper requested for session {Session} (no desktop helper on this host)", _activeUserSession);
            _helperRunning = true;
        }

        public void StopHelper() => _helperRunning = false;
    }

    internal sealed class SessionHelper
    {
        private static readonly SessionHelper Instance = new SessionHelper();

        public static SessionHelper GetInstance() => Instance;

        public int Session { get; private set; }

        public void SetSession(int sessionId) => Session = sessionId;
    }

    internal sealed class RemoteDesktopDaemonHelper
    {
        private static readonly RemoteDesktopDaemonHelper Instance = new RemoteDesktopDaemonHelper();

        public static RemoteDesktopDaemonHelper GetInstance() => Instance;

        public void Initialize()
        {
        }

        public void ReplaceRuntimeSettingsFile(string runtimeTempSettingsFile)
        {
        }
    }
}

namespace Runtime.Internal.UI
{
    internal static class InputFilterHelper
    {
        private static int _readySession = -1;

        /// <summary>The helper reports itself started for a session (RuntimeHelperStarted on the pipe).</summary>
        public static void SetHelperReady(int sessionId) => _readySession = sessionId;

        public static bool IsHelperReady(int sessionId) => _readySession == sessionId;

        public static void CloseHelper(IPCChannel channel)
        {
            if (_readySession >= 0)
                channel?.SendMessage(Runtime.IPCMessageType.QuitRuntimeHelper, null);
            _readySession = -1;
        }

        public static void RestartHelper(int sessionId, IPCChannel channel)
        {
            CloseHelper(channel);
        }
    }
}

namespace Runtime.Internal
{
    internal sealed class X11DesktopWatcher
    {
        private static X11DesktopWatcher _watcher;

        public static X11DesktopWatcher GetWatcher() => _watcher ??= new X11DesktopWatcher();

        public static void Close() => _watcher = null;

        public void SetProperyChanged(Action<uint, string, ulong> handler)
        {
        }
    }

    internal sealed class ControlDesktopNotifier
    {
        private static readonly ControlDesktopNotifier Instance = new ControlDesktopNotifier();

        public static ControlDesktopNotifier GetInstance() => Instance;

        public void ControlDesktopActive(int sessionId, string display, ulong window)
        {
        }
    }
}

namespace Runtime.Internal.Helpers
{
    internal static class SecurityAttentionSequence
    {
        public static void SendSAS()
        {
            Log.Warning("Secure attention sequence requested: needs Windows (sas.dll)");
        }
    }
}
