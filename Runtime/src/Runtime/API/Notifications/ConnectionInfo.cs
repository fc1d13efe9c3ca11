using System.Text.Json.Serialization;

namespace Runtime.API.Notifications;

/// <summary>
/// Base of the connections listed in a ConnectionsNotification; the "$type" field tells local from
/// remote.
/// </summary>
[JsonDerivedType(typeof(LocalConnectionInfo), "Local")]
[JsonDerivedType(typeof(RemoteConnectionInfo), "Remote")]
public abstract class ConnectionInfo;
