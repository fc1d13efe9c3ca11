/*
 * Result codes for approving an incoming remote connection, which fails if the runtime is not
 * connected or nothing awaits approval.
 */
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;

namespace RuntimeConnector {

  #region Enums
  public enum IncomingRemoteConnectionApprovalResult {
    /// <summary>
    /// Zero, so an unset result field reads as Success.
    /// </summary>
    [pbr::OriginalName("IncomingRemoteConnectionApprovalResult_Success")] Success = 0,
    [pbr::OriginalName("IncomingRemoteConnectionApprovalResult_RuntimeNotConnected")] RuntimeNotConnected = 1,
    [pbr::OriginalName("IncomingRemoteConnectionApprovalResult_NoConnectionToApprove")] NoConnectionToApprove = 2,
  }

  #endregion
}

#endregion Designer generated code
