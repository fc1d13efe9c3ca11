using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Runtime;
using Runtime.Internal.IPC;
using Serilog;

namespace Runtime
{
    /// <summary>
    /// A connected client of the local IPC server.
    /// </summary>
    internal sealed class IPCClient
    {
        public System.Runtime.InteropServices.SafeHandle? safeHandle;
        public Stream stream = Stream.Null;
    }
}

/// <summary>
/// Server side of the local IPC endpoint: an accept loop over the platform's AcceptClient, one
/// reader per client, and messages sent to every connected client (IpcFrame framing).
/// </summary>
internal abstract class IpcServerBase2 : IAgentSession, IDisposable
{
    private readonly List<IPCClient> clients = new();
    private string pipeName = string.Empty;
    private volatile bool alive;
    private IPCMessageHandler? messageHandler;

    protected abstract IPCClient AcceptClient();

    protected abstract void StopListening();

    public void SetPipeName(string name) => pipeName = name;

    protected string GetPipeName() => pipeName;

    protected bool IsAlive() => alive;

    public void SetMessageHandler(IPCMessageHandler handler) => messageHandler = handler;

    public void Start()
    {
        alive = true;
        new Thread(AcceptLoop) { IsBackground = true, Name = "ipc server" }.Start();
    }

    private void AcceptLoop()
    {
        while (alive)
        {
            IPCClient? client;
            try
            {
                client = AcceptClient();
            }
            catch (Exception ex)
            {
                Log.Logger.Error(ex, "IPC server accept failed");
                return;
            }
            if (client == null)
            {
                continue;
            }
            lock (clients)
            {
                clients.Add(client);
            }
            new Thread(() => ReadLoop(client)) { IsBackground = true, Name = "ipc server client" }.Start();
        }
    }

    private void ReadLoop(IPCClient client)
    {
        try
        {
            while (IpcFrame.Read(client.stream, out IPCMessageType type, out byte[] payload))
            {
                messageHandler?.Invoke(type, payload);
            }
        }
        catch (Exception ex) when (ex is IOException or ObjectDisposedException)
        {
            Log.Logger.Debug(ex, "IPC client disconnected");
        }
        lock (clients)
        {
            clients.Remove(client);
        }
        client.stream.Dispose();
    }

    /// <summary>
    /// Writes the message to every connected client; returns false when none received it.
    /// </summary>
    public bool SendMessage(IPCMessageType messageType, object? message)
    {
        bool sent = false;
        lock (clients)
        {
            foreach (IPCClient client in clients)
            {
                try
                {
                    IpcFrame.Write(client.stream, messageType, message);
                    sent = true;
                }
                catch (Exception ex) when (ex is IOException or ObjectDisposedException)
                {
                    Log.Logger.Warning(ex, "IPC server send failed");
                }
            }
        }
        return sent;
    }

    public void Dispose()
    {
        alive = false;
        StopListening();
        lock (clients)
        {
            clients.ForEach(c => c.stream.Dispose());
            clients.Clear();
        }
        GC.SuppressFinalize(this);
    }
}
