using System;

// Helpers of OsInfo (RuntimeUI/src/PelviVik.Runtime.cs).

/// <summary>
/// Stand-in for the hidden-string decoder of OsInfo. It decodes nothing: each id gives an opaque
/// token, as ObfuscatedStrings does.
/// </summary>
internal static class OsInfoStrings
{
    public static string GetString(int id)
    {
        return "s" + ((uint)id).ToString("x8");
    }
}

/// <summary>
/// OS description from the GetVersionEx fields: the framework's platform and version text, with
/// " Server" when the product type is not a workstation (VER_NT_WORKSTATION = 1).
/// </summary>
internal sealed class OsVersionDescription(PlatformID platform, int major, int minor, int build, short suiteMask, byte productType)
{
    public override string ToString()
    {
        return new OperatingSystem(platform, new Version(major, minor, build)).VersionString + (productType != 1 ? " Server" : string.Empty);
    }
}

/// <summary>
/// Win32 SID_NAME_USE: the kind of account LookupAccountName found.
/// </summary>
internal enum SidNameUse
{
    User = 1,
    Group,
    Domain,
    Alias,
    WellKnownGroup,
    DeletedAccount,
    Invalid,
    Unknown,
    Computer,
    Label,
    LogonSession,
}
