/*
 * Event data carrying the new status to subscribers when it changes.
 */
namespace Runtime.API.Notifications;

public class UecStatusChangedEventArgs(UecStatus uecStatus)
{
    public UecStatus UecStatus { get; } = uecStatus;
}
