/*
 * Converts a struct value to bytes by passing it to ObjectSerializer.Serialize with that call's
 * flag set to false.
 */
using Serilog;
using Runtime;

internal sealed class StructSerializer
{
    public static byte[] StructToBytes<T>(T value) where T : struct
    {
        T tt = value;

        byte[] bytes = ObjectSerializer.Serialize(tt, false);

        return bytes;
    }
}
