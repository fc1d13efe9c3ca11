using System;
using Google.Protobuf.WellKnownTypes;
using RuntimeCoreService;

namespace Runtime.FileExplorer.Model;

/// <summary>
/// File path with access, write and creation times, held in local time.
/// </summary>
public class FileInformation
{
    /// <summary>
    /// Builds the model from a core-service response; the response's Result code is not checked
    /// here.
    /// </summary>
    public FileInformation(FileInformationResponse grpcResponse)
    {
        Path = grpcResponse.Path;
        // Timestamps arrive as UTC protobuf values and are held in local time; the outgoing
        // mappers convert back to UTC, so local time never goes over the wire.
        LastAccessTime = grpcResponse.LastAccessTime.ToDateTime().ToLocalTime();
        LastWriteTime = grpcResponse.LastWriteTime.ToDateTime().ToLocalTime();
        CreationTime = grpcResponse.CreationTime.ToDateTime().ToLocalTime();
    }

    public FileInformation(string path, DateTime lastAccessTime, DateTime lastWriteTime, DateTime creationTime)
    {
        Path = path;
        LastAccessTime = lastAccessTime;
        LastWriteTime = lastWriteTime;
        CreationTime = creationTime;
    }

    public string Path { get; init; }
    public DateTime LastAccessTime { get; init; }
    public DateTime LastWriteTime { get; init; }
    public DateTime CreationTime { get; init; }

    /// <summary>
    /// Converts each time to UTC before ToTimestamp, which rejects DateTime values whose Kind is
    /// not Utc.
    /// </summary>
    public SetFileInformationRequest MapToSetFileInformationRequest()
    {
        return new SetFileInformationRequest
            {
                Path = Path,
                LastAccessTime = LastAccessTime.ToUniversalTime().ToTimestamp(),
                LastWriteTime = LastWriteTime.ToUniversalTime().ToTimestamp(),
                CreationTime = CreationTime.ToUniversalTime().ToTimestamp()
            };
    }
}
