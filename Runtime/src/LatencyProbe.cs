/*
 * Measures round-trip latency to one server over TCP by sending up to 30 fixed-size probe records
 * and timing the echoes. The caller calls Start, then polls IsFinished, which both sends the next
 * probe when due and reports completion, and afterwards calls ComputeReport and Dispose. Sent
 * times go into _samples in send order, and each echo fills the next sample in turn, so echoes are
 * assumed to come back in the order they were sent. ComputeReport turns those samples into loss
 * and timing statistics on the shared ServerStats.
 */
using Serilog;
using System;
using System.Collections.Generic;

internal sealed partial class LatencyProbe : IDisposable
{
    private const int ProbeRequestCount = 30;
    private const int RequestDelaySkip = 10;
    /// <summary>
    /// Every record on the wire is exactly this many bytes, which is how the receive loop splits
    /// the stream.
    /// </summary>
    private const int RecordSize = 40;

    private readonly byte[] _authCookie;
    private readonly string _ipAddress;
    private IRemoteSession? _connection;
    private readonly ProbeOptions _request;
    private int _bufferedCount;
    private readonly List<ProbeSample> _samples;
    private int _responseCount;
    private int _requestCount;
    private int _connectTime;
    private bool _isConnected;
    private readonly ServerStats _result;
    private byte[] _receiveBuffer;
    private bool _disposed;

    /// <summary>
    /// Each ServerStats field starts at -1 so a caller can tell it apart from a computed value
    /// until ComputeReport runs.
    /// </summary>
    public LatencyProbe(string ipAddress, ProbeOptions request)
    {
        _connectTime = EnvironmentHelper.GetTickCount();
        Guid guid = Guid.NewGuid();
        // A fresh 16-byte GUID is sent as the Key of every probe from this instance.
        _authCookie = guid.ToByteArray();
        _request = request;
        _ipAddress = ipAddress;
        _result = new ServerStats
        {
            Host = ipAddress,
            Errors = -1,
            Uptime = -1,
            Sessions = -1,
            Port = -1
        };
        _samples = new List<ProbeSample>();
        _receiveBuffer = new byte[1200];
    }

    public ServerStats GetReport()
    {
        return _result;
    }

    public void Start()
    {
        // The clock is reset here, so IsFinished's 12000-tick timeout counts from the connect
        // attempt rather than from construction.
        _connectTime = EnvironmentHelper.GetTickCount();
        TransportKind transportKind = FailoverConnection.currentMode == FailoverConnection.ConnectionMode.Secondary
            ? TransportKind.Secondary
            : TransportKind.Primary;
        string address = $"{ObfuscatedStrings.GetString(1865667451)}{_ipAddress}{ObfuscatedStrings.GetString(1865676912)}{_request.Port}";
        _connection = new QueuedPacketSender(new TcpConnection(address, transportKind, ConnectionFlags3.NoDelay));
        _connection.AddConnectedHandler(new EventHandler(OnConnected));
        _connection.Connect(_ipAddress, _request.Port);

        if (_connection != null)
        {
            _connection.AddStatusHandler(new StateChangedHandler2(OnDataReceived));
        }
    }

    private void OnDataReceived(object sender, DataReceivedEventArgs args)
    {
        // A chunk that would overflow the 1200-byte buffer is logged and dropped whole, and
        // nothing is appended.
        if (args.Length > _receiveBuffer.Length - _bufferedCount)
        {
            Log.Logger.Information($"Invalid receiveCount: {_ipAddress} {args.Length} {_bufferedCount} fullSizeL: {_receiveBuffer.Length}");
            return;
        }

        Buffer.BlockCopy(args.Data, args.Offset, _receiveBuffer, _bufferedCount, args.Length);
        _bufferedCount += args.Length;
        int pos = 0;

        // Only PROBE_ECHO records are timed; every other record is still consumed as 40 bytes. For
        // example, 100 buffered bytes yield two records, leaving 20.
        while (_bufferedCount >= RecordSize)
        {
            BinaryRecordCodec.CodecRecord record = BinaryRecordCodec.Deserialize(_receiveBuffer, pos);

            if (record.Kind == BinaryRecordCodec.PacketType.PROBE_ECHO)
            {
                _samples[_responseCount].ReceivedTime = EnvironmentHelper.GetTickCount();
                _responseCount++;
            }

            _bufferedCount -= RecordSize;
            pos += RecordSize;
        }

        // The partial record is copied through a temporary array to the front of the buffer so the
        // next chunk appends after it.
        if (_bufferedCount > 0)
        {
            byte[] remainder = new byte[_bufferedCount];
            Buffer.BlockCopy(_receiveBuffer, pos, remainder, 0, _bufferedCount);
            Buffer.BlockCopy(remainder, 0, _receiveBuffer, 0, _bufferedCount);
        }

        try
        {
            // Any exception from this call is swallowed so it cannot escape the receive handler.
            _connection.IsReady();
        }
        catch
        {
        }
    }

    private void MarkConnected()
    {
        _connection.IsReady();
        _isConnected = true;
    }

    public ServerStats? ComputeReport()
    {
        // Port holds the loss percentage, computed in integer math. For example, 27 echoes gives
        // (30-27)*100/30 = 10.
        _result.Port = (ProbeRequestCount - _responseCount) * 100 / ProbeRequestCount;
        // The first 10 responses are treated as warm-up and excluded. With 10 or fewer responses
        // there is no report.
        int samples = _responseCount - RequestDelaySkip;

        if (samples <= 0)
        {
            return null;
        }

        double deviation;
        int i;
        _result.Sessions = 0;
        for (i = RequestDelaySkip; i < _responseCount; i++)
        {
            _result.Sessions += _samples[i].Duration();
        }
        // Sessions becomes the integer mean round-trip time. Division truncates, so 17 samples
        // summing to 850 give 50.
        _result.Sessions /= samples;
        _result.Errors = 0;

        for (i = RequestDelaySkip; i < _responseCount; i++)
        {
            // Errors becomes the mean absolute deviation from that truncated mean.
            _result.Errors += Math.Abs(_result.Sessions - _samples[i].Duration());
        }
        _result.Errors /= samples;

        deviation = 0;
        for (i = RequestDelaySkip; i < _responseCount; i++)
        {
            deviation += Math.Pow(_samples[i].Duration(), 2);
        }
        // Uptime is the standard deviation, computed as the square root of the mean of squares
        // minus the squared integer mean, then truncated to int.
        deviation = Math.Sqrt((deviation / samples) - Math.Pow(_result.Sessions, 2));
        _result.Uptime = (int)deviation;
        return _result;
    }

    private void SendAuthCookie()
    {
        BinaryRecordCodec.CodecRecord packet = new BinaryRecordCodec.CodecRecord
        {
            Version = 100,
            Key = _authCookie,
            Iv = null,
            Kind = BinaryRecordCodec.PacketType.PROBE
        };
        byte[] bytes = BinaryRecordCodec.Serialize(packet);
        // The sample is added just before sending, so its index matches the probe's position in
        // send order.
        _samples.Add(new ProbeSample { SentTime = EnvironmentHelper.GetTickCount() });
        _connection.TrySend(bytes, 0, default(int?));
    }

    public bool IsFinished(int currentCount)
    {
        // After 12000 ticks the probe reports finished whether or not any echoes arrived.
        if (EnvironmentHelper.GetTickCount() - _connectTime > 12000)
        {
            return true; // timed out
        }
        if (!_isConnected)
        {
            return false; // don't send requests until connected
        }
        if (_requestCount < ProbeRequestCount)
        {
            // With no samples yet, a time from a day earlier makes the 25-tick gap check pass, so
            // the first probe goes out on the first poll after connecting.
            int lastTime = _samples.Count > 0 ? _samples[_samples.Count - 1].SentTime : EnvironmentHelper.GetTickCountOneDayAgo();
            if (EnvironmentHelper.GetTickCount() - lastTime > 25)
            {
                SendAuthCookie();
                _requestCount++;
            }
            return false; // keep waiting for responses
        }

        // Once all 30 probes are sent, the probe is finished only when every echo has arrived.
        // Otherwise only the timeout ends it.
        return _responseCount == ProbeRequestCount;
    }

    public void Dispose()
    {
        Dispose6(true);
        GC.SuppressFinalize(this);
    }

    protected void Dispose6(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing && _connection != null)
            {
                _connection.RemoveConnectedHandler(new EventHandler(OnConnected));
                _connection.RemoveStatusHandler(new StateChangedHandler2(OnDataReceived));
                _connection.Dispose();
                _connection = null;
            }
        }

        _disposed = true;
    }

    private sealed class ProbeSample
    {
        public int SentTime;
        public int ReceivedTime;

        public int Duration()
        {
            return ReceivedTime - SentTime;
        }
    }
}
