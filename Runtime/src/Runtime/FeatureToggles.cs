namespace Runtime;

/// <summary>
/// Which web modules are on, read from the host's flag set.
/// </summary>
internal static class FeatureToggles
{
    private static FlagSet Flags => Program.ServiceProvider.GetRequiredService<IServiceHost>().GetWebModules();

    public static bool IsConnectorApiEnabled() => Flags.Connector;

    public static bool IsRuntimeUiEnabled() => Flags.SPA;

    public static bool IsCopcApiEnabled() => Flags.CopcUa;
}
