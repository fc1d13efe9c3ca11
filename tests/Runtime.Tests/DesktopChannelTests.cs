using System.Net.Sockets;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Runtime.Internal;
using Runtime.Internal.IPC;
using Xunit;

namespace Runtime.Tests;

/// <summary>
/// The service's local pipe as the desktop UI (RuntimeUI RuntimeSession) uses it: frames of type,
/// payload length and payload offset (12), then the ObjectSerializer payload, over the Unix socket
/// runtime{RuntimeAppName}1 under the data folder, with the service's RuntimeHostService started and
/// its agent connected to the access server stand-in.
/// </summary>
[Collection("service")]
public sealed class DesktopChannelTests : IDisposable
{
    private readonly AccessServerProcess _server = new();
    private readonly string _previousDirectory = Directory.GetCurrentDirectory();
    private readonly ServiceProvider _services;
    private Socket _ui;

    public DesktopChannelTests()
    {
        AgentTests.PointAgentAt(_server.Port, RuntimeMode.SERVICE);
        _services = AgentTests.AgentServices().BuildServiceProvider();
    }

    public void Dispose()
    {
        _ui?.Dispose();
        _services.GetRequiredService<RuntimeHostService>().StopAsync(CancellationToken.None).Wait();
        _services.Dispose();
        _server.Dispose();
        Directory.SetCurrentDirectory(_previousDirectory);
    }

    private void Send(IPCMessageType type, object payload)
    {
        byte[] body = ObjectSerializer.Serialize(payload, false);
        _ui.Send([.. BitConverter.GetBytes((int)type), .. BitConverter.GetBytes(body.Length), .. BitConverter.GetBytes(12), .. body]);
    }

    /// <summary>Reads frames until a supervisors list of exactly these names comes (posted lists may come out of order).</summary>
    private List<RuntimeConnClientInfo> ListOf(string names, List<IPCMessageType> seen)
    {
        using var reader = new BinaryReader(new NetworkStream(_ui), System.Text.Encoding.UTF8, true);
        while (true)
        {
            var type = (IPCMessageType)reader.ReadInt32();
            int length = reader.ReadInt32();
            reader.ReadBytes(reader.ReadInt32() - 12);
            byte[] body = reader.ReadBytes(length);
            seen.Add(type);
            if (type == IPCMessageType.SupervisorsList && ObjectSerializer.Deserialize<SupervisorListIPCMsg>(body).list is { } list
                && string.Join(" ", list.Select(s => s.userName).Order()) == names)
                return list;
        }
    }

    [Fact]
    public async Task The_desktop_UI_gets_the_supervisors_list_and_drops_one()
    {
        await _services.GetRequiredService<RuntimeHostService>().StartAsync(CancellationToken.None);
        _server.Expect("< RegisterDeviceAgentV6");
        var pipe = new UnixDomainSocketEndPoint(Path.Combine(ObfuscatedStrings.GetString(1865640111),
            BrandingResources.AppResources.RelativeApplicationDataPath, "runtime" + BrandingResources.AppResources.RuntimeAppName + "1"));
        for (int tries = 0; _ui == null; tries++)
        {
            var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified) { ReceiveTimeout = 5000 };
            try { socket.Connect(pipe); _ui = socket; }
            catch (SocketException) when (tries < 50) { socket.Dispose(); Thread.Sleep(100); }
        }
        Thread.Sleep(200);
        _server.Send("supervisor-ask Ann");
        _server.Send("supervisor-connect Bob");
        var seen = new List<IPCMessageType>();
        var both = ListOf("Ann Bob", seen);
        Assert.Contains(IPCMessageType.RuntimeAccessAuthorizationRequest, seen);
        var ann = both.Single(s => s.userName == "Ann");
        Send(IPCMessageType.CloseRuntimeUIConnection, new RuntimeConnClientInfo { uid = ann.uid });
        _server.Expect("supervisor 1 Ann connection closed by the device");
        ListOf("Bob", seen);
        _server.Send("supervisors");
        Assert.Contains("1 supervisor(s)", _server.Expect("supervisor(s)"));
    }
}


