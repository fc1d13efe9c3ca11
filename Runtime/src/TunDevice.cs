using System.Runtime.InteropServices;

/// <summary>
/// Every native call here goes through libc or the TUN library, so the type can only be used on
/// Linux.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("linux")]
internal sealed class TunDevice : IDisposable
{
    /// <summary>
    /// Only the Primary and Secondary devices get this address and netmask in Open; other names are
    /// brought up with no IPv4 setup.
    /// </summary>
    public static readonly InterfaceAddresses Addresses = new()
    {
        Address = "10.25.97.1",
        Netmask = "255.255.0.0"
    };

    string deviceName;
    public string GetDeviceName() { return deviceName; }

    public TunDevice(string name)
    {
        SetDeviceName(name);
    }

    private void SetDeviceName(string name)
    {
        deviceName = name;
    }

    public bool IsOpen() { return isOpen; }
    private bool isOpen = false;

    private event EventHandler<TunDataEventArgs>? dataReceived;
    /// <summary>
    /// Lock-free add: retries the compare-exchange until no other thread has swapped the delegate
    /// between the read and the write, so concurrent subscribers are never lost.
    /// </summary>
    public void AddDataReceived(EventHandler<TunDataEventArgs> handler)
    {
        EventHandler<TunDataEventArgs>? original;
        EventHandler<TunDataEventArgs>? current;
        do
        {
            original = dataReceived;
            var combined = (EventHandler<TunDataEventArgs>)Delegate.Combine(original, handler);
            current = Interlocked.CompareExchange(ref dataReceived, combined, original);
        } while (current != original);
    }

    /// <summary>
    /// Same retry loop as AddDataReceived; removing a handler that was never added leaves the list
    /// unchanged.
    /// </summary>
    public void RemoveDataReceived(EventHandler<TunDataEventArgs> handler)
    {
        EventHandler<TunDataEventArgs>? original;
        EventHandler<TunDataEventArgs>? current;
        do
        {
            original = dataReceived;
            var removed = (EventHandler<TunDataEventArgs>?)Delegate.Remove(original, handler);
            current = Interlocked.CompareExchange(ref dataReceived, removed, original);
        } while (current != original);
    }

    public string GetDisplayName() => DeviceNames.GetDisplayName(GetDeviceName());
    public bool Open(out int error)
    {
        error = 0;

        // Calling Open a second time returns true with error 0 and does not allocate a second
        // descriptor.
        if (isOpen)
        {
            return isOpen;
        } // alredy created

        // Each read gets the whole buffer, so a packet longer than 100000 bytes is cut to that
        // size.
        readBuffer = new byte[100000];

        fd = tun_alloc(
            GetDeviceName(),
            0x1002,
            ref error);
        // On any failure error holds the native code and isOpen stays false; a descriptor
        // allocated before a later setIpv4 or up failure stays open.
        if (fd < 0)
        {
            return false;
        }

        if (GetDeviceName() == DeviceNames.Primary || GetDeviceName() == DeviceNames.Secondary)
        {
            if (!setIpv4(GetDeviceName(), Addresses.Address, Addresses.Netmask, ref error))
            {
                return false;
            }
        }

        if (!up(GetDeviceName(), ref error))
        {
            return false;
        }

        Log.Info($"Device {GetDeviceName()} created");

        isOpen = true;

        return true;
    }

    public void StartReading()
    {
        if (isReading)
        {
            return;
        }

        // The eventfd lets StopReading wake a select that is blocked with no timeout.
        eventFd = EventFd(0, 0);
        isReading = true;
        readCancellation = new CancellationTokenSource();
        readTask = Task.Run(RunReadLoop, readCancellation.Token);
    }

    public void StopReading()
    {
        if (!isReading)
        {
            return;
        }

        readCancellation.Cancel();
        // eventfd takes an 8-byte counter write; any non-zero value makes it readable and ends the
        // select.
        Int64 wakeUp = 1;
        WriteNative(eventFd, ref wakeUp, 8);

        if (readTask != null)
        {
            // Waits at most 5000 ms; if the loop is still blocked the task keeps running, and the
            // state is reset anyway.
            if (!readTask.Wait(5000))
            {
                Log.Error($"Device {GetDeviceName()}: could not stop network task for 5 segs");
            }
        }
        readCancellation.Dispose();
        CloseNative(eventFd);
        isReading = false;
    }

    public void Write(byte[] buffer, int offset, int count)
    {
        if (!isOpen)
        {
            return;
        } // never initilized

        // WriteNative takes the array from index 0, so a non-zero offset is copied into a fresh
        // array first.
        if (offset != 0)
        {
            var copy = new byte[count];
            Array.Copy(buffer, offset, copy, 0, count);
            buffer = copy;
        }

        WriteNative(fd, buffer, count);
    }

    public void Close()
    {
        // Reading stops before the descriptor is closed so the loop never reads from a closed
        // descriptor.
        StopReading();

        if (isOpen)
        {
            isOpen = false;
            if (fd >= 0)
                CloseNative(fd);
            Log.Info($"Device {GetDeviceName()} deallocate TUN interface");
        }
    }

    public void Dispose()
    {
        Close();
    }


    public bool IsDeviceKind()
    {
        var isSecondary = GetDeviceName() == DeviceNames.Secondary;
        var isPrimary = GetDeviceName() == DeviceNames.Primary;

        return
            isSecondary
            ||
            isPrimary;
    }

    [System.Runtime.InteropServices.DllImport("Runtime0.dll", EntryPoint = "tun_alloc")]
    public static extern int tun_alloc(string deviceName, short flags, ref int error);

    [System.Runtime.InteropServices.DllImport("Runtime0.dll", EntryPoint = "up")]
    public static extern bool up(string deviceName, ref int error);

    [System.Runtime.InteropServices.DllImport("Runtime0.dll", EntryPoint = "setIpv4")]
    public static extern bool setIpv4(string deviceName, string address, string netmask, ref int error);

    [System.Runtime.InteropServices.DllImport("libc", EntryPoint = "close")]
    private static extern int CloseNative(int fileDescriptor);

    [System.Runtime.InteropServices.DllImport("libc", EntryPoint = "read")]
    private static extern int ReadNative(int fileDescriptor, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int count);

    [System.Runtime.InteropServices.DllImport("libc", EntryPoint = "write")]
    private static extern int WriteNative(int fileDescriptor, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int count);

    [System.Runtime.InteropServices.DllImport("libc", EntryPoint = "write")]
    private static extern int WriteNative(int fileDescriptor, ref Int64 buffer, int count);


    [System.Runtime.InteropServices.DllImport("libc", EntryPoint = "select", SetLastError = true)]
    private static extern int Select
    (
        int maxFd,
        ref FdSet readFds,
        nint writeFds,
        nint exceptFds,
        nint timeout
    );

    [System.Runtime.InteropServices.DllImport("libc", EntryPoint = "eventfd")]
    private static extern int EventFd
    (
        uint count,
        int flags
    );

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
    internal struct FdSet
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1024)]
        public byte[] Bits;
    }

    private int fd = -1;
    private byte[] readBuffer = null!;

    private bool isReading = false;

    private int eventFd = -1;
    private Task? readTask;
    private CancellationTokenSource readCancellation = null!;

    private void ReadLoop(CancellationToken cancellationToken)
    {
        var bytesRead = 0;
        FdSet readFds = default;
        try
        {
            const int fdSetSize = 1024;
            readFds.Bits = new byte[fdSetSize];

            // select takes the highest watched descriptor plus one.
            int maxFd = Math.Max(fd, eventFd) + 1;
            while (!cancellationToken.IsCancellationRequested)
            {
                // select rewrites the set to show only the ready descriptors, so it is cleared and
                // filled again on every pass.
                Array.Clear(readFds.Bits, 0, readFds.Bits.Length);
                SetFd(fd, ref readFds);
                SetFd(eventFd, ref readFds);

                var result = Select(maxFd, ref readFds, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                if (result == -1)
                {
                    var errno = Marshal.GetLastWin32Error();
                    // A signal interrupting select is not an error, so the wait simply restarts.
                    if (errno == 4) // EINTR
                    {
                        continue;
                    }
                }
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                // Runs after any wake-up, including an eventfd wake-up that was not a cancel; in
                // that case the read can block until a packet arrives.
                bytesRead = ReadNative(fd, readBuffer, readBuffer.Length);
                if (bytesRead > 0)
                {
                    // Handlers get the shared buffer, which the next read overwrites, so they must
                    // copy the first Length bytes before returning.
                    OnDataReceived(new TunDataEventArgs
                    {
                        Data = readBuffer,
                        Length = (uint)bytesRead
                    });
                }
            }
        }
        catch (OperationCanceledException)
        {
            Log.Info($"Task.IsCancellationRequested=true");
        } //Don't worry about it, it's been cancelled.
        catch (Exception ex)
        {
            Log.Error(ex);
        }
        finally
        {
            isReading = false;
        }
    }

    // Sets the file descriptor given by fd in the set fdset.
    private void SetFd(int fileDescriptor, ref FdSet fdSet)
    {
        // Matches the fixed 1024-byte set: descriptor 13 sets bit 5 of byte 1. A descriptor of
        // 8192 or more would be past the end of the array.
        int byteIndex = fileDescriptor / 8;
        int bitIndex = fileDescriptor % 8;

        fdSet.Bits[byteIndex] |= (byte)(1 << bitIndex);
    }

    private void OnDataReceived(TunDataEventArgs args)
    {
        // Reads the delegate into a local once, so a handler removed at the same moment cannot
        // make the call hit null.
        var handler = dataReceived;
        if (handler is null) { return; }

        var sender = this;
        handler(sender, args);
    }


    private void RunReadLoop()
    {
        ReadLoop(readCancellation.Token);
    }

    private static class Log
    {
        public static void Info(string message) => Serilog.Log.Logger.Information(message);
        public static void Error(string message) => Serilog.Log.Logger.Error(message);
        public static void Error(Exception ex) => Serilog.Log.Logger.Error(ex, ex.Message);
    }
}
