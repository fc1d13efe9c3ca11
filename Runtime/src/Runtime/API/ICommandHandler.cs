namespace Runtime.API;

/// <summary>
/// Runs one command or query of the web API and returns its typed result.
/// </summary>
public interface ICommandHandler<in TRequest, TResult>
{
    Task<TResult> HandleAsync(TRequest request);
}
