/*
 * Wraps a native TAG library session: the constructor opens it once, Encode reads one field by id
 * into a byte array, and Dispose closes it. The outcome of the open is kept in isTagApiAvailable,
 * so a missing DLL or a failed open makes Encode return null and Dispose skip the close.
 */
using System.Runtime.InteropServices;
using Serilog;

namespace GaltatiaRuntimeService.NativeInterface;

internal sealed class TagDeviceSession : IPayloadCodec, IDisposable
{
	private readonly bool isTagApiAvailable;

	private bool disposed;

	[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
	[DllImport("tagUserAPI_signed_db.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern int TAG_Open(out int ErrorCode);

	[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
	[DllImport("tagUserAPI_signed_db.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern int TAG_Close(out int ErrorCode);

	[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
	[DllImport("tagUserAPI_signed_db.dll", CallingConvention = CallingConvention.Cdecl)]
	private static extern unsafe int TAG_Get_Data(int FieldID, ref uint BufferSize, byte* Value, out int ErrorCode);

	public TagDeviceSession()
	{
		try
		{
			int result;
			int num = TAG_Open(out result);
			// The session counts as open only with a nonzero return and a zero error code; a
			// missing DLL leaves the flag at its default false.
			isTagApiAvailable = num != 0 && result == 0;
		}
		catch (DllNotFoundException innerException)
		{
			Log.Logger.Warning(innerException, "Failed to load TAG API DLL: {Dll}", "tagUserAPI_signed_db.dll");
		}
	}

	public unsafe byte[] Encode(CodecInput input)
	{
		if (!isTagApiAvailable)
		{
			return null;
		}

		// The size goes in as the buffer capacity and, passed by ref, comes back as the byte count
		// the native call reports, which trims the copy below.
		uint size = 256;
		byte[] buffer = new byte[size];
		fixed (byte* value = buffer)
		{
			if (TAG_Get_Data((int)input, ref size, value, out int errorCode) == 0 || errorCode != 0)
			{
				return null;
			}
		}

		return buffer.AsSpan(0, (int)size).ToArray();
	}

	public void Dispose()
	{
		if (!disposed)
		{
			if (isTagApiAvailable)
			{
				try
				{
					// Errors from closing are swallowed so Dispose does not throw; the disposed
					// flag makes repeated calls do nothing.
					TAG_Close(out var _);
				}
				catch
				{
				}
			}
			disposed = true;
		}
	}
}
