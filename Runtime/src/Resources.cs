/// <summary>
/// Texts of the log messages written by LicenseValidator and GrpcCommandExecutor.
/// </summary>
internal static class Resources
{
    internal static string UNRECOGNIZED => "Unrecognized";
    internal static string LICENSE => " license does not allow inter-module communication. Check the ";
    internal static string INTER_MODULE_COMMUNICATION_UNLOCKINGER_ERROR => "Inter-module communication: the ";
    internal static string INTER_MODULE_COMMUNICATION_NEW_LICENSE_IS_NULL_ERROR => "Inter-module communication: the new license is missing or not valid.";
    internal static string INTER_MODULE_COMMUNICATION_EXISTED_LICENSE_HUBS_NULL_ERROR => "Inter-module communication: the existing license hubs are missing or the serial settings are not valid.";
    internal static string INTER_MODULE_COMMUNICATION_PROXY_INFO_NULL_ERROR => "Inter-module communication: the proxy information is missing.";
    internal static string INTER_MODULE_COMMUNICATION_PROXY_INFO_MISMATCH_ERROR => "Inter-module communication: the proxy information does not match the license interface.";
    internal static string INTER_MODULE_COMMUNICATION_NEW_LICENSE_ALREADY_EXISTS_ERROR => "Inter-module communication: license {licenseNumber} already exists.";
    internal static string INTER_MODULE_COMMUNICATION_INVALID_REMOTE_MODULE_ID_ERROR => "Inter-module communication: invalid remote module id";
    internal static string INTER_MODULE_COMMUNICATION_INVALID_REMOTE_FUNCTIONALITY_ID_ERROR => "Inter-module communication: invalid remote functionality id";
    internal static string Warning_Exception => "An exception occurred.";
    internal static string Error_SendChatMessage => "Sending the chat message failed.";
}
