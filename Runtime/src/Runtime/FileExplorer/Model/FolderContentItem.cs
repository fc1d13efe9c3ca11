using System;

namespace Runtime.FileExplorer.Model;

/// <summary>
/// One entry of a folder listing: a file or a subfolder with its size.
/// </summary>
public class FolderContentItem
{
    public FolderContentItem(string path, bool isFolder, long size, DateTime dateModified)
    {
        Path = path;
        IsFolder = isFolder;
        Size = size;
        DateModified = dateModified;
    }
    
    public FolderContentItem(RuntimeCoreService.FolderContentItem item)
    {
        Path = item.Path;
        IsFolder = item.IsFolder;
        Size = item.Size;
        // The UTC timestamp from the core service is held as local time.
        DateModified = item.DateModified.ToDateTime().ToLocalTime();
    }

    public string Path { get; init; }
    public bool IsFolder { get; init; }
    public long Size { get; init; }
    public DateTime DateModified { get; init; }

    /// <summary>
    /// DateModified is passed through as held, with no UTC conversion.
    /// </summary>
    internal ContentItemMessage ToContentItemMessage()
    {
        return new ContentItemMessage
        {
            Path = Path,
            IsFolder = IsFolder,
            Size = Size,
            DateModified = DateModified
        };
    }
}
