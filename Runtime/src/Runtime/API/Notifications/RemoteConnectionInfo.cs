
/*
 * Immutable carriers of a remote peer's name and public IP, as connection info and as
 * authorization-request event data that adds a supervisor Guid. Values are stored unchecked.
 */
namespace Runtime.API.Notifications;

public class RemoteConnectionInfo : ConnectionInfo
{
    public RemoteConnectionInfo(string name, string publicIP)
    {
        Name = name;
        PublicIP = publicIP;
    }

    public string Name { get; }

    public string PublicIP { get; }
}

public class RuntimeAuthorizationRequestedEventArgs
{
    public RuntimeAuthorizationRequestedEventArgs(Guid supervisorId, string name, string publicIP)
    {
        SupervisorId = supervisorId;
        Name = name;
        PublicIP = publicIP;
    }

    public Guid SupervisorId { get; }

    public string Name { get; }

    public string PublicIP { get; }
}
