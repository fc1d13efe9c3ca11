/*
 * Reads a boot disk identifier through a native call into a 64-byte unmanaged buffer and copies
 * the filled bytes into a managed array. A zero status returns that array, and every other status
 * logs an error and returns null.
 */
using System;
using System.Runtime.InteropServices;
using Serilog;

internal static class BootDiskIdentity
{
    /// <summary>
    /// Names for the identifier kind that the native call reports through type; here they are used
    /// only in the log line, so the values 0, 1 and 2 must match the native side.
    /// </summary>
    private enum IdentifierKind
    {
        SERIAL_SHORT = 0,
        SERIAL,
        PARTITION_UUID
    }

    [DllImport("Runtime0.dll", EntryPoint = "GetBootDiskIdentifier")]
    private static extern int getBootDiskId(IntPtr devName, ref uint size, ref uint type);

    public static byte[] ReadBootDiskIdentifier()
    {
        // The native call writes into this buffer and reports through size how many bytes it
        // filled.
        IntPtr nm = Marshal.AllocHGlobal(64);
        uint size = 0;
        uint type = 0;
        // Status 0 means success; codes 1 to 4 and any other value each log their own message and
        // return null, so callers must handle a null result.
        switch (getBootDiskId(nm, ref size, ref type))
        {
            case 0:
                Log.Logger.Information("getRootDeviceName: found disk type: " + ((IdentifierKind)type).ToString());
                break;
            case 1:
                Log.Logger.Error("getRootDeviceName: unable to open /dev/disk/by-label/* directory!");
                return null;
            case 2:
                Log.Logger.Error("getRootDeviceName: /dev/disk/by-label/* directory is empty!");
                return null;
            case 3:
                Log.Logger.Error("getRootDeviceName: able to get device type when no type provided!!");
                return null;
            case 4:
                Log.Logger.Error("getRootDeviceName: able to get device type when wrong type provided!!");
                return null;
            default:
                Log.Logger.Error("getRootDeviceName: unable to get root device name!");
                return null;
        }

        // The copy length comes from the size that the native call reported, not from the buffer's
        // capacity.
        byte[] data = new byte[size];
        Marshal.Copy(nm, data, 0, (int)size);
        Marshal.FreeHGlobal(nm);
        return data;
    }
}
