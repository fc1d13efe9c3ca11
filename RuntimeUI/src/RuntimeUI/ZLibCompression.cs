using System;
using System.IO;
using System.IO.Compression;

/// <summary>
/// ZLib compression for ObjectSerializer on .NET Framework, which has no ZLibStream: the same
/// format as RuntimeUI/src/ZLibCompression.cs (a 2-byte header, the deflate data and the Adler-32
/// of the data, big-endian).
/// </summary>
internal static class ZLibCompression
{
    public static byte[] Compress(byte[] data, CompressionLevel compressionLevel)
    {
        using var output = new MemoryStream();
        output.WriteByte(0x78);
        output.WriteByte(0xDA);
        using (var deflate = new DeflateStream(output, compressionLevel, true))
        {
            deflate.Write(data, 0, data.Length);
        }
        uint a = 1, b = 0;
        foreach (byte value in data)
        {
            a = (a + value) % 65521;
            b = (b + a) % 65521;
        }
        uint adler = (b << 16) | a;
        output.Write(new[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }, 0, 4);
        return output.ToArray();
    }

    public static byte[] Decompress(byte[] data, int expectedDecompressedSize)
    {
        using var input = new MemoryStream(data, 2, data.Length - 2);
        using var deflate = new DeflateStream(input, CompressionMode.Decompress);
        using var output = new MemoryStream();
        byte[] buffer = new byte[81920];
        int read;
        while ((read = deflate.Read(buffer, 0, buffer.Length)) > 0)
        {
            if (output.Length + read > expectedDecompressedSize)
            {
                throw new InvalidDataException("Decompressed data exceeds the expected size.");
            }

            output.Write(buffer, 0, read);
        }

        return output.ToArray();
    }
}
