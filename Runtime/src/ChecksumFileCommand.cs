/*
 * Runs a wrapped program-execution command only after a preparatory step on a log pack file. The
 * file must exist, its SHA-256 hex digest is passed to the data source's LoadTokenAsync, and the
 * returned result is checked. A missing file, a failed check or any exception in these steps is
 * logged, and the method returns without running the wrapped command.
 */
#nullable disable
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.FileExplorer;

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
internal sealed class ChecksumFileCommand : IFileOperationCommandAsync
{
    private readonly ILogger<ChecksumFileCommand> _logger;
    private readonly IDataSource _cloudManager;
    private readonly ProgramExecutionCommand _decoratedCommand;
    private readonly string _logPackPath;

    public ChecksumFileCommand(ILogger<ChecksumFileCommand> logger, IDataSource cloudManager,
        ProgramExecutionCommand decoratedCommand, string logPackPath)
    {
        _logger = logger;
        _cloudManager = cloudManager;
        _decoratedCommand = decoratedCommand;
        _logPackPath = logPackPath;
    }

    public async Task ExecuteAsync()
    {
        try
        {
            if (!File.Exists(_logPackPath))
            {
                _logger.LogError("File {PackLogToUploadPath} not exist", _logPackPath);
                return;
            }
            var hashString = GetFileSha256(_logPackPath);

            var requestMetadataResult = await _cloudManager.LoadTokenAsync(hashString);
            if (requestMetadataResult.Session != default)
            {
                _logger.LogError("Couldn't get presigned url from cloud");
                return;
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error on getting presigned url");
            return;
        }

        // Reached only when every step in the try block passed; exceptions thrown by the wrapped
        // command itself are not caught here.
        await _decoratedCommand.ExecuteAsync();
    }
    
    private static string GetFileSha256(string filePath)
    {
        using var sha256 = SHA256.Create();
        using FileStream fileStream = File.OpenRead(filePath);
        var hashBytes = sha256.ComputeHash(fileStream);
        // Produces 64 lowercase hex characters: BitConverter gives dash-separated pairs like
        // "AB-01", the dashes are removed and the case is lowered, so bytes 0xAB, 0x01 become
        // "ab01".
        return BitConverter.ToString(hashBytes)
#pragma warning disable CA1310
            .Replace("-", string.Empty)
#pragma warning restore CA1310
            .ToLowerInvariant();
    }
}
