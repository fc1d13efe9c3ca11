namespace Runtime.API.Commands;

/// <summary>
/// Holds the one result of a command: the first result set wins, later ones are dropped.
/// </summary>
public class ResultCompletionSource<T>(TaskCreationOptions options)
{
    private readonly TaskCompletionSource<T> _source = new(options);

    public bool IsPending() => !_source.Task.IsCompleted;

    public void SetResult(T result) => _source.TrySetResult(result);

    public Task<T> GetTask() => _source.Task;
}

/// <summary>
/// A result source that can be started again once its previous result is set; it refuses to start
/// while a result is still pending.
/// </summary>
public class ResultSource<T>(TaskCreationOptions options)
{
    private TaskCompletionSource<T> _source = CompletedSource(options);

    public bool TryStart()
    {
        var current = _source;
        return current.Task.IsCompleted
            && Interlocked.CompareExchange(ref _source, new TaskCompletionSource<T>(options), current) == current;
    }

    public void SetResult(T result) => _source.TrySetResult(result);

    public Task<T> GetTask() => _source.Task;

    private static TaskCompletionSource<T> CompletedSource(TaskCreationOptions options)
    {
        var source = new TaskCompletionSource<T>(options);
        source.SetResult(default!);
        return source;
    }
}
