/// <summary>
/// Setting names of the internet-sharing configuration (ConnectionSettings3).
/// </summary>
internal static class RegistryKeys
{
    public const string InstallGroupSummary = "InstallGroupSummary";
    public const string InstallGroupSummaryLinux = "InstallGroupSummaryLinux";
    public const string InstallGroupSelectionCustom = "InstallGroupSelectionCustom";
    public const string InstallRequestAssistantModeSelection = "InstallRequestAssistantModeSelection";
    public const string InstallPromptForApprovalTime = "InstallPromptForApprovalTime";
    public const string InstallConfirmedConnectionTimeout = "InstallConfirmedConnectionTimeout";
}
