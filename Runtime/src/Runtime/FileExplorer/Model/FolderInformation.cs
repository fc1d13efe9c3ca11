using System;
using System.Collections.Generic;
using RuntimeCoreService;

namespace Runtime.FileExplorer.Model;

/// <summary>
/// Folder details with the names of its direct files and subfolders.
/// </summary>
public class FolderInformation
{
    public FolderInformation(FolderInformationResponse grpcResponse)
    {
        Path = grpcResponse.Path;
        // Times are turned from UTC to local time, as in FileInformation.
        LastAccessTime = grpcResponse.LastAccessTime.ToDateTime().ToLocalTime();
        LastWriteTime = grpcResponse.LastWriteTime.ToDateTime().ToLocalTime();
        CreationTime = grpcResponse.CreationTime.ToDateTime().ToLocalTime();
        // Holds the response's repeated name fields themselves, not copies, so later changes to
        // the response show through.
        SubFileNames = grpcResponse.SubFileNames;
        SubFolderNames = grpcResponse.SubFolderNames;
    }


    public FolderInformation(string path, DateTime lastAccessTime, DateTime lastWriteTime, DateTime creationTime,
        IReadOnlyList<string> subFileNames, IReadOnlyList<string> subFolderNames)
    {
        Path = path;
        LastAccessTime = lastAccessTime;
        LastWriteTime = lastWriteTime;
        CreationTime = creationTime;
        SubFileNames = subFileNames;
        SubFolderNames = subFolderNames;
    }

    public string Path { get; init; }
    public DateTime LastAccessTime { get; init; }
    public DateTime LastWriteTime { get; init; }
    public DateTime CreationTime { get; init; }
    public IReadOnlyList<string> SubFileNames { get; init; }
    public IReadOnlyList<string> SubFolderNames { get; init; }
}
