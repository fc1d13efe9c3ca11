/*
 * Launches a program on Windows in the given session through a native helper, after confirming the
 * file exists. A missing file becomes NotFound, and a false result from the helper becomes
 * GenericError.
 */
using System.Runtime.Versioning;
using Runtime.FileExplorer.Model;

namespace Runtime.FileExplorer.ExecuteProgram;

[SupportedOSPlatform("windows")]
public class WindowsProgramExecutor : IProgramExecutor
{
    public ExecuteProgramResult Execute(string programPath, string args, int sessionID)
    {
        if (!File.Exists(programPath)) return new ExecuteProgramError(ExecuteProgramErrorCode.NotFound);

        bool result =
            SystemNativeMethods.ProcessStartInSession(programPath, args, false, sessionID);
        if (!result) return new ExecuteProgramError(ExecuteProgramErrorCode.GenericError);

        return new ExecuteProgramSuccess();
    }
}
