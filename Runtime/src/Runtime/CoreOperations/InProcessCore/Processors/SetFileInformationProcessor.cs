/*
 * Handles a request to apply file information while receiving files by passing it to the
 * receive-files performer, and always answers with an empty response.
 */
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;
using Runtime.FileExplorer.ReceiveFiles;

namespace Runtime.CoreOperations.InProcessCore.Processors;

public class SetFileInformationProcessor
    : InProcessCoreRequestProcessor<SetFileInformationMessageRequest, SetFileInformationRequestMessage,
        EmptyMessageResponse>
{
    private ILogger<SetFileInformationProcessor> m_Logger;
    private IReceiveFilesPerformer m_ReceiveFilesPerformer;

    public SetFileInformationProcessor(ILogger<SetFileInformationProcessor> logger, IReceiveFilesPerformer receiveFilesPerformer) : base(logger)
    {
        m_Logger = logger;
        m_ReceiveFilesPerformer = receiveFilesPerformer;
    }

    /// <summary>
    /// Any exception from the performer is logged with the target path and then swallowed, so the
    /// caller gets the same empty response whether or not the information was applied.
    /// </summary>
    protected override Task<EmptyMessageResponse> ProcessMessageAsync(SetFileInformationMessageRequest payload)
    {
        try
        {
            m_ReceiveFilesPerformer.SetFileInformation(payload.FileInformation);
        }
        catch (Exception e)
        {
            m_Logger.LogError(e, "An error occured while setting file information for path {Path}",
                payload.FileInformation.Path);
        }

        return Task.FromResult(new EmptyMessageResponse());
    }
}
