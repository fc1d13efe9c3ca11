namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Reports whether the named service is running after the request.
/// </summary>
public class StartSECServiceMessageResponse (bool isRunning) : MessageResponse
{
    public bool IsRunning { get; init; } = isRunning;
}
