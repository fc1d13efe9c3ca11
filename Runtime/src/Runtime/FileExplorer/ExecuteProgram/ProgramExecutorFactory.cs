/*
 * Picks the executor for the current OS, checking Windows before Linux and making a new instance
 * per call; any other OS throws NotImplementedException.
 */
namespace Runtime.FileExplorer.ExecuteProgram;

public class ProgramExecutorFactory : IProgramExecutorFactory
{
    public IProgramExecutor MakeProgramExecutor()
    {
        if (OperatingSystem.IsWindows()) return new WindowsProgramExecutor();
        if (OperatingSystem.IsLinux()) return new LinuxProgramExecutor();

        throw new NotImplementedException();
    }
}
