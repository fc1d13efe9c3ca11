using System.Text.Json;

/// <summary>
/// The device's state file: the identity the access server gave the device, which the agent
/// registers with. Deleting it makes the next connection start from a fresh identity.
/// </summary>
internal sealed class StateFileStore
{
    /// <summary>The device id with the anonymous id and password that came with it.</summary>
    public sealed class DeviceState
    {
        public byte[] DeviceId { get; set; }
        public string AnonymousId { get; set; }
        public string AnonymousPassword { get; set; }
    }

    private static readonly object Lock = new object();
    private static StateFileStore Instance;

    public static StateFileStore GetInstance()
    {
        lock (Lock)
        {
            return Instance ??= new StateFileStore();
        }
    }

    public string GetStateFilePath()
    {
        return OperatingSystem.IsLinux()
            ? AppDataPaths.StateFilePath
            : Path.Combine(AppPaths.CompanyStatePath, ObfuscatedStrings.GetString(1865631303));
    }

    public void DeleteState()
    {
        if (File.Exists(GetStateFilePath()))
        {
            File.Delete(GetStateFilePath());
        }
    }

    /// <summary>The stored identity, or null when there is no state file.</summary>
    public DeviceState Load()
    {
        lock (Lock)
        {
            return File.Exists(GetStateFilePath()) ? JsonSerializer.Deserialize<DeviceState>(File.ReadAllText(GetStateFilePath())) : null;
        }
    }

    public void Save(DeviceState state)
    {
        lock (Lock)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(GetStateFilePath())));
            File.WriteAllText(GetStateFilePath(), JsonSerializer.Serialize(state));
        }
    }
}
