namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// True only when the restart was scheduled, not when it happened.
/// </summary>
public class ScheduleRestartMessageResponse (bool isScheduled) : MessageResponse
{
    public bool IsScheduled { get; init; } = isScheduled;
}
