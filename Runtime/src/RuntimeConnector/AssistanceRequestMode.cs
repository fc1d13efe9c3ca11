/*
 * Modes for assistance requests: off, on, or on only when contact details are given.
 */
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;

namespace RuntimeConnector {

  #region Enums
  /// <summary>
  /// Assistance request mode
  /// </summary>
  public enum AssistanceRequestMode {
    /// <summary>
    /// Zero, so an unset mode field reads as Disabled.
    /// </summary>
    [pbr::OriginalName("AssistanceRequestMode_Disabled")] Disabled = 0,
    [pbr::OriginalName("AssistanceRequestMode_Enabled")] Enabled = 1,
    [pbr::OriginalName("AssistanceRequestMode_ContactDetailsRequired")] ContactDetailsRequired = 2,
  }

  #endregion
}

#endregion Designer generated code
