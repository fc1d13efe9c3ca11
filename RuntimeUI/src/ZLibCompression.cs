using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

/// <summary>
/// Helper class for ZLib compression and decompression of byte arrays.
/// </summary>
internal static class ZLibCompression
{
    /// <summary>
    /// Compresses the input data using ZLib compression.
    /// </summary>
    /// <param name="data">The data to compress.</param>
    /// <param name="compressionLevel">The level of compression to apply.</param>
    /// <returns>The compressed byte array.</returns>
    public static byte[] Compress(ReadOnlySpan<byte> data, CompressionLevel compressionLevel)
    {
        using MemoryStream output = new MemoryStream();
        // The inner using disposes the ZLibStream, writing its final block and checksum, before
        // ToArray reads the output; ToArray still works on the closed MemoryStream.
        using (ZLibStream zlibStream = new ZLibStream(output, compressionLevel))
        {
            zlibStream.Write(data);
        }

        return output.ToArray();
    }

    /// <summary>
    /// Decompresses the input data assumed to be compressed using ZLib compression.
    /// </summary>
    /// <param name="data">The data to decompress.</param>
    /// <param name="expectedDecompressedSize">Expected size of decompressed data.</param>
    /// <returns>The decompressed byte array.</returns>
    public static byte[] Decompress(byte[] data, int expectedDecompressedSize)
    {
        using MemoryStream input = new MemoryStream(data);
        using ZLibStream zlibStream = new ZLibStream(input, CompressionMode.Decompress);
        using MemoryStream output = new MemoryStream();
        // Reads go in chunks of this size; a zero read ends the loop at end of stream.
        byte[] buffer = new byte[81920];
        int read;
        while ((read = zlibStream.Read(buffer, 0, buffer.Length)) > 0)
        {
            // Checked before writing, so output never exceeds expectedDecompressedSize, while
            // shorter output is accepted. With a 100-byte limit, 60 bytes held and 50 read, this
            // throws.
            if (output.Length + read > expectedDecompressedSize)
            {
                throw new InvalidDataException("Decompressed data exceeds the expected size.");
            }

            output.Write(buffer, 0, read);
        }

        return output.ToArray();
    }

    /// <summary>
    /// Asynchronously compresses the input data.
    /// </summary>
    /// <param name="data">Data to be compressed.</param>
    /// <param name="compressionLevel">Compression level to be used.</param>
    /// <returns>A task that returns the compressed data.</returns>
    public static async Task<byte[]> CompressAsync(ReadOnlyMemory<byte> data, CompressionLevel compressionLevel)
    {
        using MemoryStream output = new MemoryStream();
        // Disposed before ToArray so the final block and checksum are in the output.
        using (ZLibStream zlibStream = new ZLibStream(output, compressionLevel))
        {
            await zlibStream.WriteAsync(data);
        }
            
        return output.ToArray();
    }
    
    /// <summary>
    /// Asynchronously decompresses the input data assumed to be compressed using ZLib compression.
    /// </summary>
    /// <param name="data">The data to be decompressed</param>
    /// <param name="expectedDecompressedSize">Expected size of decompressed data.</param>
    /// <returns>A task that returns the decompressed data.</returns>
    public static async Task<byte[]> DecompressAsync(byte[] data, int expectedDecompressedSize)
    {
        using MemoryStream input = new MemoryStream(data);
        using ZLibStream zlibStream = new ZLibStream(input, CompressionMode.Decompress);
        using MemoryStream output = new MemoryStream();
        byte[] buffer = new byte[81920];
        int read;
        // Same size cap as Decompress, checked before each write.
        while ((read = await zlibStream.ReadAsync(buffer.AsMemory(0, buffer.Length))) > 0)
        {
            if (output.Length + read > expectedDecompressedSize)
            {
                throw new InvalidDataException("Decompressed data exceeds the expected size.");
            }

            await output.WriteAsync(buffer.AsMemory(0, read));
        }

        return output.ToArray();
    }
}
