/// <summary>
/// The device's state file. Deleting it makes the next connection start from a fresh identity.
/// </summary>
internal sealed class StateFileStore
{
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
}
