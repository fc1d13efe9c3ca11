/*
 * Holds one read-only flag, set at construction, that tells whether a file transfer uses the panel
 * view.
 */
namespace Runtime.FileExplorer;

public class FileTransferInfo
{
    private readonly bool _isPanelView;

    public FileTransferInfo(bool isPanelView)
    {
        _isPanelView = isPanelView;
    }

    public bool IsPanelView
    {
        get
        {
            return _isPanelView;
        }
    }
}
