/*
 * Immutable device-status notification that carries the WebUI password protection status given at
 * construction and exposes it read-only.
 */
namespace Runtime.API.Notifications;

public class PasswordProtectionNotification : DeviceStatusNotification
{
    private readonly WebUIPasswordProtectionStatus _passwordProtectionStatus;

    public PasswordProtectionNotification(WebUIPasswordProtectionStatus passwordProtectionStatus)
    {
        _passwordProtectionStatus = passwordProtectionStatus;
    }

    public WebUIPasswordProtectionStatus PasswordProtectionStatus => _passwordProtectionStatus;
}
