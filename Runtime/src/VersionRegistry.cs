using System;

/// <summary>
/// Release numbers as Int64 values produced by ZENSATIAVersion.ToNumber. Several entries with the
/// same version share the same value.
/// </summary>
internal static class VersionRegistry
{
    public static readonly uint LegacyVersionCode = 99;
    public static readonly uint FutureVersionCode = 9999;

    public static readonly Int64 Release3000 = new ZENSATIA.Common.ZENSATIAVersion(3, 0, 0, 0).ToNumber();
    public static readonly Int64 Release3100 = new ZENSATIA.Common.ZENSATIAVersion(3, 1, 0, 0).ToNumber();
    public static readonly Int64 Release3106 = new ZENSATIA.Common.ZENSATIAVersion(3, 1, 0, 6).ToNumber();
    public static readonly Int64 Release3901 = new ZENSATIA.Common.ZENSATIAVersion(3, 9, 0, 1).ToNumber();
    public static readonly Int64 Release3901B = new ZENSATIA.Common.ZENSATIAVersion(3, 9, 0, 1).ToNumber();
    public static readonly Int64 Release39012 = new ZENSATIA.Common.ZENSATIAVersion(3, 9, 0, 12).ToNumber();
    public static readonly Int64 Release3901C = new ZENSATIA.Common.ZENSATIAVersion(3, 9, 0, 1).ToNumber();
    public static readonly Int64 Release40014 = new ZENSATIA.Common.ZENSATIAVersion(4, 0, 0, 14).ToNumber();
    public static readonly Int64 Release5100 = new ZENSATIA.Common.ZENSATIAVersion(5, 1, 0, 0).ToNumber();
    public static readonly Int64 Release5100B = new ZENSATIA.Common.ZENSATIAVersion(5, 1, 0, 0).ToNumber();
    public static readonly Int64 Release5100C = new ZENSATIA.Common.ZENSATIAVersion(5, 1, 0, 0).ToNumber();
    public static readonly Int64 Release5106 = new ZENSATIA.Common.ZENSATIAVersion(5, 1, 0, 6).ToNumber();
    public static readonly Int64 Release5900 = new ZENSATIA.Common.ZENSATIAVersion(5, 9, 0, 0).ToNumber();
    public static readonly Int64 Release6900 = new ZENSATIA.Common.ZENSATIAVersion(6, 9, 0, 0).ToNumber();
    public static readonly Int64 Release7000 = new ZENSATIA.Common.ZENSATIAVersion(7, 0, 0, 0).ToNumber();
    public static readonly Int64 Release7900 = new ZENSATIA.Common.ZENSATIAVersion(7, 9, 0, 0).ToNumber();
    public static readonly Int64 Release7909 = new ZENSATIA.Common.ZENSATIAVersion(7, 9, 0, 9).ToNumber();
    public static readonly Int64 Release79018 = new ZENSATIA.Common.ZENSATIAVersion(7, 9, 0, 18).ToNumber();
    public static readonly Int64 Release8100 = new ZENSATIA.Common.ZENSATIAVersion(8, 1, 0, 0).ToNumber();
    public static readonly Int64 Release90019 = new ZENSATIA.Common.ZENSATIAVersion(9, 0, 0, 19).ToNumber();
    public static readonly Int64 Release111000 = new ZENSATIA.Common.ZENSATIAVersion(11, 10, 0, 0).ToNumber();
    public static readonly Int64 Release14300 = new ZENSATIA.Common.ZENSATIAVersion(14, 3, 0, 0).ToNumber();
    public static readonly Int64 Release14300B = new ZENSATIA.Common.ZENSATIAVersion(14, 3, 0, 0).ToNumber();
    public static readonly Int64 Release14300C = new ZENSATIA.Common.ZENSATIAVersion(14, 3, 0, 0).ToNumber();
    public static readonly Int64 Release3000B = new ZENSATIA.Common.ZENSATIAVersion(3, 0, 0, 0).ToNumber();
    public static readonly Int64 Release3100B = new ZENSATIA.Common.ZENSATIAVersion(3, 1, 0, 0).ToNumber();
    public static readonly Int64 Release4900 = new ZENSATIA.Common.ZENSATIAVersion(4, 9, 0, 0).ToNumber();
    public static readonly Int64 Release3100C = new ZENSATIA.Common.ZENSATIAVersion(3, 1, 0, 0).ToNumber();
    public static readonly Int64 Release3106B = new ZENSATIA.Common.ZENSATIAVersion(3, 1, 0, 6).ToNumber();
    public static readonly Int64 Release3100D = new ZENSATIA.Common.ZENSATIAVersion(3, 1, 0, 0).ToNumber();
    public static readonly Int64 Release3104 = new ZENSATIA.Common.ZENSATIAVersion(3, 1, 0, 4).ToNumber();
    public static readonly Int64 Release5100D = new ZENSATIA.Common.ZENSATIAVersion(5, 1, 0, 0).ToNumber();
    public static readonly Int64 Release5105 = new ZENSATIA.Common.ZENSATIAVersion(5, 1, 0, 5).ToNumber();
    public static readonly Int64 Release5100E = new ZENSATIA.Common.ZENSATIAVersion(5, 1, 0, 0).ToNumber();
    public static readonly Int64 Release5100F = new ZENSATIA.Common.ZENSATIAVersion(5, 1, 0, 0).ToNumber();
    public static readonly Int64 Release3100E = new ZENSATIA.Common.ZENSATIAVersion(3, 1, 0, 0).ToNumber();
    public static readonly Int64 Release6001 = new ZENSATIA.Common.ZENSATIAVersion(6, 0, 0, 1).ToNumber();
    public static readonly Int64 Release6900B = new ZENSATIA.Common.ZENSATIAVersion(6, 9, 0, 0).ToNumber();
    public static readonly Int64 Release5108 = new ZENSATIA.Common.ZENSATIAVersion(5, 1, 0, 8).ToNumber();
    public static readonly Int64 Release7090 = new ZENSATIA.Common.ZENSATIAVersion(7, 0, 9, 0).ToNumber();
    public static readonly Int64 Release7000B = new ZENSATIA.Common.ZENSATIAVersion(7, 0, 0, 0).ToNumber();
    public static readonly Int64 Release7900B = new ZENSATIA.Common.ZENSATIAVersion(7, 9, 0, 0).ToNumber();
    public static readonly Int64 Release7905 = new ZENSATIA.Common.ZENSATIAVersion(7, 9, 0, 5).ToNumber();
    public static readonly Int64 Release79010 = new ZENSATIA.Common.ZENSATIAVersion(7, 9, 0, 10).ToNumber();
    public static readonly Int64 Release8000 = new ZENSATIA.Common.ZENSATIAVersion(8, 0, 0, 0).ToNumber();
    public static readonly Int64 Release8001 = new ZENSATIA.Common.ZENSATIAVersion(8, 0, 0, 1).ToNumber();
    public static readonly Int64 Release8909 = new ZENSATIA.Common.ZENSATIAVersion(8, 9, 0, 9).ToNumber();
    public static readonly Int64 Release8909B = new ZENSATIA.Common.ZENSATIAVersion(8, 9, 0, 9).ToNumber();
    public static readonly Int64 Release8909C = new ZENSATIA.Common.ZENSATIAVersion(8, 9, 0, 9).ToNumber();
    public static readonly Int64 Release8100B = new ZENSATIA.Common.ZENSATIAVersion(8, 1, 0, 0).ToNumber();
    public static readonly Int64 Release90024 = new ZENSATIA.Common.ZENSATIAVersion(9, 0, 0, 24).ToNumber();
    public static readonly Int64 Release100033 = new ZENSATIA.Common.ZENSATIAVersion(10, 0, 0, 33).ToNumber();
    public static readonly Int64 Release100077 = new ZENSATIA.Common.ZENSATIAVersion(10, 0, 0, 77).ToNumber();
    public static readonly Int64 Release14300D = new ZENSATIA.Common.ZENSATIAVersion(14, 3, 0, 0).ToNumber();
    public static readonly Int64 Release6900C = new ZENSATIA.Common.ZENSATIAVersion(6, 9, 0, 0).ToNumber();
    public static readonly Int64 Release7908 = new ZENSATIA.Common.ZENSATIAVersion(7, 9, 0, 8).ToNumber();
    public static readonly Int64 Release8002 = new ZENSATIA.Common.ZENSATIAVersion(8, 0, 0, 2).ToNumber();
    public static readonly Int64 Release8100C = new ZENSATIA.Common.ZENSATIAVersion(8, 1, 0, 0).ToNumber();
    public static readonly Int64 Release8100D = new ZENSATIA.Common.ZENSATIAVersion(8, 1, 0, 0).ToNumber();
    public static readonly Int64 Release90013 = new ZENSATIA.Common.ZENSATIAVersion(9, 0, 0, 13).ToNumber();
    public static readonly Int64 Release9001 = new ZENSATIA.Common.ZENSATIAVersion(9, 0, 0, 1).ToNumber();
    public static readonly Int64 Release90020 = new ZENSATIA.Common.ZENSATIAVersion(9, 0, 0, 20).ToNumber();
    public static readonly Int64 Release4900B = new ZENSATIA.Common.ZENSATIAVersion(4, 9, 0, 0).ToNumber();
    public static readonly Int64 Release5900B = new ZENSATIA.Common.ZENSATIAVersion(5, 9, 0, 0).ToNumber();
    public static readonly Int64 Release6900D = new ZENSATIA.Common.ZENSATIAVersion(6, 9, 0, 0).ToNumber();
    public static readonly Int64 Release7900C = new ZENSATIA.Common.ZENSATIAVersion(7, 9, 0, 0).ToNumber();

    /// <summary>
    /// The build part is padded to three digits. For example, 3, 1, 6 gives "3.1.006".
    /// </summary>
    public static string FormatVersion(uint major, uint minor, uint fix)
    {
        return $"{major}.{minor}.{fix.ToString().PadLeft(3, '0')}";
    }

    /// <summary>
    /// Decodes the decimal packing major*1000000 + minor*10000 + build. For example, 3010006 gives
    /// 3, 1 and 6, which formats as "3.1.006".
    /// </summary>
    public static string FormatVersion(uint verDec)
    {
        uint major = ExtractMajor(verDec);
        uint minor = ExtractMinor(verDec);
        uint fix = ExtractBuild(verDec);
        return FormatVersion(major, minor, fix);
    }

    /// <summary>
    /// Compares only major and minor; the build (the last four digits) is ignored. For example,
    /// 3010006 and 3010099 compare equal.
    /// </summary>
    public static int CompareVersionPrefix(uint x, uint y)
    {
        uint xMajorMinor = x / 10000;
        uint yMajorMinor = y / 10000;
        return xMajorMinor.CompareTo(yMajorMinor);
    }

    public static uint ExtractMajor(uint ver)
    {
        uint major = (ver / 1000000);
        return major;
    }

    public static uint ExtractMinor(uint ver)
    {
        uint minor = ((ver - (ExtractMajor(ver) * 1000000)) / 10000);
        return minor;
    }

    public static uint ExtractBuild(uint ver)
    {
        // The build can reach up to 9999, but FormatVersion pads it to only three digits.
        uint fix = ver - (ExtractMajor(ver) * 1000000) - (ExtractMinor(ver) * 10000);
        return fix;
    }

    public static bool IsOlderVersion(uint originalProtocolResponseVersion, Int64 originalVersion, uint daemonProtocolVersion, Int64 daemonVersion)
    {
        // From protocol version 1012 on either side, only the protocol numbers decide and the
        // release versions are ignored.
        if (originalProtocolResponseVersion >= 1012 || daemonProtocolVersion >= 1012)
        {
            return originalProtocolResponseVersion < daemonProtocolVersion;
        }

        uint originalVersionMajor = (uint)new ZENSATIA.Common.ZENSATIAVersion(originalVersion).Major;
        uint originalVersionMinor = (uint)new ZENSATIA.Common.ZENSATIAVersion(originalVersion).Minor;

        uint daemonVersionMajor = (uint)new ZENSATIA.Common.ZENSATIAVersion(daemonVersion).Major;
        uint daemonVersionMinor = (uint)new ZENSATIA.Common.ZENSATIAVersion(daemonVersion).Minor;

        // For older protocols, a newer major on the original side always means it is not older.
        if (originalVersionMajor > daemonVersionMajor)
        {
            return false;
        }

        // A daemon at 9.2 or later treats any original below 9.2 as older.
        if (daemonVersionMajor == 9 && daemonVersionMinor >= 2)
        {
            if (originalVersionMajor < 9 || (originalVersionMajor == 9 && originalVersionMinor < 2))
            {
                return true;
            }
        }

        // Otherwise the original is older when the majors differ (the original major is already
        // known to be lower or equal), or when only the daemon is at minor 9. For example, 5.1
        // against 5.9 is older.
        return originalVersionMajor != daemonVersionMajor || (originalVersionMinor < 9 && daemonVersionMinor == 9);
    }
}
