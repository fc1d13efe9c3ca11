using System;
using System.IO;
using Serilog;

namespace Runtime.FileExplorer.ReceiveFiles;

/// <summary>
/// Holds at most one open file at a time; opening another closes the current one first.
/// </summary>
public class FileWriter : IFileWriter, IDisposable
{
    private string? currentFile;

    private BinaryWriter? writer;

    /// <summary>
    /// A writer whose stream was closed underneath counts as not writing, even if a path is still
    /// stored.
    /// </summary>
    public bool IsWriting => !string.IsNullOrEmpty(currentFile) && writer?.BaseStream?.CanWrite == true;

    public bool IsWritingFile(string path)
    {
        return IsWriting && currentFile == path;
    }

    public void Open(string fullPath)
    {
        if (IsWriting)
        {
            Log.Logger.Warning("A file is already opened and will be closed: " + currentFile + ".");
            Close();
        }

        currentFile = fullPath;
        // Append mode keeps existing bytes so a resumed transfer continues at the end; a file that
        // does not exist yet is created.
        writer = new BinaryWriter(File.Open(currentFile, FileMode.Append));
    }

    public void Write(byte[] data)
    {
        if (!IsWriting)
        {
            throw new InvalidOperationException("No file opened.");
        }

        // The whole array is appended as is; an empty array writes nothing.
        writer!.Write(data, 0, data.Length);
    }

    /// <summary>
    /// Safe to call repeatedly or with nothing open; it also resets the path so IsWriting turns
    /// false.
    /// </summary>
    public void Close()
    {
        writer?.Close();
        writer = null;
        currentFile = null;
    }

    #region IDisposable

    private bool disposedValue;

    /// <summary>
    /// Only managed cleanup happens here; a repeated Dispose is a no-op.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                Close();
            }

            disposedValue = true;
        }
    }


    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
