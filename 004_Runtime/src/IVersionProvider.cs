/// <summary>
/// Gives the dispatcher built from the current configuration.
/// </summary>
internal interface IVersionProvider
{
    IPathDispatcher GetVersion();
}

internal interface IPathDispatcher
{
    bool IsActive { get; }
}

/// <summary>
/// Holds whether the check is active; FeatureFlagProvider makes it active when the configuration
/// is not enabled.
/// </summary>
internal sealed class CertificateValidator : IPathDispatcher
{
    public CertificateValidator(bool isActive)
    {
        IsActive = isActive;
    }

    public bool IsActive { get; }
}
