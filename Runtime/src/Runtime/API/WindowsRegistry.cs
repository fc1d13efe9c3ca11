using Microsoft.Win32;

namespace Runtime.API;

internal static class WindowsProcess
{
    /// <summary>True when the service runs on Windows with administrator rights.</summary>
    public static bool IsAdmin() => OperatingSystem.IsWindows() && Environment.IsPrivilegedProcess;
}

/// <summary>Registry hives with an open-or-create for subkeys (Windows only).</summary>
internal static class RegistryEx
{
    public static RegistryKey CurrentUser => OperatingSystem.IsWindows() ? Registry.CurrentUser : throw new PlatformNotSupportedException();

    public static RegistryKey GetOrCreateSubKey(this RegistryKey key, string path) =>
        OperatingSystem.IsWindows() ? key.CreateSubKey(path, true) : throw new PlatformNotSupportedException();
}

internal static class RegistryValueReadHandler
{
    /// <summary>Reads a value stored as VALUE_ON or VALUE_OFF; anything else fails.</summary>
    public static bool TryReadBool(RegistryKey key, string name, out bool value)
    {
        object? stored = OperatingSystem.IsWindows() ? key.GetValue(name) : null;
        value = stored as string == RuntimeConstants.VALUE_ON;
        return value || stored as string == RuntimeConstants.VALUE_OFF;
    }
}
