using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;
using Runtime.FileExplorer;
using Runtime.FileExplorer.Model;

namespace Runtime.CoreOperations.InProcessCore.Processors;

/// <summary>
/// Lists one folder for file transfer: subfolders first, then files, each by name.
/// </summary>
public class FileTransferProcessor : InProcessCoreRequestProcessor<GetFolderContentMessageRequest, GetFolderContentRequestMessage, GetFolderContentMessageResponse>
{
    private readonly IFileSystemHelperStrategyFactory _fileSystemHelperStrategyFactory;

    public FileTransferProcessor(IFileSystemHelperStrategyFactory fileSystemHelperStrategyFactory, ILogger<FileTransferProcessor> logger) : base(logger)
    {
        _fileSystemHelperStrategyFactory = fileSystemHelperStrategyFactory;
    }

    protected override Task<GetFolderContentMessageResponse> ProcessMessageAsync(GetFolderContentMessageRequest request)
    {
        var provider = new FolderContentProvider2(request.FolderPath, _fileSystemHelperStrategyFactory.MakeFileSystemHelperStrategy());
        return Task.FromResult(new GetFolderContentMessageResponse(provider.GetFolderContents()));
    }
}
