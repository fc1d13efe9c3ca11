namespace Runtime.FileExplorer.ExecuteProgram;

public class ProgramExecutorFactory : IProgramExecutorFactory
{
    public IProgramExecutor MakeProgramExecutor()
    {
        if (OperatingSystem.IsWindows()) return new WindowsProgramExecutor();

        throw new NotImplementedException();
    }
}
