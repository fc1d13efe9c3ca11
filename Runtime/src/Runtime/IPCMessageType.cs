namespace Runtime;

/// <summary>
/// Kinds of the messages on the service's local pipe, between the service, its desktop UI and
/// helper, and a second instance started from the command line.
/// </summary>
public enum IPCMessageType
{
    ServerConnection = 1,
    AnonymousChanged,
    RegisterDeviceReply,
    SupervisorsList,
    RuntimeAccessAuthorizationRequest,
    Chat,
    DeviceOpenRequestAssistanceReply,
    DeviceCloseRequestAssistanceReply,
    RequestAssistanceNotify,
    DeviceCanRequestAssistanceNotify,
    DeviceRequireInfoForAssistanceRequestNotify,
    ConnectionLogsExportRequest,
    ConnectionLogsExportReply,
    EnableDisableLocalConnection,
    UpdateLanguage,
    ClipboardSetText,
    ClipboardGetTextRequest,
    ClipboardSetPushRequest,
    ClipboardGetTextReply,
    FilterInput,
    FilterInputRequest,
    DesktopRefresh,
    SelectDisplay,
    MouseMessage,
    KeyMessage,
    SendCAD,
    RuntimeHelperStarted,
    RuntimeHelperStartedReply,
    QuitRuntimeHelper,
    CloseRuntimeUIConnection
}
