using Runtime.API;

/// <summary>
/// The optional features of this host, in the order RuntimeEnvironment.CreateFeatureFlags builds
/// them.
/// </summary>
internal sealed class FeatureFlags2
{
    private readonly bool[] _flags;

    public FeatureFlags2(bool manageVpnAdapters, bool windowsSignIn, bool manageUecInstallation, bool option4, bool option5, bool option6, bool securitySettings, bool internetSharing)
    {
        _flags = new[] { manageVpnAdapters, windowsSignIn, manageUecInstallation, option4, option5, option6, securitySettings, internetSharing };
    }

    public bool IncludeOutbound => _flags[0];

    public bool IncludeLinkLocal => _flags[1];

    public bool IncludeBroadcast => _flags[2];

    public bool IsUnicastIncluded() => _flags[6];

    public bool IncludeMulticast => _flags[7];

    public IReadOnlyList<string> ListEnabledOptions()
    {
        var options = new List<string>();
        if (IncludeOutbound) options.Add(OptionalFeatures.MANAGE_VPN_ADAPTERS);
        if (IncludeBroadcast) options.Add(OptionalFeatures.MANAGE_UEC_INSTALLATION);
        if (IncludeMulticast) options.Add(OptionalFeatures.INTERNET_SHARING);
        if (IsUnicastIncluded()) options.Add(OptionalFeatures.SECURITY_SETTINGS);
        return options;
    }
}
