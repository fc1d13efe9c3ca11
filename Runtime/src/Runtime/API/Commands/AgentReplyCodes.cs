namespace Runtime.API.Commands;

/// <summary>Outcome of the agent's open-assistance reply (ValueHolder.Source: 0 success, 1 failed).</summary>
public enum OpenRequestAssistanceReplyStatus
{
    Succeeded,
    GenericError,
    NotEnabled
}

/// <summary>Outcome of the agent's close-assistance reply (ArtHolder.Status: 0 success, 1 failed).</summary>
public enum AssistanceDecision
{
    Succeed,
    Failed
}
