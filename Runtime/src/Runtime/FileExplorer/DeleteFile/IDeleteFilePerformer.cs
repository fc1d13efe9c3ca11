using Runtime.FileExplorer.Model;

namespace Runtime.FileExplorer.DeleteFile;

public interface IDeleteFilePerformer
{
    DeleteFileResult DeleteFile(string path, bool isFolder);
}
