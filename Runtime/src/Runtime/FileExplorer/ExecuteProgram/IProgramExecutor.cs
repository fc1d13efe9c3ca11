using Runtime.FileExplorer.Model;

namespace Runtime.FileExplorer.ExecuteProgram;

/// <summary>
/// Provides execution of processes.
/// </summary>
public interface IProgramExecutor
{
    /// <summary>
    /// Executes a process for the given path with given arguments.
    /// </summary>
    /// <param name="programPath">Path of the program.</param>
    /// <param name="args">Arguments for the program.</param>
    /// <param name="sessionID">Session in which the program should be executed.</param>
    /// <returns>Result of the program execution.</returns>
    ExecuteProgramResult Execute(string programPath, string args, int sessionID);
}
