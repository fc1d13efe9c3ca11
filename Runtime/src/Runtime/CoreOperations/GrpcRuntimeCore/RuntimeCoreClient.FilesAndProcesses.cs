/*
 * Wraps remote file and process operations as gRPC calls and turns each reply into a result the
 * caller can branch on. Each operation builds a request from its arguments and awaits the matching
 * Invoke call with a default cancellation token, so it cannot be cancelled from here. Only
 * PermissionResult.Ok counts as success. Any other result is logged and passed back in an error
 * object, or as false for process kills. Thrown exceptions are caught, logged and reduced to a
 * generic error. Disposal is guarded by the disposed flag and awaits three further tasks in order.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using PermissionResult = Runtime.GrpcRuntimeCore.PermissionResult;
using Microsoft.Extensions.Logging;
using Runtime.FileExplorer.Model;
using RuntimeCoreService;

namespace Runtime.CoreOperations.GrpcRuntimeCore
{
    public partial class RuntimeCoreClient : CoreOperationsContract.CoreOperationsContractClient, IRuntimeCoreClient, IAsyncDisposable, ICoreCertificateGenerator, ICoreNetworkDriverLauncher, ICoreRemoteDesktop, ICoreProcesses, ICoreFileTransfer, ICoreRestartRuntime, ICoreSECLauncher, ICoreRebootSystem
    {
        public async Task<RenameFileResult> RenameFileAsync(string oldPath, string newPath, bool isFolder)
        {
            try
            {
                RenameFileRequest request = new RenameFileRequest
                {
                    OldPath = oldPath,
                    NewPath = newPath,
                    IsFolder = isFolder
                };
                RenameFileResponse response = await InvokeRenameFile(request, null, null, default(CancellationToken));
                // Every result other than Ok, for example a refusal, falls through to the error
                // path, and the result is kept in the error object for the caller.
                if (response.Result == PermissionResult.Ok)
                {
                    return new RenameFileSuccess();
                }
                // The isFolder flag only picks the word used in the log entry, since the request
                // already carries it.
                clientLogger.LogError(ObfuscatedStrings.GetString(1865645744), isFolder ? "folder" : "file", oldPath, response.Result);
                return new RenameFileError(response.Result);
            }
            catch (Exception exception)
            {
                clientLogger.LogError(exception, ObfuscatedStrings.GetString(1865645939), isFolder ? "folder" : "file", oldPath);
                // The caller gets only GenericError, and the exception itself goes only to the
                // log.
                return new RenameFileError(RenameFileErrorCode.GenericError);
            }
        }

        public async Task<CreateFolderResult> CreateFolderAsync(string path, string folderName, bool overwriteOrResume)
        {
            try
            {
                CreateFolderRequest request = new CreateFolderRequest
                {
                    Path = path,
                    Name = folderName,
                    OverwriteOrResume = overwriteOrResume
                };
                CreateFolderResponse response = await InvokeCreateFolder(request, null, null, default(CancellationToken));
                if (response.Result == PermissionResult.Ok)
                {
                    return new CreateFolderSuccess();
                }
                // A refused folder creation is logged at debug level, while a refused rename is
                // logged as an error.
                clientLogger.LogDebug(ObfuscatedStrings.GetString(1865646148), folderName, path, response.Result);
                return new CreateFolderError(response.Result);
            }
            catch (Exception exception)
            {
                clientLogger.LogError(exception, ObfuscatedStrings.GetString(1865646086), folderName, path);
                return new CreateFolderError(CreateFolderErrorCode.GenericError);
            }
        }

        public async Task<bool> KillProcessAsync(int processId)
        {
            try
            {
                clientLogger.LogInformation("Killing process. ProcessID = {processId}", processId);
                KillProcessResponse killProcessResponse = await InvokeKillProcess(new KillProcessRequest
                {
                    ProcessID = processId
                }, null, null, default(CancellationToken));
                // The caller gets a plain bool, so this refusal and a thrown exception both come
                // back as false, and only the log tells them apart.
                if (killProcessResponse.Result == PermissionResult.Ok)
                {
                    clientLogger.LogInformation("Process killed successfully. ProcessID = {processId}", processId);
                    return true;
                }
                clientLogger.LogError("Failed to kill process. ProcessID = {processId}, result {result}", processId, killProcessResponse.Result);
                return false;
            }
            catch (Exception exception)
            {
                clientLogger.LogError(exception, "Killing process failed. ProcessID = {processId}", processId);
                return false;
            }
        }

        public async ValueTask DisposeAsync()
        {
            if (disposed)
            {
                return;
            }
            // The flag is set before the awaits, so a second call made while they are still
            // running returns at once and does not await them again.
            disposed = true;
            await MonitorSessionsAsync();
            await RunFileContentReaderAsync();
            await RunFileReceiverAsync();
            // This runs only after all three awaited steps have finished; if one of them throws,
            // finalization is not suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
