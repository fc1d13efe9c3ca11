/*
 * Result codes for the anonymous ID reply. Each OriginalName attribute holds the protobuf value
 * name used in JSON text.
 */
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;

namespace RuntimeConnector {

  #region Enums
  /// <summary>
  /// Anonymous request result
  /// </summary>
  public enum AnonymousResult {
    /// <summary>
    /// Zero, so an unset result field reads as Success.
    /// </summary>
    [pbr::OriginalName("AnonymousResult_Success")] Success = 0,
    [pbr::OriginalName("AnonymousResult_RuntimeNotConnected")] RuntimeNotConnected = 1,
    [pbr::OriginalName("AnonymousResult_RuntimeAlreadyRegistered")] RuntimeAlreadyRegistered = 2,
  }

  #endregion
}

#endregion Designer generated code
