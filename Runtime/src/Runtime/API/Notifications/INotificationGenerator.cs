namespace Runtime.API.Notifications;

/// <summary>A live stream of notifications for one event-stream client.</summary>
public interface INotificationGenerator<out T> : IDisposable
{
    IAsyncEnumerable<T> GetNotificationsAsync(CancellationToken cancellationToken = default);
}
