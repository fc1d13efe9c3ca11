/*
 * States of the server connection. ConnectedAndValidated is numbered below Connected, so states
 * must be compared by member, not by numeric order.
 */
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;

namespace RuntimeConnector {

  #region Enums
  /// <summary>
  /// An enum describing the current conncetion state
  /// </summary>
  public enum ServerConnection {
    /// <summary>
    /// Zero, so an unset state field reads as Undefined rather than Disconnected.
    /// </summary>
    [pbr::OriginalName("ServerConnection_Undefined")] Undefined = 0,
    [pbr::OriginalName("ServerConnection_ConnectedAndValidated")] ConnectedAndValidated = 1,
    [pbr::OriginalName("ServerConnection_Connected")] Connected = 2,
    [pbr::OriginalName("ServerConnection_Connecting")] Connecting = 3,
    [pbr::OriginalName("ServerConnection_Disconnected")] Disconnected = 4,
    [pbr::OriginalName("ServerConnection_Failed")] Failed = 5,
    [pbr::OriginalName("ServerConnection_NoAuth")] NoAuth = 6,
  }

  #endregion
}

#endregion Designer generated code
