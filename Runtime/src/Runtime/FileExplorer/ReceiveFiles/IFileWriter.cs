namespace Runtime.FileExplorer.ReceiveFiles;

/// <summary>
/// <para>
/// File transfer component
/// </para>
/// IFileWriter wraps file system actions required for writing a file.
/// </summary>
public interface IFileWriter : IDisposable
{
    /// <summary>
    /// Attribute to indicate whether the <see cref="Write(byte[])"/> operation
    /// is in progress.
    /// </summary>
    bool IsWriting { get; }

    /// <summary>
    /// Checks whether this instance is open for writing the specified file.
    /// </summary>
    /// <param name="path">Path to be checked.</param>
    /// <returns>True, if the specified path equals the path of the opened file;
    /// otherwise, false.</returns>
    bool IsWritingFile(string path);

    /// <summary>
    /// Opens the specified file for writing.
    /// </summary>
    /// <param name="fullPath">Full path to the file.</param>
    void Open(string fullPath);

    /// <summary>
    /// Writes the specified bytes to the file.
    /// 
    /// The <see cref="Open(string)"/> method should always be called before
    /// calling this.
    /// </summary>
    /// <param name="data">Data to be written.</param>
    void Write(byte[] data);

    /// <summary>
    /// Closes the currently opened file.
    /// </summary>
    void Close();
}
