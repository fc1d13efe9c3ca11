/*
 * Builds the file system helper used for file transfers on Windows, picking the shortcut profile
 * from the transfer's view mode.
 */
using System.Runtime.Versioning;
using Runtime.FileExplorer;

[SupportedOSPlatform("windows")]
internal sealed class FileTransferStrategyFactory(FileTransferInfo fileTransferInfo) : IFileSystemHelperStrategyFactory
{
    public IFileSystemHelperStrategy MakeFileSystemHelperStrategy()
    {
        // Panel view gets the documents profile; every other view gets the default.
        var storageReadinessNotificationStrategy = fileTransferInfo.IsPanelView
            ? ShortcutProfile.DocumentsProfile
            : ShortcutProfile.DefaultProfile;

        return new FileTransferHelper(new NopRemovableDeviceStorageStrategy(), storageReadinessNotificationStrategy);
    }
}
