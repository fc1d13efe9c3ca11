/*
 * Connects to a named pipe on Windows and, once connected, hands the stream to the shared
 * connection base class to run. Start makes a single connection attempt that does not wait, and it
 * does so under the base class lock. If the attempt fails, Start raises the disconnected event and
 * returns, leaving any retry to the caller.
 */
using System;
using System.IO.Pipes;
using System.Runtime.Versioning;
using System.Threading;
using Serilog;

[SupportedOSPlatform("windows")]
internal sealed class PipeConnectionClient : ConnectionClientBase
{
    protected NamedPipeClientStream pipeClient;

    private bool disposed;

    private bool logConnectFailure = true;

    public PipeConnectionClient()
    {
    }

    public override void Start()
    {
        object obj = syncLock;
        bool lockTaken = false;
        try
        {
            Monitor.Enter(obj, ref lockTaken);
            pipeClient = new NamedPipeClientStream(ObfuscatedStrings.GetString(1865677935), GetPipeName(), PipeDirection.InOut, PipeOptions.Asynchronous);
            bool connected = true;
            try
            {
                // A zero timeout tries once without waiting, so a server that is absent or busy
                // shows up at once as a TimeoutException.
                pipeClient.Connect(0);
            }
            catch (TimeoutException)
            {
                connected = false;
            }

            if (!connected || pipeClient.SafePipeHandle.IsInvalid)
            {
                // Only the first of several failures in a row is logged; a successful connection
                // re-enables the message.
                if (logConnectFailure)
                {
                    Log.Logger.Error(ObfuscatedStrings.GetString(1865633852));
                    logConnectFailure = false;
                }

                RaiseDisconnected();
                return;
            }

            logConnectFailure = true;
            pipeStream = pipeClient;
            base.Start();
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(obj);
            }
        }
    }

    protected override void Dispose4(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
            // The base class is disposed before the pipe is closed, and the disposed flag makes
            // any later call do nothing.
            base.Dispose4(disposing);
            if (disposing && pipeClient != null)
            {
                pipeClient.Close();
                pipeClient = null;
            }
        }
    }
}
