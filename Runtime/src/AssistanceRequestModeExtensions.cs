/*
 * Returns an assistance request mode from the data source's state: locked and expired needs
 * contact details, locked but not expired is enabled, and unlocked is disabled.
 */
using RuntimeConnector;

internal static class AssistanceRequestModeExtensions
{
    public static AssistanceRequestMode GetAssistanceRequestMode(this IDataSource dataSource)
    {
        if (dataSource.IsLocked())
        {
            return dataSource.IsExpired()
                ? AssistanceRequestMode.ContactDetailsRequired
                : AssistanceRequestMode.Enabled;
        }

        return AssistanceRequestMode.Disabled;
    }
}
