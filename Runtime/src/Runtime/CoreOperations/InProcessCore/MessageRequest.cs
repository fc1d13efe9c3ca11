namespace Runtime.CoreOperations.InProcessCore;

/// <summary>
/// Payload of a request sent to the in-process core.
/// </summary>
public abstract class MessageRequest
{
}

/// <summary>
/// Payload of the answer the in-process core completes a request with.
/// </summary>
public abstract class MessageResponse
{
}

/// <summary>
/// Payload of a request that carries no data.
/// </summary>
public class EmptyMessageRequest : MessageRequest
{
}

/// <summary>
/// Answer that carries no data.
/// </summary>
public class EmptyMessageResponse : MessageResponse
{
}
