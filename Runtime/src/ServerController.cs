/*
 * Runs a server service through the SecServerManager singleton for a peer session and reports the
 * results back to the peer as frames. HandleEvent takes Start and Stop events carried in a
 * LayoutElement, logs each in the controller's operation log, and starts or stops the server.
 * StartServer builds connection options from the element's fields and from app settings. The tag
 * read back after a start is kept and handed to every later stop request. Results arrive through
 * the HandleServerProgress callback, or through a direct call to the same handlers when Start or
 * Stop returns false.
 */
using Runtime;
using System;
using System.Collections.Generic;
using System.IO.Ports;

internal sealed class ServerController
{
    #region Fields
    private readonly PeerSession2 _session;
    private readonly AgentController _controller;
    /// <summary>
    /// Tag read back from the args of the last start request. It stays null until a start has run,
    /// and StopServer passes it unchanged to every stop.
    /// </summary>
    private object _serverTag;
    #endregion

    #region Constructor

    public ServerController(PeerSession2 session, AgentController controller)
    {
        this._session = session;
        this._controller = controller;
    }
    #endregion

    /// <summary>
    /// On Linux this checks the Linux network service, and on Windows it checks a registry flag;
    /// any other OS throws.
    /// </summary>
    public static bool HasDriver()
    {
        if (OperatingSystem.IsLinux())
        {
            return LinuxNetworkService.IsInstalled2();
        }

        if (!OperatingSystem.IsWindows())
        {
            throw new PlatformNotSupportedException();
        }

        return SecConnectionManager.IsRegistryFlagSet();
    }

    /// <summary>
    /// Returns the serial port names from the Linux or Windows backend; any other OS throws
    /// PlatformNotSupportedException.
    /// </summary>
    public static List<string> GetDrivers()
    {
        if (OperatingSystem.IsLinux())
        {
            return LinuxNetworkService.GetSerialPortNames();
        }

        if (!OperatingSystem.IsWindows())
        {
            throw new PlatformNotSupportedException();
        }

        return SecConnectionManager.ListSerialPorts();
    }

    /// <summary>
    /// Handling Communications Mode Change
    /// </summary>
    public void SetActive(bool value)
    {
        // The server is stopped whatever the value is. Disabling ends there, while enabling then
        // sends the peer a ModeChanged event.
        StopServer();
        if (!value)
        {
            return;
        }

        _session.SendFrame(RemoteControlMessageType.ServerEvent, new LayoutElement
        {
            Template = ServerEventKind.ModeChanged,
        });
    }

    public void HandleEvent(LayoutElement element)
    {
        // Event kinds other than Start and Stop are ignored and are not logged.
        ServerEventKind kind = element.Template;
        if (kind == ServerEventKind.Start)
        {
            _controller.OperationLog.WriteStartText(_session, element.Label);
            StartServer(element);
        }
        else if (kind == ServerEventKind.Stop)
        {
            _controller.OperationLog.WriteStopText(_session, element.Label);
            StopServer(element);
        }
    }

    #region Private Method

    #region Start/Stop management server service
    private void StartServer(LayoutElement element)
    {
        // Each request gets a fresh args object that carries the progress callback and the
        // connection options; the manager reports back through HandleServerProgress.
        SecServerStateEventArgs args = new SecServerStateEventArgs();
        args.AddStateChanged(new EventHandler<SecServerStateEventArgs>(HandleServerProgress));
        args.SetContext(LoadServerInfo(element));
        bool started = SecServerManager.GetInstance().Start(args);
        // The tag is read even when Start returns false, so a failed start still replaces the
        // previous tag.
        _serverTag = args.GetTag();
        if (!started)
        {
            // A false return is handled at once by the handler the callback uses, so the error or
            // status held in args still reaches the peer.
            HandleServerStart(args);
        }
    }

    /// <summary>
    /// The element is not read; the stop always targets the tag saved by the last start.
    /// </summary>
    private void StopServer(LayoutElement element)
    {
        StopServer();
    }

    private void StopServer()
    {
        // Uses the tag from the last StartServer, or null if no start has run. A false return goes
        // straight to HandleServerStop.
        SecServerStateEventArgs args = new SecServerStateEventArgs();
        args.AddStateChanged(new EventHandler<SecServerStateEventArgs>(HandleServerProgress));
        args.SetTag(_serverTag);
        bool stopped = SecServerManager.GetInstance().Stop(args);
        if (!stopped)
        {
            HandleServerStop(args);
        }
    }
    #endregion

    #region Service Status Progress

    /// <summary>
    /// The request for Start/Stop is completed, 
    /// or an attempt is made and a service error is generated
    /// </summary>
    private void HandleServerProgress(object sender, SecServerStateEventArgs args)
    {
        // Operations other than Start and Stop are dropped.
        switch (args.GetOperation())
        {
            case SECServerOperation.Start:
                HandleServerStart(args);
                break;
            case SECServerOperation.Stop:
                HandleServerStop(args);
                break;
            default:
                break;
        }
    }

    private void HandleServerStart(SecServerStateEventArgs args)
    {
        SECServerError error = args.GetError();

        // Errors are checked before status. A recognized error sends its own event and returns, so
        // no status frame follows it.
        switch (error)
        {
            case SECServerError.ServerAlreadyRunning:
                _session.SendFrame(RemoteControlMessageType.ServerEvent, new LayoutElement
                {
                    Template = ServerEventKind.ServerAlreadyRunningError,
                    Label = args.GetContext().Host,
                });
                return;
            case SECServerError.PortInUse:
                // PortInUse goes out as an ErrorInfo2 with the host in Message, whereas the other
                // two errors use a LayoutElement with the host in Label.
                _session.SendFrame(RemoteControlMessageType.ServerEvent, new ErrorInfo2
                {
                    Error = ServerEventKind.PortInUseError,
                    Message = args.GetContext().Host,
                });
                return;
            case SECServerError.CreateConnectionFailed:
                _session.SendFrame(RemoteControlMessageType.ServerEvent, new LayoutElement
                {
                    Template = ServerEventKind.CommConnError,
                    Label = args.GetContext().Host,
                });
                return;
            default:
                break;
        }

        // Only reached with no error or an unlisted one. StartPending shows a "Connecting..."
        // status text, Running sends ServerConnectSuccess with the host, and other statuses send
        // nothing.
        SECServerStatus status = args.GetStatus();
        switch (status)
        {
            case SECServerStatus.StartPending:
                _session.SendFrame(RemoteControlMessageType.StatusText, new TitleText
                {
                    Text = "Connecting...",
                });
                break;
            case SECServerStatus.Running:
                _session.SendFrame(RemoteControlMessageType.ServerEvent, new LayoutElement
                {
                    Template = ServerEventKind.ServerConnectSuccess,
                    Label = args.GetContext().Host,
                });
                break;
            default:
                break;
        }
    }

    private void HandleServerStop(SecServerStateEventArgs args)
    {
    }

    #endregion

    /// <summary>
    /// The element's layout fields map onto the options by position; for example, Left is cast to
    /// DataPortMode, Padding to Parity and Indent to CertificateType. The role is always Server,
    /// the port is fixed at 7777, and Flags and Version come from settings with defaults 0 and 2.
    /// </summary>
    private ConnectionOptions2 LoadServerInfo(LayoutElement element)
    {
        return new ConnectionOptions2
        {
            Transport = EndpointRole.Server,
            Host = element.Label,
            Port = 7777,
            Security = (DataPortMode)element.Left,
            Timeout = element.Top,
            MaxRetries = element.Right,
            ReadBufferSize = element.Bottom,
            WriteBufferSize = element.Margin,
            ParityMode = (Parity)element.Padding,
            StopBitCount = (StopBits)element.Spacing,
            Codec = (CertificateType)element.Indent,
            Flags = AppConfiguration.GetInstance().GetIntSetting("Flags", 0),
            Version = AppConfiguration.GetInstance().GetIntSetting("Version", 2),
            Label = null,
        };
    }
    #endregion
}
