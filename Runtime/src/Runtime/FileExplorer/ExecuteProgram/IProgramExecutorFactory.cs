namespace Runtime.FileExplorer.ExecuteProgram;

/// <summary>
/// Factory used to make IProgramExecutor objects.
/// </summary>
public interface IProgramExecutorFactory
{
    /// <summary>
    /// Makes program executor object used for executing processes on Optix Panel.
    /// </summary>
    /// <returns>IProgramExecutor.</returns>
    IProgramExecutor MakeProgramExecutor();
}
