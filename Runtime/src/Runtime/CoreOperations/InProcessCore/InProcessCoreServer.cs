/*
 * Pulls request messages from a receiver in a background loop that the constructor starts, and
 * dispatches each message by its type to a processor resolved from the service provider. A
 * dictionary maps each RequestMessageType to a callback that resolves the processor and casts the
 * message to its concrete request class; Linux-only types are added only when running on Linux.
 * Messages are handled one at a time in arrival order. A processor failure is logged and stored on
 * the message through SetException, so the loop keeps running. Dispose cancels the loop and blocks
 * until it has ended.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;
using Runtime.CoreOperations.InProcessCore.Processors;
using Runtime.CoreOperations.InProcessCore.Requests;

namespace Runtime.CoreOperations.InProcessCore;

public class InProcessCoreServer : IDisposable
{
    private readonly IInProcessCoreRequestReceiver _requestReceiver;
    private readonly ILogger<InProcessCoreServer> _logger;
    private readonly IServiceProvider _serviceProvider;
    /// <summary>
    /// Each callback casts the message to the class that matches its Type; a mismatch throws
    /// InvalidCastException, which the per-message catch in ReceiveMessagesAsync records on the
    /// message.
    /// </summary>
    private readonly IDictionary<RequestMessageType, Func<IServiceProvider, IInProcessCoreRequestMessage, Task>> _processCallbacks;
    private readonly CancellationTokenSource _cancellationTokenSource;
    private readonly Task _receiveTask;

    public InProcessCoreServer(IInProcessCoreRequestReceiver requestReceiver,
        ILogger<InProcessCoreServer> logger,
        IServiceProvider serviceProvider)
    {
        _requestReceiver = requestReceiver;
        _logger = logger;
        _serviceProvider = serviceProvider;

        // Processors are resolved on each call, not here, so a missing registration only fails
        // (GetRequiredService throws) when a message of that type arrives.
        _processCallbacks = new Dictionary<RequestMessageType, Func<IServiceProvider, IInProcessCoreRequestMessage, Task>>
        {
            {
                RequestMessageType.KillProcess,
                (s, r) => s.GetRequiredService<KillProcessProcessor>().ProcessMessageAsync((KillProcessRequestMessage)r)
            },
            {
                RequestMessageType.GenerateLocalhostCertificate,
                (s, r) => s.GetRequiredService<GenerateLocalhostCertificateProcessor>()
                    .ProcessMessageAsync((GenerateLocalhostCertificateRequestMessage)r)
            },
            {
                RequestMessageType.GenerateLocalConnectionCertificate,
                (s, r) => s.GetRequiredService<GenerateLocalConnectionCertificateProcessor>()
                    .ProcessMessageAsync((GenerateLocalConnectionCertificateRequestMessage)r)
            },
            {
                RequestMessageType.GetFolderContent,
                (s, r) => s.GetRequiredService<FileTransferProcessor>()
                    .ProcessMessageAsync((GetFolderContentRequestMessage)r)
            },
            {
                RequestMessageType.SendFiles_GetFolderInformation,
                (s, r) => s.GetRequiredService<GetFolderInformationProcessor>()
                    .ProcessMessageAsync((GetFolderInformationRequestMessage)r)
            },
            {
                RequestMessageType.SendFiles_GetFileInformation,
                (s, r) => s.GetRequiredService<GetFileInformationProcessor>()
                    .ProcessMessageAsync((GetFileInformationRequestMessage)r)
            },
            {
                RequestMessageType.RenameFile,
                (s, r) => s.GetRequiredService<RenameFileProcessor>().ProcessMessageAsync((RenameFileRequestMessage)r)
            },
            {
                RequestMessageType.DeleteFile,
                (s, r) => s.GetRequiredService<DeleteFileProcessor>().ProcessMessageAsync((DeleteFileRequestMessage)r)
            },
            {
                RequestMessageType.ReceiveFiles_CreateFolder,
                (s, r) => s.GetRequiredService<CreateFolderProcessor>().ProcessMessageAsync((CreateFolderRequestMessage)r)
            },
            {
                RequestMessageType.ReceiveFiles_CheckFileExistence,
                (s, r) => s.GetRequiredService<CheckFileExistenceProcessor>()
                    .ProcessMessageAsync((CheckFileExistenceRequestMessage)r)
            },
            {
                RequestMessageType.ReceiveFiles_CanCreateFile,
                (s, r) => s.GetRequiredService<CanCreateFileProcessor>().ProcessMessageAsync((CanCreateFileRequestMessage)r)
            },
            {
                RequestMessageType.ReceiveFiles_SetFileInformation,
                (s, r) => s.GetRequiredService<SetFileInformationProcessor>()
                    .ProcessMessageAsync((SetFileInformationRequestMessage)r)
            },
            {
                RequestMessageType.GetSystemTemporaryDirectory,
                (s, r) => s.GetRequiredService<GetSystemTemporaryDirectoryProcessor>()
                    .ProcessMessageAsync((GetSystemTemporaryDirectoryRequestMessage)r)
            },
            {
                RequestMessageType.ExecuteProgram,
                (s, r) => s.GetRequiredService<ExecuteProgramProcessor>()
                    .ProcessMessageAsync((ExecuteProgramRequestMessage)r)
            }
        };

        // The Linux entries are added before the receive loop starts, so every lookup sees the
        // finished table and the dictionary is never changed while it is being read.
        if (OperatingSystem.IsLinux())
            CreateLinuxHandlers();

        _cancellationTokenSource = new CancellationTokenSource();
        // The async method runs synchronously until its first real await, then continues in the
        // background; the task is kept so Dispose can wait for it.
        _receiveTask = ReceiveMessagesAsync(_cancellationTokenSource.Token);
    }

    /// <summary>
    /// The call in the constructor is guarded by OperatingSystem.IsLinux. Add throws on a duplicate
    /// key, so none of these types may also appear in the shared table.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("linux")]
    private void CreateLinuxHandlers()
    {
        _processCallbacks.Add(RequestMessageType.ExecuteCAD,
            (s, r) => s.GetRequiredService<ExecuteCADProcessor>().ProcessMessageAsync((ExecuteCADRequestMessage)r));

        _processCallbacks.Add(RequestMessageType.StartRemoteDesktop,
            (s, r) => s.GetRequiredService<StartRemoteDesktopProcessor>()
                .ProcessMessageAsync((StartRemoteDesktopRequestMessage)r));

        _processCallbacks.Add(RequestMessageType.StopRemoteDesktop,
            (s, r) => s.GetRequiredService<StopRemoteDesktopProcessor>()
                .ProcessMessageAsync((StopRemoteDesktopRequestMessage)r));

        _processCallbacks.Add(RequestMessageType.ScheduleRestart,
            (s, r) => s.GetRequiredService<ScheduleRestartProcessor>().ProcessMessageAsync((ScheduleRestartRequestMessage)r));

        _processCallbacks.Add(RequestMessageType.StartSECService,
            (s, r) => s.GetRequiredService<StartSECServiceProcessor>()
                .ProcessMessageAsync((StartSECServiceRequestMessage)r));

        _processCallbacks.Add(RequestMessageType.RebootSystem,
            (s, r) => s.GetRequiredService<RebootSystemRequestProcessor>().ProcessMessageAsync((RebootSystemRequestMessage)r));
    }

    private async Task ReceiveMessagesAsync(CancellationToken cancellationToken)
    {
        try
        {
            _logger.LogDebug("Start to receive message");
            // await using disposes the enumerator however the loop exits: break, cancellation or
            // exception.
            await using var enumerator = _requestReceiver.ReceiveMessageAsync(cancellationToken).GetAsyncEnumerator();
            while (await enumerator.MoveNextAsync())
            {
                var message = enumerator.Current;
                // Cancellation is checked only after a message arrives, so a message received
                // after Cancel is dropped without processing and without SetException.
                if (cancellationToken.IsCancellationRequested)
                {
                    _logger.LogDebug("Message process has been cancelled");
                    break;
                }

                _logger.LogDebug("Receive request message, type: {RequestType}", message.Type);
                // This inner try keeps one failing message from ending the loop for all later
                // messages.
                try
                {
                    await ProcessMessageAsync(message);
                }
                catch (Exception exception)
                {
                    _logger.LogError(exception, "Got an unhandled exception when processing message");
                    // The failure is recorded on the message itself instead of being rethrown, so
                    // the loop moves on to the next message.
                    message.SetException(exception);
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Cancellation raised by the receiver while it waits for a message ends the loop
            // quietly.
            _logger.LogDebug("Message process has been cancelled");
        }
        catch (Exception exception)
        {
            // Any other receiver error also ends the loop for good; it is not restarted, and no
            // later messages are read.
            _logger.LogError(exception, "Got an error when processing message");
        }
    }

    private async Task ProcessMessageAsync(IInProcessCoreRequestMessage message)
    {
        // An unregistered type, for example ExecuteCAD on a non-Linux system, throws
        // NotImplementedException, which the loop catches and passes to message.SetException.
        if (_processCallbacks.TryGetValue(message.Type, out var processCallback))
            await processCallback(_serviceProvider, message);
        else
            throw new NotImplementedException($"{nameof(RequestMessageType)}.{message.Type} is not implemented");
    }

    public void Dispose()
    {
        // Cancel comes before Wait so the loop can exit. ReceiveMessagesAsync catches all
        // exceptions, so Wait does not rethrow loop faults, but it blocks for as long as a
        // processor that is still running takes to finish.
        _cancellationTokenSource.Cancel();
        _receiveTask?.Wait();
        // The token source is disposed only after the loop has finished, so the loop never reads a
        // disposed token.
        _cancellationTokenSource.Dispose();
    }
}
