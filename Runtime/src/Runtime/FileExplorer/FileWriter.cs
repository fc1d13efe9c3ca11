/*
 * Appends raw byte arrays to one file at a time. Open sets the target path and opens a
 * BinaryWriter on it, Write works only while that writer is open, and Close or Dispose releases
 * it.
 */
using Serilog;
using System;
using System.IO;
using System.Linq;

namespace Runtime.FileExplorer
{
	public class FileWriter : IFileWriter
	{
		private string? writePath;

		private BinaryWriter? writer;

		private bool disposedValue;

		public bool IsWriting => !string.IsNullOrEmpty(writePath) && writer?.BaseStream?.CanWrite == true;

		public void Open(string fullPath)
		{
			if (IsWriting)
			{
				Log.Logger.Warning("File " + writePath + " is opened for writing. Closing");
				Close();
			}
			writePath = fullPath;
			// FileMode.Append creates a missing file and starts at its end, so existing content is
			// kept.
			writer = new BinaryWriter(File.Open(writePath, FileMode.Append));
		}

		public void Write(byte[] data)
		{
			if (!IsWriting)
			{
				throw new InvalidOperationException("Writing stream is closed");
			}
			writer!.Write(data, 0, data.Length);
		}

		public void Close()
		{
			writer?.Close();
			writer = null;
			writePath = null;
		}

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
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
