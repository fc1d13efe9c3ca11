using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Outcome of one latency probe: loss percent in Port, mean round trip (ms) in Sessions, mean
/// absolute deviation in Errors and standard deviation in Uptime; -1 where nothing was measured.
/// </summary>
internal sealed class ServerStats
{
    public string Host;
    public int Port;
    public int Sessions;
    public int Uptime;
    public int Errors;
}

/// <summary>
/// Probes every entry (host address) with a LatencyProbe on Port at once and reports all results
/// together when every probe has finished.
/// </summary>
internal sealed class ProbeOptions : IDisposable
{
    public delegate void CompletedHandler(ProbeOptions sender, List<ServerStats> results);

    private readonly List<string> _entries;
    private CompletedHandler? _completed;
    private volatile bool _disposed;

    public ProbeOptions(List<string> entries, int port)
    {
        _entries = entries;
        Port = port;
    }

    public int Port { get; }

    public void AddCompletedHandler(CompletedHandler handler)
    {
        _completed += handler;
    }

    public void RemoveCompletedHandler(CompletedHandler handler)
    {
        _completed -= handler;
    }

    /// <summary>
    /// Starts the probes on a background thread.
    /// </summary>
    public void Start()
    {
        new Thread(Run) { IsBackground = true }.Start();
    }

    private void Run()
    {
        List<LatencyProbe> probes = _entries.ConvertAll(entry => new LatencyProbe(entry, this));
        probes.ForEach(probe => probe.Start());
        List<LatencyProbe> running = new List<LatencyProbe>(probes);
        for (int count = 0; running.Count > 0 && !_disposed; count++)
        {
            running.RemoveAll(probe => probe.IsFinished(count));
            Thread.Sleep(5);
        }
        List<ServerStats> results = probes.ConvertAll(probe => probe.ComputeReport() ?? probe.GetReport());
        probes.ForEach(probe => probe.Dispose());
        if (!_disposed)
        {
            _completed?.Invoke(this, results);
        }
    }

    public void Dispose()
    {
        _disposed = true;
    }
}

/// <summary>
/// Peer-to-peer request kinds carried in JobRecord.Request.
/// </summary>
internal enum PeerRequestKind
{
    NPP_CONNECT_RESPONSE,
    NIA_PEER_CLIST_ENTRY,
    NIA_PEER_FAILOVER,
}

/// <summary>
/// Peer-to-peer message (RemoteControlMessageType.P2PMessage).
/// </summary>
[MessageContract]
internal struct JobRecord
{
    [Order(0)]
    public NetworkType Response;
    [Order(1)]
    public int Code;
    [Order(2)]
    public PeerRequestKind Request;
    [Order(3)]
    public int Retries;
    [Order(4)]
    public byte[] Input;
}

/// <summary>
/// Connects to a relay server for a peer connection: tries the hosts in turn ("host" or
/// "host:port"; the default port is 7842, or 7843 for the secondary route), announces itself with
/// the relay id and key, and reports the first connection that came up, or the failure.
/// </summary>
internal sealed class RelayConnector : IDisposable
{
    public delegate void CompletedHandler(bool succeeded, string details, TcpConnection connection);

    private const int ConnectTimeout = 10000;
    private readonly string[] _hosts;
    private readonly byte[] _key;
    private readonly byte[] _certificate;
    private readonly bool _secondary;
    private readonly string _id;
    private CompletedHandler? _completed;
    private volatile bool _disposed;

    public RelayConnector(string[] hosts, byte[] key, byte[] certificate, bool secondary, string id)
    {
        _hosts = hosts;
        _key = key;
        _certificate = certificate;
        _secondary = secondary;
        _id = id;
    }

    public void AddCompletedHandler(CompletedHandler handler)
    {
        _completed += handler;
    }

    public void RemoveCompletedHandler(CompletedHandler handler)
    {
        _completed -= handler;
    }

    public void StartWorker()
    {
        new Thread(Run) { IsBackground = true }.Start();
    }

    private void Run()
    {
        string details = string.Empty;
        foreach (string entry in _hosts)
        {
            string[] parts = entry.Split(':');
            int port = parts.Length > 1 ? int.Parse(parts[1]) : _secondary ? 7843 : 7842;
            TcpConnection connection = new TcpConnection(entry, _secondary ? TransportKind.Secondary : TransportKind.Primary, ConnectionFlags3.NoDelay);
            using ManualResetEventSlim connected = new ManualResetEventSlim();
            EventHandler onConnected = (_, _) => connected.Set();
            connection.AddConnectedHandler(onConnected);
            try
            {
                connection.Connect(parts[0], port);
                if (connected.Wait(ConnectTimeout) && !_disposed
                    && connection.TrySend(ObjectSerializer.Serialize(new NamedBlob { Name = _id, Data = _key }, false)))
                {
                    connection.RemoveConnectedHandler(onConnected);
                    _completed?.Invoke(true, entry, connection);
                    return;
                }
                details = entry;
            }
            catch (Exception ex)
            {
                details = ex.Message;
            }
            connection.RemoveConnectedHandler(onConnected);
            connection.Dispose();
        }
        if (!_disposed)
        {
            _completed?.Invoke(false, details, null);
        }
    }

    public void Dispose()
    {
        _disposed = true;
    }
}
