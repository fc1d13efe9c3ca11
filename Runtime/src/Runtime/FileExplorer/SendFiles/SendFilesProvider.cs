using System.Linq;
using Microsoft.Extensions.Logging;
using Runtime.FileExplorer.Model;
using RuntimeCoreService;

namespace Runtime.FileExplorer.SendFiles;

public class FileReader : IDisposable
{
  /// <summary>
  /// Internal field for Path variable
  /// </summary>
  private readonly string internalPath;

  /// <summary>
  /// Internal field for Offset variable
  /// </summary>
  private readonly long internalOffset;

  /// <summary>
  /// Internal field for FileSize variable
  /// </summary>
  private readonly long internalFileSize;

  /// <summary>
  /// Internal field for TotalSizeToRead variable
  /// </summary>
  private readonly long internalTotalSizeToRead;

  /// <summary>
  /// Maximum size of bytes to read in one fetch
  /// </summary>
  private readonly int maxReadBytesAllowed = ProtocolUtils.defaultCapacity;

  /// <summary>
  /// Instance of BinaryReader used to read the file
  /// </summary>
  private readonly BinaryReader reader;

  public FileReader(string path, long offset)
  {
    Path = path;
    Offset = offset;

    reader = new BinaryReader(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));

    TotalSizeToRead = FileSize = reader.BaseStream.Length;

    if (offset > 0)
    {
      reader.BaseStream.Seek(offset, SeekOrigin.Begin);
      TotalSizeToRead = FileSize - offset;
    }
  }

  /// <summary>
  /// Path of the file to process
  /// </summary>
  public string Path
  {
    get => internalPath;
    init => internalPath = value;
  }

  /// <summary>
  /// The amount of bytes to skip when processing the file
  /// </summary>
  public long Offset
  {
    get => internalOffset;
    init => internalOffset = value;
  }

  public long FileSize
  {
    get => internalFileSize;
    init => internalFileSize = value;
  }

  /// <summary>
  /// The amount of bytes remaining to read from the file
  /// </summary>
  public long TotalSizeToRead
  {
    get => internalTotalSizeToRead;
    init => internalTotalSizeToRead = value;
  }

  /// <summary>
  /// Perform a single byte array file read
  /// </summary>
  /// <returns></returns>
  public byte[] Read()
  {
    if (IsEndOfFile)
    {
      return [];
    }

    return reader.ReadBytes(maxReadBytesAllowed);
  }

  /// <summary>
  /// Return true if the fullpath requested by the FT command is currently in transmission
  /// </summary>
  /// <param name="path"></param>
  /// <returns></returns>
  public bool IsTransferingFile(string path)
  {
    if (reader != null)
    {
      return Path == path;
    }

    return false;
  }

  /// <summary>
  /// Return true if end of file has been reach
  /// </summary>
  public bool IsEndOfFile
  {
    get
    {
      if (reader != null)
      {
        return reader.BaseStream.Position >= FileSize;
      }

      return false;
    }
  }

  public void Dispose()
  {
    reader.Dispose();
  }
}

public class SendFilesInformationProvider(
  ILogger<SendFilesInformationProvider> logger,
  IFileSystemHelperStrategyFactory fileSystemHelperStrategyFactory) : ISendFilesInformationProvider
{
  public FolderInformationResult GetFolderInformation(string folderPath)
  {
    FolderInformationResult result;
    try
    {
      var fileSystemHelperStrategy = fileSystemHelperStrategyFactory.MakeFileSystemHelperStrategy();
      if (!fileSystemHelperStrategy.IsPathAccessibleByFileTransfer(folderPath))
      {
        result = new FolderInformationError(FolderInformationErrorCode.NotAccessibleByFileTransfer);
      }

      else if (fileSystemHelperStrategy.IsSpecialFSEntry(folderPath))
      {
        result = new FolderInformationError(FolderInformationErrorCode.SpecialEntry);
      }

      else if (Directory.Exists(folderPath) == false)
      {
        result = new FolderInformationError(FolderInformationResponse.Types.Result.FolderNotFound);
      }
      else
      {
        var directoryInfo = new DirectoryInfo(folderPath);
        var folders = directoryInfo.GetFiles().Reverse().Select(e => e.Name).ToList().AsReadOnly();
        var subFolders = directoryInfo.GetDirectories().Reverse().Select(e => e.Name).ToList()
          .AsReadOnly();

        var folderInformation = new FolderInformation(
          folderPath,
          lastAccessTime: directoryInfo.LastAccessTime,
          lastWriteTime: directoryInfo.LastWriteTime,
          creationTime: directoryInfo.CreationTime,
          subFileNames: folders,
          subFolderNames: subFolders);

        result = new FolderInformationSuccess(folderInformation);
      }
    }
    catch (UnauthorizedAccessException)
    {
      result = new FolderInformationError(FolderInformationErrorCode.UnauthorizedAccess);
    }
    catch (Exception ex)
    {
      logger.LogError(ex, "Exception in GetFolderInformation: {Input}", folderPath);
      result = new FolderInformationError(FolderInformationErrorCode.GenericError);
    }

    return result;
  }

  public FileInformationResult GetFileInformation(string filePath)
  {
    FileInformationResult result;
    try
    {
      var fileSystemHelperStrategy = fileSystemHelperStrategyFactory.MakeFileSystemHelperStrategy();
      if (!fileSystemHelperStrategy.IsPathAccessibleByFileTransfer(filePath))
      {
        result = new FileInformationError(FileInformationErrorCode.NotAccessibleByFileTransfer);
      }
      else if (fileSystemHelperStrategy.IsSpecialFSEntry(filePath))
      {
        result = new FileInformationError(FileInformationErrorCode.SpecialEntry);
      }
      else if (File.Exists(filePath) == false)
      {
        result = new FileInformationError(FileInformationResponse.Types.Result.FileNotFound);
      }
      else
      {
        var fileInfo = new FileInfo(filePath);
        var fileInformation = new FileInformation(filePath, fileInfo.LastAccessTime, fileInfo.LastWriteTime,
          fileInfo.CreationTime);

        result = new FileInformationSuccess(fileInformation);
      }
    }
    catch (UnauthorizedAccessException)
    {
      result = new FileInformationError(FileInformationErrorCode.UnauthorizedAccess);
    }
    catch (Exception ex)
    {
      logger.LogError(ex, "Exception in GetFileInformation: {Input}", filePath);
      result = new FileInformationError(FileInformationErrorCode.GenericError);
    }

    return result;
  }
}
