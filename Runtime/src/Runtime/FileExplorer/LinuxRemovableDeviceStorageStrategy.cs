/*
 * Keeps a process-wide list of mounted removable devices on Linux, built by running findmnt and
 * parsing its output. The single instance loads the list once when it is first used.
 * LoadRemovableDevices reloads it by swapping in a new array, and GetRemovableDevices and
 * IsRemovableDevice read whichever array is current.
 */
using System.Diagnostics;
using System.Runtime.Versioning;

namespace Runtime.FileExplorer;

[SupportedOSPlatform("linux")]
public class LinuxRemovableDeviceStorageStrategy : IRemovableDeviceStorageStrategy
{
    private IReadOnlyCollection<MountedDeviceInfo> m_RemovableDevices = Array.Empty<MountedDeviceInfo>();

    private LinuxRemovableDeviceStorageStrategy()
    {
        LoadRemovableDevices();
    }

    /// <summary>
    /// ExecutionAndPublication makes concurrent first accesses run the constructor, and so the
    /// findmnt call, only once.
    /// </summary>
    private static readonly Lazy<LinuxRemovableDeviceStorageStrategy> _instance =
        new(() => new LinuxRemovableDeviceStorageStrategy(), LazyThreadSafetyMode.ExecutionAndPublication);

    public static LinuxRemovableDeviceStorageStrategy Instance => _instance.Value;

    public IReadOnlyCollection<MountedDeviceInfo> GetRemovableDevices()
    {
        return m_RemovableDevices;
    }

    public void LoadRemovableDevices()
    {
        var mountPaths = GetRemovableDeviceMountPaths();
        m_RemovableDevices = mountPaths.Select(mountPath => new MountedDeviceInfo(mountPath)).ToArray();
    }

    public bool IsRemovableDevice(string path)
    {
        // A loaded mount path P matches P itself and any path starting with it, ignoring case
        // under the current culture. With no devices loaded, nothing matches.
        return m_RemovableDevices.Any(removableDevice => path.StartsWith(removableDevice.MountPath, StringComparison.CurrentCultureIgnoreCase));
    }

    private static List<string> GetRemovableDeviceMountPaths()
    {
        var mountPaths = new List<string>();
        var process = GetFindMntProcess();
        process.Start();

        // Reading all output before WaitForExit keeps the child from blocking on a full output
        // pipe.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();

        var lines = output.Split('\n', StringSplitOptions.RemoveEmptyEntries);

        foreach (string line in lines)
        {
            var columns = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);

            // A line is kept only when it holds exactly one space-separated column and that column
            // starts with the root mount prefix; lines with two or more columns are skipped.
            if (columns.Length == 1)
            {
                string mountPath = columns[0];
                if (!string.IsNullOrEmpty(mountPath) && mountPath.StartsWith(LinuxPathConstants.RootMount))
                {
                    mountPaths.Add(mountPath);
                }
            }
        }

        return mountPaths;
    }

    private static Process GetFindMntProcess()
    {
        Process process = new Process
        {
            StartInfo = new ProcessStartInfo
            {
                FileName = LinuxPathConstants.FindmntPath,
                Arguments = LinuxPathConstants.FindmntArgs,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            }
        };

        return process;
    }
}
