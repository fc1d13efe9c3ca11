using Runtime.Internal.IPC;
using Runtime.Internal.UI;

namespace Runtime;

internal partial class RuntimeHostService
{
    // The agent under the names the API layer's reply handlers and events use.
    internal AgentController FleckLog => m_AccessCtx;
    internal AgentController AgentClient => m_AccessCtx;
    internal AgentController MessageBroker => m_AccessCtx;
    internal AgentController EventDistributor => m_AccessCtx;

    /// <summary>
    /// Messages from the local pipe's client: the desktop UI/helper, or a second instance started
    /// from the command line (--dump). Replies go back through MessageCallback when the agent
    /// answers. Other message kinds are ignored.
    /// </summary>
    private void sclient_MessageReceived(IPCMessageType type, byte[] payload)
    {
        switch (type)
        {
            case IPCMessageType.EnableDisableLocalConnection:
                EnableDisableLocalConnection(ObjectSerializer.Deserialize<EnableDisableLocalConnectionPipeMsg>(payload));
                break;

            // A second instance asks for the connection logs of a time range, written to the
            // file named in Label; the agent's reply status is sent back.
            case IPCMessageType.ConnectionLogsExportRequest:
                var window = ObjectSerializer.Deserialize<TimeWindow>(payload);
                m_AccessCtx.RequestConnectionLogExport(window.Start, window.End, window.Label);
                break;

            // The desktop helper reports it runs in the given session; it then gets the current
            // input filter state.
            case IPCMessageType.RuntimeHelperStarted:
                var helper = ObjectSerializer.Deserialize<IntValuePipeMsg>(payload);
                InputFilterHelper.SetHelperReady(helper.value);
                m_IPCChannel.SendMessage(IPCMessageType.RuntimeHelperStartedReply, null);
                if (CanUserRemoteDesktop())
                    SendFilterInput();
                break;

            // The desktop UI's drop button: the agent ends that supervisor's connection and the
            // new list comes back through SupervisorsList.
            case IPCMessageType.CloseRuntimeUIConnection:
                m_AccessCtx.DropSupervisorConnection(ObjectSerializer.Deserialize<RuntimeConnClientInfo>(payload).uid);
                break;
        }
    }
}
