/// <summary>
/// Codes of the messages the agent raises to its listeners (replies from the access server,
/// notifications and desktop-control requests from supervisors). The payload type depends on the code.
/// </summary>
public enum AgentMessageCode
{
    ServerConnection,
    AnonymousChanged,
    RegisterDeviceReply,
    ErrorWithoutTimestamp,
    QuitRuntime,
    DeviceOpenRequestAssistanceReply,
    DeviceCloseRequestedAssistanceReply,
    RequestAssistanceNotify,
    DeviceCanRequestAssistanceNotify,
    DeviceRequireInfoForAssistanceRequestNotify,
    ConnectionLogsExportReply,
    COPCDeviceTokenReply,
    CheckRuntimeUpdateSetupReply,
    SupervisorsList,
    RuntimeAccessAuthorizationRequest,
    Chat,
    ClipboardSetText,
    ClipboardGetTextRequest,
    ClipboardSetPushRequest,
    InputFilterControl,
    ScreenRefreshControl,
    SelectDisplay,
    MouseMessage,
    KeyMessage,
    SendCAD,
    SetActiveDesktopSession
}

public delegate void AgentMessageHandler(AgentMessageCode messageCode, object message);
