/*
 * Carries the integer error code of an error status notification.
 */
namespace Runtime.API.Notifications;

public record ErrorStatusEventArgs(int ErrorCode)
{
    public int ErrorCode { get; init; } = ErrorCode;
}
