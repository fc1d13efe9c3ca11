using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Runtime;
using Runtime.Internal.IPC;
using Xunit;

public sealed class ConnectedUsersPopupTests
{
    static ConnectedUsersPopupTests() => XDisplay.Ensure();

    [Fact]
    public void ListsTheSupervisorsTheServiceSends_AndDropsOne()
    {
        using var service = new ServiceChannel();
        using var session = new RuntimeSession(service.Path);
        var popup = new ConnectedUsersPopup(session, CultureInfo.InvariantCulture);
        session.Start();
        service.Accept();

        service.Send(IPCMessageType.RuntimeAccessAuthorizationRequest, new byte[] { 0 });
        service.SendList(("PC-ALICE", "alice"), ("", "bob"));
        PumpUntil(() => popup.Visible && Rows(popup).Count == 2);
        Assert.Equal(new[] { "alice|PC-ALICE", "(no alias)|bob" }, Rows(popup));

        service.SendList(("PC-ALICE", "alice"), ("", "bob"), ("PC-CAROL", "carol"));
        PumpUntil(() => Rows(popup).Count == 3);

        // Open the control bar as a click on the logo does, then press bob's drop button.
        Invoke(popup, "ConnectedUsersPopup_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        Assert.True(ControlBar(popup));
        var drop = ((Panel)Table(popup).GetControlFromPosition(2, 1)).Controls[0];
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(drop, new object[] { EventArgs.Empty });
        var (type, body) = service.Receive();
        Assert.Equal(IPCMessageType.CloseRuntimeUIConnection, type);
        Assert.Equal(ServiceChannel.Uid("bob"), ObjectSerializer.Deserialize<RuntimeConnClientInfo>(body).uid);

        service.SendList(("PC-ALICE", "alice"), ("PC-CAROL", "carol"));
        PumpUntil(() => Rows(popup).Count == 2);
        Assert.Equal(new[] { "alice|PC-ALICE", "carol|PC-CAROL" }, Rows(popup));

        // The link drops: hidden as for an empty list; the new link's lists come after an access request.
        service.Drop();
        PumpUntil(() => !popup.Visible);
        Assert.Empty(Rows(popup));
        Assert.False(ControlBar(popup));
        service.Accept();
        service.Send(IPCMessageType.RuntimeAccessAuthorizationRequest, new byte[] { 0 });
        service.SendList(("PC-DAVE", "dave"));
        PumpUntil(() => popup.Visible && Rows(popup).Count == 1);
        Invoke(popup, "ConnectedUsersPopup_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));

        service.SendList();
        PumpUntil(() => !popup.Visible);
        Assert.Empty(Rows(popup));
        Assert.False(ControlBar(popup));
        popup.Dispose();
    }

    [Fact]
    public void IgnoresListsUntilAccessIsRequested_AndListsOnlyConnectedUsers()
    {
        using var session = new RuntimeSession("/nonexistent");
        var popup = new ConnectedUsersPopup(session, CultureInfo.InvariantCulture);
        var raise = (UserEventHandler)typeof(RuntimeSession).GetField("EventAccessor", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(session);

        raise(SessionEventKind.SupervisorsList, Users(("PC-A", "a", UserStatus.Connected)));
        Pump();
        Assert.False(popup.Visible);
        Assert.Empty(Rows(popup));

        raise(SessionEventKind.RuntimeAccessAuthorizationRequest, null);
        raise(SessionEventKind.SupervisorsList, Users(
            ("PC-A", "a", UserStatus.Connected),
            ("PC-B", "b", UserStatus.Disconnected),
            ("PC-C", "a-name-of-thirty-characters!!", UserStatus.Connected)));
        PumpUntil(() => Rows(popup).Count == 2);
        Assert.Equal(new[] { "a|PC-A", "a-name-of-thirty-charac...|PC-C" }, Rows(popup));

        // Each list replaces the rows, also two that come before a redraw; a culture refresh redraws the current list.
        raise(SessionEventKind.SupervisorsList, Users(("PC-B", "b", UserStatus.Connected)));
        raise(SessionEventKind.SupervisorsList, Users(("PC-A", "a", UserStatus.Connected)));
        Pump();
        Assert.Equal(new[] { "a|PC-A" }, Rows(popup));
        ((IPopupHost)popup).RefreshForCulture(CultureInfo.GetCultureInfo("en-US"));
        PumpUntil(() => Rows(popup).Count == 1);
        Assert.Equal(new[] { "a|PC-A" }, Rows(popup));
        Assert.Equal("There are {0} connected users in the same domain.", popup.Controls.Find("_lblSupervisor", true)[0].Text);
        popup.Dispose();
    }

    private static List<ConnectedUser> Users(params (string alias, string name, UserStatus status)[] users) =>
        users.Select(u => new ConnectedUser { UserAlias = u.alias, UserName = u.name, ConnectionID = ServiceChannel.Uid(u.name), StopInvolontarily = u.status }).ToList();

    private static TableLayoutPanel Table(Form popup) => (TableLayoutPanel)popup.Controls.Find("_tableSupervisors", true)[0];

    private static List<string> Rows(Form popup)
    {
        var table = Table(popup);
        return Enumerable.Range(0, table.RowCount).Where(r => table.GetControlFromPosition(0, r) != null)
            .Select(r => table.GetControlFromPosition(0, r).Text + "|" + table.GetControlFromPosition(1, r).Text).ToList();
    }

    private static bool ControlBar(Form popup) =>
        (bool)typeof(ConnectedUsersPopup).GetField("_displayControlBar", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup);

    private static void Invoke(Form popup, string method, params object[] args) =>
        typeof(ConnectedUsersPopup).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(popup, args);

    private static void Pump()
    {
        for (int i = 0; i < 20; i++)
        {
            Application.DoEvents();
            Thread.Sleep(5);
        }
    }

    private static void PumpUntil(Func<bool> done)
    {
        var watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "timed out");
            Pump();
        }
    }

    /// <summary>The service's end of the local pipe, with IpcFrame's framing.</summary>
    private sealed class ServiceChannel : IDisposable
    {
        private readonly Socket _listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
        private Socket _client;

        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "RuntimeUI.Tests." + Guid.NewGuid().ToString("N"));

        public ServiceChannel()
        {
            _listener.Bind(new UnixSocketEndPoint(Path));
            _listener.Listen(1);
        }

        public static byte[] Uid(string name) => System.Text.Encoding.UTF8.GetBytes(name.PadRight(16).Substring(0, 16));

        public void Accept()
        {
            _client = _listener.Accept();
            _client.ReceiveTimeout = 10000;
        }

        public void Drop() => _client.Close();

        public void SendList(params (string machine, string user)[] supervisors) =>
            Send(IPCMessageType.SupervisorsList, ObjectSerializer.Serialize(new SupervisorListIPCMsg
            {
                list = supervisors.Select(s => new RuntimeConnClientInfo { uid = Uid(s.user), machineName = s.machine, userName = s.user, remoteEndPoint = "10.0.0.9:1" }).ToList()
            }, false));

        public void Send(IPCMessageType type, byte[] body)
        {
            var frame = BitConverter.GetBytes((int)type).Concat(BitConverter.GetBytes(body.Length)).Concat(BitConverter.GetBytes(12)).Concat(body).ToArray();
            _client.Send(frame);
        }

        public (IPCMessageType, byte[]) Receive()
        {
            var reader = new BinaryReader(new NetworkStream(_client, false));
            var type = (IPCMessageType)reader.ReadInt32();
            int length = reader.ReadInt32();
            reader.ReadBytes(reader.ReadInt32() - 12);
            return (type, reader.ReadBytes(length));
        }

        public void Dispose()
        {
            _client?.Close();
            _listener.Close();
            File.Delete(Path);
        }
    }

    /// <summary>Starts Xvfb for the Windows Forms tests when no X display is set.</summary>
    private static class XDisplay
    {
        public static void Ensure()
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                return;
            int display = Enumerable.Range(90, 100).First(n => !File.Exists("/tmp/.X11-unix/X" + n) && !File.Exists("/tmp/.X" + n + "-lock"));
            // Xvfb ends within a second of the test process.
            int pid = Process.GetCurrentProcess().Id;
            Process.Start(new ProcessStartInfo("sh", $"-c \"Xvfb :{display} -screen 0 1024x768x24 -nolisten tcp & x=$!; while kill -0 {pid} 2>/dev/null; do sleep 1; done; kill $x\"") { UseShellExecute = false });
            SpinWait.SpinUntil(() => File.Exists("/tmp/.X11-unix/X" + display), 10000);
            Environment.SetEnvironmentVariable("DISPLAY", ":" + display);
        }
    }
}
