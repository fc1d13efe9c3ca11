using System.Net;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// The path of a Unix domain socket, for Socket.Connect on .NET Framework/Mono, which has no
/// UnixDomainSocketEndPoint: a sockaddr_un (family, then the NUL-ended path).
/// </summary>
internal sealed class UnixSocketEndPoint : EndPoint
{
    private readonly string _path;

    public UnixSocketEndPoint(string path) => _path = path;

    public override AddressFamily AddressFamily => AddressFamily.Unix;

    public override SocketAddress Serialize()
    {
        byte[] path = Encoding.UTF8.GetBytes(_path);
        var address = new SocketAddress(AddressFamily.Unix, 2 + path.Length + 1);
        for (int i = 0; i < path.Length; i++)
            address[2 + i] = path[i];
        return address;
    }

    public override EndPoint Create(SocketAddress socketAddress)
    {
        var path = new byte[socketAddress.Size - 2];
        for (int i = 0; i < path.Length; i++)
            path[i] = socketAddress[2 + i];
        return new UnixSocketEndPoint(Encoding.UTF8.GetString(path).TrimEnd('\0'));
    }

    public override string ToString() => _path;
}
