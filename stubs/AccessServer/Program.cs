// STAND-IN for the remote access server. The real server (a server that commands other machines)
// is not rebuilt; this small program takes its place so that the service's agent can be run and
// tested. It listens on 127.0.0.1 at the port given on the command line (0 = any free port; the
// port is printed), speaks the agent's protocol (TLS with a self-signed certificate made at start,
// PacketFrame frames with ObjectSerializer bodies from the service's own files) and answers each
// request from what the agent sent. Lines on its
// standard input play the domain side and the supervisors (type "help"). Every message is printed:
// "<" received from the device, ">" sent to it.
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Runtime.Internal;
using Runtime.Internal.Supervisors;

internal static partial class Program
{
    private const string Usage = "commands: enroll <domain> | unenroll | require-info on|off | supervisor-connect <name> | supervisor-ask <name> | supervisors | supervisor-drop <n> | chat <n> <text> | license <serial> <kind> | drop-device | quit";
    private static readonly object Gate = new();
    private static readonly List<Device> Devices = new();
    private static readonly Dictionary<string, Device> Known = new();
    private static readonly Dictionary<string, (byte[] Domain, byte[] Tenant)> Domains = new();
    private static readonly List<(DateTimeOffset Time, string Text)> Log = new();
    private static readonly List<Visitor> Supervisors = new();
    private static readonly byte[] TokenKey = RandomNumberGenerator.GetBytes(32);
    private static X509Certificate2 certificate;
    private static bool requireInfo;
    private static int supervisorCount;

    private static void Main(string[] args)
    {
        using (RSA key = RSA.Create(2048))
        {
            var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            certificate = X509CertificateLoader.LoadPkcs12(request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1)).Export(X509ContentType.Pfx), null);
        }
        var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 0);
        listener.Start();
        Print($"listening on 127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}");
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client.Client)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!Command(line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries)))
                    return;
            }
            catch (Exception e)
            {
                Print("error: " + e.Message);
            }
        }
        // Without standard input it serves until it is stopped.
        Thread.Sleep(Timeout.Infinite);
    }

    private static void Serve(Socket socket)
    {
        Device device = null;
        byte[] pending = [];
        var buffer = new byte[65536];
        var stream = new SslStream(new NetworkStream(socket, true));
        try
        {
            stream.AuthenticateAsServer(certificate);
            int count;
            while ((count = stream.Read(buffer)) > 0)
            {
                pending = [.. pending, .. buffer.AsSpan(0, count)];
                while (PacketFrame.Decode(pending, out int length) is ProtectedBlob blob)
                {
                    pending = pending[length..];
                    lock (Gate)
                        device = Handle(stream, device, blob);
                }
            }
        }
        catch (Exception e) when (e is IOException or ObjectDisposedException or System.Security.Authentication.AuthenticationException)
        {
        }
        lock (Gate)
        {
            if (device != null && device.Stream == stream)
            {
                device.Stream = null;
                Devices.Remove(device);
                Supervisors.RemoveAll(v => v.Device == device);
                Record($"device {device.Name} disconnected");
            }
        }
        Print("device connection closed");
        stream.Dispose();
    }

    private static Device Handle(SslStream stream, Device device, ProtectedBlob blob)
    {
        var type = blob.Header.messageType;
        T In<T>()
        {
            T body = ObjectSerializer.Deserialize<T>(blob.Payload);
            Print($"< {type} {Describe(body)}");
            return body;
        }
        if (device == null && type != RemoteControlMessageType.RegisterDeviceAgentV6)
        {
            Print($"< {type} before registration: ignored");
            return null;
        }
        switch (type)
        {
            case RemoteControlMessageType.RegisterDeviceAgentV6:
                var hello = In<NamedBlob>();
                if (hello.Data is not { Length: > 0 } || !Known.TryGetValue(Convert.ToHexString(hello.Data), out device))
                    Known[NewIdentity(device = new Device()).Hex] = device;
                device.Name = hello.Name;
                device.Stream = stream;
                Devices.Add(device);
                Record($"device {hello.Name} connected");
                Send(device, RemoteControlMessageType.RegisterDeviceReply, new RegisterDeviceReply { status = 0 });
                SendIdentity(device, RemoteControlMessageType.DeviceRegistrationInfo);
                break;
            case RemoteControlMessageType.AnonymousPasswordChangeRequest:
                Print($"< {type}");
                device.AnonymousPassword = Secret(8);
                Send(device, RemoteControlMessageType.AnonymousPasswordChangeReply, new LoginPair { Login = device.AnonymousId, Secret = device.AnonymousPassword });
                break;
            case RemoteControlMessageType.GenerateRuntimeDomainIdentityRequest:
                Print($"< {type}");
                Known.Remove(device.Hex);
                Known[NewIdentity(device).Hex] = device;
                Record($"device {device.Name} got a new identity {device.Hex}");
                SendIdentity(device, RemoteControlMessageType.GenerateRuntimeDomainIdentityReply);
                break;
            case RemoteControlMessageType.DeviceOpenRequestAssistanceRequest:
                var ticket = In<AssistanceTicket>();
                // The codes as the agent's callers read them: 0 succeeded, 1 generic error (a request
                // is already open, or required contact details are missing), 2 not enabled.
                int opened = device.DomainId == null ? 2
                    : device.AssistanceOpen || requireInfo && (string.IsNullOrEmpty(ticket.Name) || string.IsNullOrEmpty(ticket.ContactInfo)) ? 1 : 0;
                Send(device, RemoteControlMessageType.DeviceOpenRequestAssistanceReply, new ValueHolder { Source = opened });
                if (opened == 0)
                    SetAssistance(device, true, $"assistance request opened by {ticket.Name} ({ticket.ContactInfo}): {ticket.Description}");
                break;
            case RemoteControlMessageType.DeviceCloseRequestedAssistanceRequest:
                Print($"< {type}");
                // 1 (failed) when no request is open.
                Send(device, RemoteControlMessageType.DeviceCloseRequestedAssistanceReply, new ArtHolder { Status = device.AssistanceOpen ? 0 : 1 });
                if (device.AssistanceOpen)
                    SetAssistance(device, false, "assistance request closed");
                break;
            case RemoteControlMessageType.ConnectionLogsExportRequest:
                var range = In<ConnectionLogRange>();
                Send(device, RemoteControlMessageType.ConnectionLogsExportReply, range.From > range.To
                    ? new ConnectionLogsExportReply { Status = ConnectionLogsExportReply.Types.ReplyStatus.InvalidRequestValue }
                    : new ConnectionLogsExportReply
                    {
                        Status = ConnectionLogsExportReply.Types.ReplyStatus.Success,
                        Content = "time;event\n" + string.Concat(Log.Where(e => e.Time >= range.From && e.Time <= range.To).Select(e => $"{e.Time:o};{e.Text}\n"))
                    });
                break;
            case RemoteControlMessageType.COPCDeviceTokenRequest:
                string application = In<TextValue>().Text;
                Send(device, RemoteControlMessageType.COPCDeviceTokenReply,
                    device.DomainId == null ? new DeviceTokenReply { Result = ResultCode.GenericError, Jwt = "" }
                    : string.IsNullOrEmpty(application) || !application.All(c => char.IsAsciiLetterOrDigit(c) || c is '.' or '-' or '_')
                        ? new DeviceTokenReply { Result = ResultCode.InvalidApplicationName, Jwt = "" }
                        : new DeviceTokenReply { Result = ResultCode.Success, Jwt = Token(device, application) });
                break;
            case RemoteControlMessageType.CheckRuntimeUpdateSetupRequest:
                string hash = In<TextValue>().Text ?? "";
                Send(device, RemoteControlMessageType.CheckRuntimeUpdateSetupReply,
                    new SessionHolder { Session = hash.Length == 64 && hash.All(char.IsAsciiHexDigit) ? 0 : 1 });
                break;
            case RemoteControlMessageType.RegisterSupervisorReply:
                var answer = In<SupervisorResponseMessage>();
                Visitor visitor = Supervisors.Find(v => blob.Header.x is { Length: 16 } && v.Id == new Guid(blob.Header.x));
                if (visitor == null)
                    break;
                Record($"supervisor {visitor.Name} {(answer.accepted ? "approved" : "denied")}");
                Print($"supervisor {visitor.Number} {visitor.Name} {(answer.accepted ? "approved" : "denied")}");
                if (!answer.accepted)
                    Drop(visitor);
                break;
            case RemoteControlMessageType.ChatMessage:
                In<LoginPair>();
                break;
            case RemoteControlMessageType.DropSupervisorConnectionNotify:
                // The device ended a supervisor's connection (named in the frame header).
                Print($"< {type}");
                Visitor dropped = Supervisors.Find(v => blob.Header.x is { Length: 16 } && v.Id == new Guid(blob.Header.x));
                if (dropped == null)
                    break;
                Supervisors.Remove(dropped);
                Record($"supervisor {dropped.Name} dropped by the device");
                Print($"supervisor {dropped.Number} {dropped.Name} connection closed by the device");
                break;
            default:
                if (!SupervisorReply(type, blob))
                    Print($"< {type}");
                break;
        }
        return device;
    }

    private static bool Command(string[] words)
    {
        lock (Gate)
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "quit":
                    return false;
                case "enroll" or "unenroll":
                    foreach (Device device in Devices)
                    {
                        (device.DomainId, device.TenantId, device.DomainName) = (null, null, null);
                        if (words[0] == "enroll")
                        {
                            if (!Domains.TryGetValue(words[1], out var ids))
                                Domains[words[1]] = ids = (Guid.NewGuid().ToByteArray(), Guid.NewGuid().ToByteArray());
                            (device.DomainId, device.TenantId, device.DomainName) = (ids.Domain, ids.Tenant, words[1]);
                        }
                        Record($"device {device.Name} {words[0]}ed {words.ElementAtOrDefault(1)}");
                        SendIdentity(device, RemoteControlMessageType.DeviceRegistrationInfo);
                    }
                    break;
                case "require-info":
                    requireInfo = words[1] == "on";
                    foreach (Device device in Devices)
                        Send(device, RemoteControlMessageType.DeviceRequireInfoForAssistanceRequestNotify, new RequireInfoForAssistanceRequestNotify { requireInfo = requireInfo });
                    break;
                case "supervisor-connect" or "supervisor-ask":
                    var visitor = new Visitor
                    {
                        Number = ++supervisorCount, Id = Guid.NewGuid(), Name = words[1],
                        Device = Devices.LastOrDefault() ?? throw new InvalidOperationException("no device is connected")
                    };
                    Supervisors.Add(visitor);
                    Print($"supervisor {visitor.Number} {visitor.Name} id={visitor.Id}");
                    Record($"supervisor {visitor.Name} {(words[0] == "supervisor-ask" ? "asks for access" : "connected")}");
                    Send(visitor.Device, words[0] == "supervisor-ask" ? RemoteControlMessageType.RuntimeAccessAuthorization : RemoteControlMessageType.ClientConnected,
                        new SignedMessage { Body = visitor.Id.ToString(), Sender = visitor.Name, Recipient = "127.0.0.1" });
                    break;
                case "supervisors":
                    Print($"{Supervisors.Count} supervisor(s)" + string.Concat(Supervisors.Select(v => $"\n  {v.Number} {v.Name} id={v.Id} device={v.Device.Name}")));
                    break;
                case "supervisor-drop":
                    Drop(Find(words[1]));
                    break;
                case "chat":
                    Visitor from = Find(words[1]);
                    Send(from.Device, RemoteControlMessageType.ChatMessage, new LoginPair { Login = from.Name, Secret = words[2] });
                    break;
                case "license":
                    // The kind: a number of the service's LicenseKind.
                    int kind = int.Parse(words[2]);
                    foreach (Device device in Devices)
                    {
                        Record($"device {device.Name} licensed {words[1]} kind {kind}");
                        Send(device, RemoteControlMessageType.NotifyDeviceLicenseUpdate, new DeviceLicenseInfo { SerialNumber = words[1], LicenseType = kind });
                    }
                    break;
                case "drop-device":
                    foreach (Device device in Devices)
                        device.Stream?.Dispose();
                    break;
                default:
                    if (!SupervisorCommand(words))
                        Print(Usage + " | " + ExplorerUsage);
                    break;
            }
        }
        return true;
    }

    private static Device NewIdentity(Device device)
    {
        device.Id = Guid.NewGuid().ToByteArray();
        (device.DomainId, device.TenantId, device.DomainName) = (null, null, null);
        device.AnonymousId = RandomNumberGenerator.GetInt32(100000000, 1000000000).ToString();
        device.AnonymousPassword = Secret(8);
        device.AssistanceOpen = false;
        return device;
    }

    /// <summary>The identity, then what it allows: only a device in a domain may ask for assistance.</summary>
    private static void SendIdentity(Device device, RemoteControlMessageType type)
    {
        if (device.DomainId == null)
            device.AssistanceOpen = false;
        Send(device, type, new DeviceIdentityInfo
        {
            DeviceId = device.Id, DomainId = device.DomainId, TenantId = device.TenantId, DomainName = device.DomainName,
            AnonymousId = device.AnonymousId, AnonymousPassword = device.AnonymousPassword
        });
        Send(device, RemoteControlMessageType.DeviceCanRequestAssistanceNotify, new DeviceCanRequestAssistanceNotify { canRequestAssistance = device.DomainId != null });
        Send(device, RemoteControlMessageType.DeviceRequireInfoForAssistanceRequestNotify, new RequireInfoForAssistanceRequestNotify { requireInfo = requireInfo });
        Send(device, RemoteControlMessageType.RequestAssistanceNotify, new DaRequestAssitReqMessage { requested = device.AssistanceOpen });
    }

    private static void SetAssistance(Device device, bool open, string text)
    {
        device.AssistanceOpen = open;
        Record(text);
        Send(device, RemoteControlMessageType.RequestAssistanceNotify, new DaRequestAssitReqMessage { requested = open });
    }

    private static void Drop(Visitor visitor)
    {
        Supervisors.Remove(visitor);
        Record($"supervisor {visitor.Name} disconnected");
        Send(visitor.Device, RemoteControlMessageType.ClientDisconnected, new TextValue { Text = visitor.Id.ToString() });
    }

    private static Visitor Find(string number) =>
        Supervisors.Find(v => v.Number.ToString() == number) ?? throw new InvalidOperationException("no supervisor " + number);

    /// <summary>A signed single-use token (JWT) for the application on this device.</summary>
    private static string Token(Device device, string application)
    {
        static string Part(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string body = Part(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "." + Part(Encoding.UTF8.GetBytes(
            $"{{\"sub\":\"{device.Hex}\",\"aud\":\"{application}\",\"jti\":\"{Guid.NewGuid()}\",\"iat\":{now},\"exp\":{now + 300}}}"));
        Record($"single-use token for {application}");
        return body + "." + Part(HMACSHA256.HashData(TokenKey, Encoding.UTF8.GetBytes(body)));
    }

    private static void Send(Device device, RemoteControlMessageType type, object body)
    {
        if (device.Stream == null)
            return;
        device.Stream.Write(PacketFrame.Encode(new ProtectedBlob(null, null, type, ObjectSerializer.Serialize(body, false))));
        Print($"> {type} {Describe(body)}");
    }

    private static string Describe(object body) => string.Join(" ", body.GetType().GetFields().Select(field =>
        field.Name + "=" + (field.GetValue(body) is byte[] bytes ? Convert.ToHexString(bytes) : field.GetValue(body))));

    private static string Secret(int length) => RandomNumberGenerator.GetString("abcdefghjkmnpqrstuvwxyz23456789", length);

    private static void Record(string text) => Log.Add((DateTimeOffset.Now, text));

    private static void Print(string text)
    {
        lock (Console.Out)
            Console.WriteLine(text);
    }

    private sealed class Device
    {
        public SslStream Stream;
        public string Name;
        public byte[] Id, DomainId, TenantId;
        public string DomainName, AnonymousId, AnonymousPassword;
        public bool AssistanceOpen;
        public string Hex => Convert.ToHexString(Id);
    }

    private sealed class Visitor
    {
        public int Number;
        public Guid Id;
        public string Name;
        public Device Device;
    }
}

// The same layouts as these contracts in Runtime/src/FensarexTunnelService_Decompiled.cs, which
// is too entangled with the rest of the service to link here (an enum field goes as an int:
// ValueSource and SessionToken, 0 = success).
[MessageContract] internal struct TextValue { [Order(0)] public string Text; }
[MessageContract] internal struct ValueHolder { [Order(0)] public int Source; }
[MessageContract] internal struct SessionHolder { [Order(0)] public int Session; }
[MessageContract] internal struct NamedBlob { [Order(0)] public string Name; [Order(1)] public byte[] Data; }
