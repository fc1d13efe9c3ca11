using System.Diagnostics;
using System.Runtime.Versioning;

namespace ZENSATIA.Common.ServiceOperations;

[SupportedOSPlatform("linux")]
public static class FileSystemOperationsHelper
{
    /// <summary>
    /// Runs a command line as the desktop user: the owner of the first /run/user session other than
    /// root's, with that session's display settings. With no such user it runs as the service user.
    /// </summary>
    public static void RunApplicationAsUser(string commandLine)
    {
        string uid = Directory.Exists("/run/user")
            ? Directory.GetDirectories("/run/user").Select(Path.GetFileName).FirstOrDefault(u => u != "0")
            : null;
        string user = uid == null ? null : File.ReadLines("/etc/passwd").Select(l => l.Split(':'))
            .FirstOrDefault(f => f.Length > 2 && f[2] == uid)?[0];

        var startInfo = new ProcessStartInfo { UseShellExecute = false };
        if (user == null)
        {
            startInfo.FileName = "/bin/sh";
            startInfo.ArgumentList.Add("-c");
        }
        else
        {
            startInfo.FileName = "runuser";
            startInfo.ArgumentList.Add("-u");
            startInfo.ArgumentList.Add(user);
            startInfo.ArgumentList.Add("--");
            startInfo.ArgumentList.Add("/bin/sh");
            startInfo.ArgumentList.Add("-c");
            startInfo.Environment["XDG_RUNTIME_DIR"] = "/run/user/" + uid;
            startInfo.Environment["DISPLAY"] = Environment.GetEnvironmentVariable("DISPLAY") ?? ":0";
        }
        startInfo.ArgumentList.Add(commandLine);
        Process.Start(startInfo)?.Dispose();
    }
}
