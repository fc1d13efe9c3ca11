/// <summary>
/// Wraps one native session handle, created in the constructor, and forwards Write, Read and the
/// two transform calls to SessionNative with that handle. Dispose frees the handle at most once and
/// then zeroes it.
/// </summary>
internal sealed class NativeSession : System.IDisposable
{
    private System.IntPtr handle;

    private volatile bool disposed;

    public NativeSession()
    {
        handle = SessionNative.Create();
        // A zero handle means creation failed; throwing here means no instance is ever built
        // around a zero handle.
        if (handle == System.IntPtr.Zero)
        {
            throw new NativeLibraryException(StringDecoder.GetString(-1424199393));
        }
    }

    public void Write(byte[] buffer, int offset, int count)
    {
        SessionNative.Write(handle, buffer, offset, count);
    }

    public void Read(byte[] buffer, int offset, int count)
    {
        SessionNative.Read(handle, buffer, offset, count);
    }

    /// <summary>
    /// Passing output and extra by ref lets SessionNative replace either array; the bool it returns
    /// is passed back unchanged.
    /// </summary>
    public bool TryTransform(byte[] input, int inputOffset, int inputCount, ref byte[] output, int outputOffset, out int outputCount, ref byte[] extra, int extraOffset, int extraCount)
    {
        return SessionNative.Transform(handle, input, inputOffset, inputCount, ref output, outputOffset, out outputCount, ref extra, extraOffset, extraCount);
    }

    /// <summary>
    /// Unlike TryTransform, extra is passed by value here, so only the output array can be
    /// replaced.
    /// </summary>
    public bool TryTransformFinal(byte[] input, int inputOffset, int inputCount, ref byte[] output, int outputOffset, out int outputCount, byte[] extra, int extraOffset, int extraCount)
    {
        return SessionNative.TransformFinal(handle, input, inputOffset, inputCount, ref output, outputOffset, out outputCount, extra, extraOffset, extraCount);
    }

    private void Dispose(bool disposing)
    {
        // The flag makes a second Dispose call a no-op, so the handle is never freed twice.
        if (!disposed)
        {
            disposed = true;
            if (handle != System.IntPtr.Zero)
            {
                SessionNative.Free(handle);
            }
            handle = System.IntPtr.Zero;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        global::System.GC.SuppressFinalize(this);
    }
}
