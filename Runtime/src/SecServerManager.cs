using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Runtime.CoreOperations;
using Serilog;

internal enum SECServerOperation
{
    None,
    Start,
    Stop,
}

internal enum SECServerError
{
    None,
    ServerAlreadyRunning,
    PortInUse,
    CreateConnectionFailed,
}

internal enum SECServerStatus
{
    Stopped,
    StartPending,
    Running,
    StopPending,
}

/// <summary>
/// One start or stop request of the serial-port sharing server: its settings, the tag naming the
/// server, and the outcome reported to the StateChanged handlers.
/// </summary>
internal sealed class SecServerStateEventArgs : EventArgs
{
    private event EventHandler<SecServerStateEventArgs> StateChanged;
    private ConnectionOptions2 _context;
    private object _tag;
    private SECServerOperation _operation;
    private SECServerError _error;
    private SECServerStatus _status;

    public void AddStateChanged(EventHandler<SecServerStateEventArgs> handler) => StateChanged += handler;
    public void SetContext(ConnectionOptions2 context) => _context = context;
    public ConnectionOptions2 GetContext() => _context;
    public void SetTag(object tag) => _tag = tag;
    public object GetTag() => _tag;
    public SECServerOperation GetOperation() => _operation;
    public SECServerError GetError() => _error;
    public SECServerStatus GetStatus() => _status;

    /// <summary>
    /// Records the outcome; with raise set, the StateChanged handlers are told.
    /// </summary>
    public void Set(SECServerOperation operation, SECServerError error, SECServerStatus status, bool raise)
    {
        _operation = operation;
        _error = error;
        _status = status;
        if (raise)
        {
            StateChanged?.Invoke(this, this);
        }
    }
}

/// <summary>
/// Runs the serial-port sharing servers, one per host, through the platform's IDeviceDiscovery.
/// Start and Stop return false on a failure found at once (no event is raised then); otherwise the
/// work runs in the background and its progress is raised on the arguments.
/// </summary>
internal sealed class SecServerManager
{
    private static readonly SecServerManager Instance = new();
    private readonly Dictionary<string, ConnectionOptions2> _running = new();

    public static SecServerManager GetInstance() => Instance;

    public bool Start(SecServerStateEventArgs args)
    {
        ConnectionOptions2 options = args.GetContext();
        IDeviceDiscovery discovery = GetDiscovery();
        lock (_running)
        {
            if (_running.ContainsKey(options.Host))
            {
                args.Set(SECServerOperation.Start, SECServerError.ServerAlreadyRunning, SECServerStatus.Running, false);
                return false;
            }

            foreach (ConnectionOptions2 other in _running.Values)
            {
                if (other.Port == options.Port)
                {
                    args.Set(SECServerOperation.Start, SECServerError.PortInUse, SECServerStatus.Stopped, false);
                    return false;
                }
            }
        }

        if (discovery == null)
        {
            args.Set(SECServerOperation.Start, SECServerError.CreateConnectionFailed, SECServerStatus.Stopped, false);
            return false;
        }

        args.SetTag(options.Host);
        args.Set(SECServerOperation.Start, SECServerError.None, SECServerStatus.StartPending, true);
        Task.Run(() =>
        {
            try
            {
                discovery.RegisterPort(options);
                lock (_running)
                {
                    _running[options.Host] = options;
                }
                args.Set(SECServerOperation.Start, SECServerError.None, SECServerStatus.Running, true);
            }
            catch (Exception ex)
            {
                Log.Logger.Error(ex, "SEC server start failed for {Host}", options.Host);
                args.Set(SECServerOperation.Start, SECServerError.CreateConnectionFailed, SECServerStatus.Stopped, true);
            }
        });
        return true;
    }

    public bool Stop(SecServerStateEventArgs args)
    {
        string host = args.GetTag() as string;
        IDeviceDiscovery discovery = GetDiscovery();
        lock (_running)
        {
            if (host == null || discovery == null || !_running.Remove(host))
            {
                args.Set(SECServerOperation.Stop, SECServerError.None, SECServerStatus.Stopped, false);
                return false;
            }
        }

        args.Set(SECServerOperation.Stop, SECServerError.None, SECServerStatus.StopPending, true);
        Task.Run(() =>
        {
            try
            {
                discovery.UnregisterPort(host);
            }
            catch (Exception ex)
            {
                Log.Logger.Error(ex, "SEC server stop failed for {Host}", host);
            }
            args.Set(SECServerOperation.Stop, SECServerError.None, SECServerStatus.Stopped, true);
        });
        return true;
    }

    /// <summary>
    /// Windows uses SecConnectionManager with the core's SEC launcher; other systems use an
    /// IDeviceDiscovery registered in the service provider, if any.
    /// </summary>
    private static IDeviceDiscovery GetDiscovery()
    {
        IServiceProvider provider = Program.ServiceProvider;
        if (provider == null)
        {
            return null;
        }

        if (OperatingSystem.IsWindows())
        {
            ICoreSECLauncher launcher = provider.GetService<ICoreSECLauncher>();
            return launcher == null ? null : new SecConnectionManager(launcher);
        }

        return provider.GetService<IDeviceDiscovery>();
    }
}

/// <summary>
/// A server event frame carrying an error and its text (the host for PortInUseError).
/// </summary>
[MessageContract]
internal struct ErrorInfo2
{
    [Order(0)]
    public ServerEventKind Error;
    [Order(1)]
    public string Message;
}
