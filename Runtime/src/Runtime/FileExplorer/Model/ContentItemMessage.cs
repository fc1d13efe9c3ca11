namespace Runtime.FileExplorer.Model;

/// <summary>
/// One folder-listing entry as sent in a folder-content reply.
/// </summary>
internal class ContentItemMessage
{
    public string Path { get; set; }
    public bool IsFolder { get; set; }
    public long Size { get; set; }
    public DateTime DateModified { get; set; }
}
