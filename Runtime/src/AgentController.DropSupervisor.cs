using System.Collections.Generic;

internal sealed partial class AgentController
{
    /// <summary>
    /// Ends a supervisor's connection from the device (the desktop UI's drop button): the
    /// supervisor leaves the device's sessions, the access server is told with
    /// DropSupervisorConnectionNotify naming it in the frame header, and the new list is raised.
    /// </summary>
    public void DropSupervisorConnection(byte[] uid)
    {
        bool removed;
        lock (SupervisorListeners)
            removed = SupervisorListeners.Remove(uid);
        if (!removed)
        {
            _logger.Warning("No supervisor with this id is connected");
            return;
        }
        Send(RemoteControlMessageType.DropSupervisorConnectionNotify, null, uid);
        OnSupervisorsChanged();
    }
}
