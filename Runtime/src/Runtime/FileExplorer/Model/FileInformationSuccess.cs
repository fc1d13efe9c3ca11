namespace Runtime.FileExplorer.Model;

/// <summary>
/// Successful file lookup; wraps the file details.
/// </summary>
public class FileInformationSuccess : FileInformationResult
{
    public FileInformationSuccess(FileInformation fileInfo)
    {
        FileInfo = fileInfo;
    }

    public FileInformation FileInfo { get; init; }
}
