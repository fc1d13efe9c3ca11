using System.IO;

/// <summary>
/// Wire frame of a ProtectedBlob (little-endian): int32 length of the rest, int32 message type,
/// int32 version, int32 format, int32 + bytes x, int32 + bytes y, then the payload (an
/// ObjectSerializer message).
/// </summary>
internal static class PacketFrame
{
    public static byte[] Encode(ProtectedBlob blob)
    {
        using MemoryStream stream = new MemoryStream();
        using BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(0);
        writer.Write((int)blob.Header.messageType);
        writer.Write(blob.Header.version);
        writer.Write(blob.Header.format);
        foreach (byte[] part in new[] { blob.Header.x, blob.Header.y })
        {
            writer.Write(part?.Length ?? 0);
            writer.Write(part ?? []);
        }
        writer.Write(blob.Payload ?? [], 0, blob.Header.length);
        writer.Seek(0, SeekOrigin.Begin);
        writer.Write((int)stream.Length - 4);
        return stream.ToArray();
    }

    /// <summary>
    /// Reads the frame at the start of data; null when data does not hold a whole frame yet.
    /// </summary>
    public static ProtectedBlob? Decode(byte[] data, out int frameLength)
    {
        frameLength = data.Length < 4 ? int.MaxValue : 4 + BitConverter.ToInt32(data, 0);
        if (data.Length < frameLength)
        {
            return null;
        }
        using BinaryReader reader = new BinaryReader(new MemoryStream(data, 4, frameLength - 4));
        RemoteControlMessageType type = (RemoteControlMessageType)reader.ReadInt32();
        int version = reader.ReadInt32();
        int format = reader.ReadInt32();
        byte[] x = reader.ReadBytes(reader.ReadInt32());
        byte[] y = reader.ReadBytes(reader.ReadInt32());
        byte[] payload = reader.ReadBytes(frameLength - 4 - (int)reader.BaseStream.Position);
        ProtectedBlob blob = new ProtectedBlob(x, y, type, payload.Length > 0 ? payload : null);
        blob.Header.version = version;
        blob.Header.format = format;
        return blob;
    }
}
