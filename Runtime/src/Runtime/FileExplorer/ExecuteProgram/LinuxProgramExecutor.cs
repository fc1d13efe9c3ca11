/*
 * Launches a program on Linux through shell execute after confirming the file exists, and returns
 * NotFound, GenericError or success.
 */
using System.Diagnostics;
using System.Runtime.Versioning;
using Runtime.FileExplorer.Model;

namespace Runtime.FileExplorer.ExecuteProgram;

[SupportedOSPlatform("linux")]
public class LinuxProgramExecutor : IProgramExecutor
{
    public ExecuteProgramResult Execute(string programPath, string args, int sessionID)
    {
        if (!File.Exists(programPath)) return new ExecuteProgramError(ExecuteProgramErrorCode.NotFound);

        Process p = new Process();
        p.StartInfo.Arguments = args;
        p.StartInfo.FileName = programPath;
        // A path starting with ./ is resolved against the current working directory before
        // platform conversion, so ./tool becomes <cwd>/tool.
        if (p.StartInfo.FileName.Substring(0, 2) == "./")
        {
            p.StartInfo.FileName = Path.GetFullPath(p.StartInfo.FileName);
        }

        p.StartInfo.FileName = EnvironmentHelper.ToPlatformPath(p.StartInfo.FileName);
        p.StartInfo.UseShellExecute = true;

        // Exceptions from Start are not caught here and reach the caller.
        bool isProcessStarted = p.Start();

        if (!isProcessStarted) return new ExecuteProgramError(ExecuteProgramErrorCode.GenericError);

        return new ExecuteProgramSuccess();
    }
}
