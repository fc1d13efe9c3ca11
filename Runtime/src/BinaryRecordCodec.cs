using System;

/// <summary>
/// Fixed 40-byte probe records: Version (Int32), Kind (Int32), Key (16 bytes), Iv (16 bytes, zero
/// when absent), all little-endian.
/// </summary>
internal static class BinaryRecordCodec
{
    public const int RecordSize = 40;

    internal enum PacketType
    {
        PROBE = 1,
        PROBE_ECHO = 2,
    }

    internal struct CodecRecord
    {
        public int Version;
        public byte[] Key;
        public byte[]? Iv;
        public PacketType Kind;
    }

    public static byte[] Serialize(CodecRecord record)
    {
        byte[] bytes = new byte[RecordSize];
        BitConverter.TryWriteBytes(bytes.AsSpan(0), record.Version);
        BitConverter.TryWriteBytes(bytes.AsSpan(4), (int)record.Kind);
        record.Key?.AsSpan(0, Math.Min(16, record.Key.Length)).CopyTo(bytes.AsSpan(8));
        record.Iv?.AsSpan(0, Math.Min(16, record.Iv.Length)).CopyTo(bytes.AsSpan(24));
        return bytes;
    }

    public static CodecRecord Deserialize(byte[] buffer, int offset) => new()
    {
        Version = BitConverter.ToInt32(buffer, offset),
        Kind = (PacketType)BitConverter.ToInt32(buffer, offset + 4),
        Key = buffer.AsSpan(offset + 8, 16).ToArray(),
        Iv = buffer.AsSpan(offset + 24, 16).ToArray(),
    };
}
