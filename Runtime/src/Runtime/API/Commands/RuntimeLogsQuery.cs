using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class RuntimeLogsQuery : ICommandHandler<RuntimeLogsQueryRequest, RuntimeLogsQueryResult>
{
    private readonly string _logPath;
    
    public RuntimeLogsQuery(string logPath)
    {
        _logPath = logPath;
    }
    
    public Task<RuntimeLogsQueryResult> HandleAsync(RuntimeLogsQueryRequest request)
    {
        // The archive is not built here; the returned delegate writes it later, straight into the
        // response body, so nothing is buffered in memory.
        return Task.FromResult<RuntimeLogsQueryResult>(new RuntimeLogsQueryResult.Succeeded(ExportLogs));

        async Task ExportLogs(Stream responseBody)
        {
            using var archive = new ZipArchive(responseBody, ZipArchiveMode.Create);
            foreach (var logFile in Directory.GetFiles(_logPath))
            {
                // ReadWrite sharing lets files still held open by the running logger be read.
                await using var inputStream = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // Entries are named by file name only, so subdirectories of the log path are not
                // included.
                await using var outputStream = archive.CreateEntry(Path.GetFileName(logFile)).Open();
                await inputStream.CopyToAsync(outputStream);
            }
        }
    }
}
