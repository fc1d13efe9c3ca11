/*
 * Converts between structs and their marshaled byte layout by copying through a temporary
 * unmanaged buffer of Marshal.SizeOf(T) bytes, which is freed once the copy finishes.
 */
using System.Runtime.InteropServices;

internal sealed class StructMarshaller
{
    public static T ReadStruct<T>(byte[] bb) where T : struct
    {
        var size = Marshal.SizeOf(typeof(T));
        var buffer = Marshal.AllocHGlobal(size);
        // Copies exactly SizeOf(T) bytes from index 0, so the array must hold at least that many.
        Marshal.Copy(bb, 0, buffer, size);
        var obj = (T)Marshal.PtrToStructure(buffer, typeof(T));
        Marshal.FreeHGlobal(buffer);
        return obj;
    }

    public static T ReadStruct<T>(byte[] bb, int sidx) where T : struct
    {
        var size = Marshal.SizeOf(typeof(T));
        var buffer = Marshal.AllocHGlobal(size);
        // Reads from sidx onward, so bytes sidx through sidx + size - 1 must exist in the array.
        Marshal.Copy(bb, sidx, buffer, size);
        var obj = (T)Marshal.PtrToStructure(buffer, typeof(T));
        Marshal.FreeHGlobal(buffer);
        return obj;
    }
    public static byte[] ToBytes<T>(T structObj) where T : struct
    {
        var size = Marshal.SizeOf(typeof(T));
        var bytes = new byte[size];
        var structPtr = Marshal.AllocHGlobal(size);
        // false because the freshly allocated buffer holds no earlier structure that would need
        // releasing.
        Marshal.StructureToPtr(structObj, structPtr, false);
        Marshal.Copy(structPtr, bytes, 0, size);
        Marshal.FreeHGlobal(structPtr);
        return bytes;
    }
}
