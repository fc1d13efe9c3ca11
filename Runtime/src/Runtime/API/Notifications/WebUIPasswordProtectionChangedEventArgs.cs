/*
 * Event data carrying the new password protection status, held in a public field.
 */
namespace Runtime.API.Notifications;

public class WebUIPasswordProtectionChangedEventArgs(WebUIPasswordProtectionStatus passwordProtectionStatus)
{
    public WebUIPasswordProtectionStatus PasswordProtectionStatus = passwordProtectionStatus;
}
