using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Serilog;

namespace Runtime.Internal.IPC;

internal delegate void IPCMessageHandler(IPCMessageType type, byte[] payload);

/// <summary>
/// Server end of the service's local pipe (a Unix domain socket on Linux). One client at a time
/// (the desktop UI/helper, or a second instance started from the command line). A frame is the
/// message type (int32), the payload length (int32) and the payload written by ObjectSerializer.
/// </summary>
internal sealed class IPCChannel : IDisposable
{
    private readonly object _writeLock = new object();
    private readonly CancellationTokenSource _stop = new CancellationTokenSource();
    private string _pipeName;
    private IPCMessageHandler _handler;
    private NamedPipeServerStream _client;

    public void SetPipeName(string pipeName) => _pipeName = pipeName;

    public void SetMessageHandler(IPCMessageHandler handler) => _handler = handler;

    public bool IsClientConnected => _client?.IsConnected ?? false;

    public void Start()
    {
        _ = Task.Run(() => AcceptLoop(_stop.Token));
    }

    /// <summary>Writes the message now; it is dropped when no client is connected.</summary>
    public void SendMessage(IPCMessageType type, object payload)
    {
        var client = _client;
        if (client == null || !client.IsConnected)
            return;
        byte[] body = payload == null ? Array.Empty<byte>() : ObjectSerializer.Serialize(payload, false);
        try
        {
            lock (_writeLock)
            {
                var writer = new BinaryWriter(client);
                writer.Write((int)type);
                writer.Write(body.Length);
                writer.Write(body);
                writer.Flush();
            }
        }
        catch (IOException e)
        {
            Log.Warning("Pipe message {Type} not delivered: {Message}", type, e.Message);
        }
    }

    /// <summary>Writes the message without waiting for it.</summary>
    public void PostMessage(IPCMessageType type, object payload)
    {
        _ = Task.Run(() => SendMessage(type, payload));
    }

    private async Task AcceptLoop(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            try
            {
                using var pipe = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                await pipe.WaitForConnectionAsync(token);
                _client = pipe;
                await ReadLoop(pipe, token);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception e)
            {
                Log.Warning("Local pipe {Pipe}: {Message}", _pipeName, e.Message);
                await Task.Delay(1000, token).ContinueWith(_ => { });
            }
            finally
            {
                _client = null;
            }
        }
    }

    private async Task ReadLoop(Stream pipe, CancellationToken token)
    {
        byte[] header = new byte[8];
        while (await ReadExactly(pipe, header, token))
        {
            var type = (IPCMessageType)BitConverter.ToInt32(header, 0);
            byte[] body = new byte[BitConverter.ToInt32(header, 4)];
            if (!await ReadExactly(pipe, body, token))
                return;
            try
            {
                _handler?.Invoke(type, body);
            }
            catch (Exception e)
            {
                Log.Error(e, "Error while handling pipe message {Type}", type);
            }
        }
    }

    private static async Task<bool> ReadExactly(Stream stream, byte[] buffer, CancellationToken token)
    {
        try
        {
            await stream.ReadExactlyAsync(buffer, token);
            return true;
        }
        catch (EndOfStreamException)
        {
            return false;
        }
    }

    public void Dispose()
    {
        _stop.Cancel();
        _client?.Dispose();
    }
}

internal static class IPCChannelFactory
{
    public static IPCChannel Create() => new IPCChannel();
}
