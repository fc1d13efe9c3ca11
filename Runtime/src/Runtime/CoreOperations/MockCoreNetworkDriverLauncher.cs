/*
 * Implements the launcher by returning a completed true result without starting any driver.
 */
namespace Runtime.CoreOperations;

public class MockCoreNetworkDriverLauncher : ICoreNetworkDriverLauncher
{
    public Task<bool> StartNetworkDriverAsync()
    {
        return Task.FromResult(true);
    }
}
