/*
 * Result codes for opening and closing an assistance request. Both enums have Success at 0 and
 * RuntimeNotConnected at 1, and differ after that.
 */
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;

namespace RuntimeConnector {

  #region Enums
  /// <summary>
  /// Request result of opening an assistance request.
  /// </summary>
  public enum OpenAssistanceRequestResult {
    /// <summary>
    /// Zero, so an unset open result field reads as Success.
    /// </summary>
    [pbr::OriginalName("OpenAssistanceRequestResult_Success")] Success = 0,
    [pbr::OriginalName("OpenAssistanceRequestResult_RuntimeNotConnected")] RuntimeNotConnected = 1,
    [pbr::OriginalName("OpenAssistanceRequestResult_CannotBeOpened")] CannotBeOpened = 2,
    /// <summary>
    /// Opening can fail for missing contact details, matching the ContactDetailsRequired assistance
    /// request mode.
    /// </summary>
    [pbr::OriginalName("OpenAssistanceRequestResult_ContactDetailsRequired")] ContactDetailsRequired = 3,
  }

  /// <summary>
  /// Request result of closing an assistance request.
  /// </summary>
  public enum CloseAssistanceRequestResult {
    [pbr::OriginalName("CloseAssistanceRequestResult_Success")] Success = 0,
    [pbr::OriginalName("CloseAssistanceRequestResult_RuntimeNotConnected")] RuntimeNotConnected = 1,
    /// <summary>
    /// Closing reports this when there is no assistance request to close.
    /// </summary>
    [pbr::OriginalName("CloseAssistanceRequestResult_NoAssistanceToClose")] NoAssistanceToClose = 2,
    [pbr::OriginalName("CloseAssistanceRequestResult_CannotBeClosed")] CannotBeClosed = 3,
  }

  #endregion
}

#endregion Designer generated code
