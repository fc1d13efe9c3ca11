/// <summary>
/// Main sets up logging from AppConfig, logs the executing assembly's version, and then checks the
/// environment on Linux. If that check passes, it creates the host, calls its two methods in order
/// and disposes it; any exception is logged as fatal. SequentialWriter writes packet frames to one
/// stream in the order Enqueue is called, by chaining each write onto the previous task under a
/// lock.
/// </summary>
internal sealed class Bootstrap {
    private static dje_zHENJ8ZTS8ZSPCK6J4WJYZ_ejd host;
    /// <summary>
    /// This is a static initializer, so it runs before Main and outside Main's try block. On Linux
    /// the log goes under AppDataPaths.CachePath; on other systems it goes under the path returned
    /// by AppConfig.bzw().cae().
    /// </summary>
    private static readonly string logFilePath = System.IO.Path.Combine(System.OperatingSystem.IsLinux() ? AppDataPaths.CachePath : AppConfig.bzw().cae(), StringDecoder.GetString(-1424204999));
    /// <summary>
    /// Logs an error and returns false when the decoded variable is unset or blank. Otherwise it
    /// logs the variable's value and returns true. Main calls it only on Linux.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("linux")]
    private static bool HasRequiredEnvironment() {
        if (string.IsNullOrWhiteSpace(System.Environment.GetEnvironmentVariable(StringDecoder.GetString(-1424204839)))) {
            Serilog.Log.Logger.Error(StringDecoder.GetString(-1424204821));
            return false;
        }
        Serilog.Log.Logger.Information(StringDecoder.GetString(-1424204902) +
                                       System.Environment.GetEnvironmentVariable(StringDecoder.GetString(-1424204839)));
        return true;
    }
    private static void Main(string[] args) {
        try {
            string level = AppConfig.bzw().cai(StringDecoder.GetString(-1424197423),
                StringDecoder.GetString(-1424197406));
            // The level switch is set before the logger is replaced, ahead of every log call in
            // Main.
            LoggerSetup.GetLevelSwitch().MinimumLevel = LoggerSetup.ParseLevel(level);
            Serilog.Log.Logger = LoggerSetup.CreateLogger(logFilePath).CreateLogger();
            System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            Serilog.Log.Logger.Information(StringDecoder.GetString(-1424204883));
            Serilog.ILogger logger =
                Serilog.Log.Logger;
            System.Runtime.CompilerServices.DefaultInterpolatedStringHandler message =
                new System.Runtime.CompilerServices.DefaultInterpolatedStringHandler(26, 4);
            message.AppendLiteral(StringDecoder.GetString(-1424205220));
            message.AppendFormatted(version.Major);
            message.AppendLiteral(StringDecoder.GetString(-1424196793));
            message.AppendFormatted(version.Minor);
            message.AppendLiteral(StringDecoder.GetString(-1424196793));
            message.AppendFormatted(version.Build);
            message.AppendLiteral(StringDecoder.GetString(-1424196793));
            message.AppendFormatted(version.Revision);
            message.AppendLiteral(StringDecoder.GetString(-1424205194));
            logger.Information(message.ToStringAndClear());
            Serilog.Log.Logger.Information(StringDecoder.GetString(-1424204883));
            // Short-circuit && skips the environment check on other systems.
            if (System.OperatingSystem.IsLinux() && !HasRequiredEnvironment()) {
                return;
            }

            host = HostFactory.CreateHost();
            // Dispose runs only when both calls return normally.
            host.__n161c000758bd591117330c35();
            host.__nadb70163b6ce91fdac65d8fb();
            host.Dispose();
        } catch (System.Exception ex) {
            Serilog.Log.Logger.Fatal(ex, StringDecoder.GetString(-1424205305));
        }
    }
}
/// <summary>
/// Each Enqueue appends a continuation to pending, so a frame's write starts only after the
/// previous write ends, while callers return at once.
/// </summary>
internal sealed class SequentialWriter : System.IDisposable {
    private readonly System.IO.Stream stream;
    private bool disposed;
    private readonly object sync = new object();
    /// <summary>
    /// Tail of the write chain. It starts completed, so the first write can run immediately.
    /// </summary>
    private System.Threading.Tasks.Task pending = System.Threading.Tasks.Task.CompletedTask;
    public SequentialWriter(System.IO.Stream stream) {
        this.stream = stream ?? throw new System.ArgumentNullException(StringDecoder.GetString(-1424196421));
    }
    public System.Threading.Tasks.Task GetPendingTask() {
        return pending;
    }
    public void Enqueue(PacketKind kind, byte[] payload) {
        WriteContext context = new WriteContext();
        context.owner = this;
        context.kind = kind;
        context.payload = payload;
        lock (sync) {
            if (disposed) {
                throw new System.ObjectDisposedException(StringDecoder.GetString(-1424198848));
            }
            // Replacing the tail under the lock keeps the chain linear across threads. The
            // continuation runs whether the previous write succeeded or failed.
            pending = pending.ContinueWith(context.Run);
        }
    }
    public void Dispose() {
        System.Threading.Tasks.Task task;
        lock (sync) {
            if (disposed) {
                return;
            }
            // The flag and the tail are captured together, so no write can be chained after the
            // task awaited below.
            disposed = true;
            task = pending;
            pending = null;
        }
        // Waits up to 10 seconds outside the lock, then closes the stream.
        WaitForPending(task);
        stream.Dispose();
    }
    /// <summary>
    /// Frame layout is a 4-byte kind, a 4-byte payload length, then the payload, all in
    /// BitConverter's machine byte order. For example, kind 3 with a 5-byte payload gives a 13-byte
    /// frame.
    /// </summary>
    private void WriteFrame(PacketKind kind, byte[] payload) {
        try {
            byte[] kindBytes = System.BitConverter.GetBytes((int)kind);
            WriteBytes(kindBytes);
            byte[] lengthBytes = System.BitConverter.GetBytes(payload.Length);
            WriteBytes(lengthBytes);
            WriteBytes(payload);
            stream.Flush();
        } catch (System.Exception ex) {
            // Errors are appended to a decoded file path instead of propagating, so later frames
            // in the chain still run.
            System.IO.File.AppendAllText(StringDecoder.GetString(-1424198823),
                StringDecoder.GetString(-1424198792) + ex?.ToString());
        }
    }
    private void WriteBytes(byte[] bytes) {
        stream.Write(bytes, 0, bytes.Length);
    }
    private void WaitForPending(System.Threading.Tasks.Task task) {
        try {
            if (!task.Wait(System.TimeSpan.FromSeconds(10.0))) {
                System.IO.File.AppendAllText(StringDecoder.GetString(-1424198823), StringDecoder.GetString(-1424198857));
            }
        } catch (System.Exception ex) {
            System.IO.File.AppendAllText(StringDecoder.GetString(-1424198823), StringDecoder.GetString(-1424198672) + ex?.ToString());
        }
    }
    private sealed class WriteContext {
        public SequentialWriter owner;
        public PacketKind kind;
        public byte[] payload;
        internal void Run(System.Threading.Tasks.Task previous) {
            owner.WriteFrame(kind, payload);
        }
    }
}
