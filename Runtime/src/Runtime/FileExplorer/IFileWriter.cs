namespace Runtime.FileExplorer;

/// <summary>
/// IO to the disk for the Assist tool to write files in the background
/// </summary>
public interface IFileWriter : IDisposable
{
    /// <summary>
    /// Is the class currently trying to write to the disk
    /// </summary>
    bool IsWriting { get; }

    /// <summary>
    /// Opens the file given by its path
    /// </summary>
    /// <param name="fullPath">Absolute file path to the file</param>
    void Open(string fullPath);

    /// <summary>
    /// Writes data to the file
    /// </summary>
    /// <remarks>
    /// The caller must expect the stream to be pended asynchronously
    /// </remarks>
    /// <param name="data">The data to write to the file</param>
    void Write(byte[] data);

    /// <summary>
    /// Close the opened file
    /// </summary>
    void Close();
}
