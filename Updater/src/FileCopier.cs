/// <summary>
/// Copies the first path's file over the second path, returning 0 on success and 1 on any
/// exception.
/// </summary>
internal class FileCopier {
    /// <summary>
    /// プログラムファイルのコピー
    /// </summary>
    /// <param name="toPath"></param>
    /// <param name="fromPath"></param>
    /// <returns></returns>
    public static int CopyFile(string toPath, string fromPath) {
        try {
            if (System.IO.File.Exists(fromPath)) {
                // Resets the destination's attributes so a read-only target does not block the
                // overwrite.
                System.IO.File.SetAttributes(fromPath, System.IO.FileAttributes.Normal);
            }
            System.IO.File.Copy(toPath, fromPath, true);
            return 0;
        }
        catch {
            return 1;
        }
    }
}
