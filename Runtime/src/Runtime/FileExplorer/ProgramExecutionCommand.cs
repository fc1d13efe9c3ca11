using System.Diagnostics;

namespace Runtime.FileExplorer;

/// <summary>
/// Runs a program with its arguments and waits until it exits.
/// </summary>
internal sealed class ProgramExecutionCommand(string fileName, string arguments) : IFileOperationCommandAsync
{
    public async Task ExecuteAsync()
    {
        using Process? process = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false });
        if (process is not null)
            await process.WaitForExitAsync();
    }
}
