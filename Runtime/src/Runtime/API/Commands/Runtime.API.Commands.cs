namespace Runtime.API.Commands;

/// <summary>
/// Event handler for handling 'Open Assistance Request' reply.
/// Gets invoked when 'Open Assistance Request' reply has been received from the server.
/// </summary>
/// <param name="sender">Object triggering the event, can be cast as Runtime Module</param>
/// <param name="e">Request again or retry</param>
public delegate void OpenRequestAssistanceReplyReceivedEventHandler(object? sender, AssistanceRequestOpenedEventArgs e);

/// <summary>
/// Event handler for handling 'Close Assistance Request' reply.
/// Gets invoked when 'Close Assistance Request' reply has been received from the server.
/// </summary>
/// <param name="sender">Object triggering the event, can be cast as Runtime Module</param>
/// <param name="e">Request again or retry</param>
public delegate void CloseRequestAssistanceReplyReceivedEventHandler(object? sender, AssistanceRequestClosedEventArgs e);

/// <summary>
/// Event handler for handling 'Log Export Request' reply.
/// Gets invoked when a log export request reply has been received from the server.
/// </summary>
/// <param name="sender">Object triggering the event, can be cast as Runtime Module</param>
/// <param name="e">Request again or retry</param>
public delegate void ExportConnectionLogsReplyReceivedEventHandler(object? sender, ExportConnectionLogsEventArgs e);
