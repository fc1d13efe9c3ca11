/// <summary>
/// This machine's 16-byte device id: the device's own unique id where its tag store has one,
/// else the operating system's machine id.
/// </summary>
internal static class MachineId
{
    public static byte[] GetDeviceId(bool isVirtualized, DeviceIdentity profile)
    {
        if (!isVirtualized && profile.GetUniqueId() != null)
        {
            return profile.GetUniqueId();
        }

        if (OperatingSystem.IsLinux())
        {
            foreach (string file in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
            {
                if (File.Exists(file) && Guid.TryParse(File.ReadAllText(file).Trim(), out Guid id))
                {
                    return id.ToByteArray();
                }
            }
        }
        else if (OperatingSystem.IsWindows()
            && Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography", "MachineGuid", null) is string guid
            && Guid.TryParse(guid, out Guid windowsId))
        {
            return windowsId.ToByteArray();
        }

        return null;
    }
}
