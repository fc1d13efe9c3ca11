/*
 * Immutable device-status notification carrying one flag, fixed at construction, that says whether
 * info is required for an assistance request.
 */
namespace Runtime.API.Notifications;

public class RequireInfoForAssistanceRequestNotification : DeviceStatusNotification
{
    private readonly bool _requireInfo;

    public RequireInfoForAssistanceRequestNotification(bool requireInfo)
    {
        _requireInfo = requireInfo;
    }

    public bool RequireInfo => _requireInfo;
}
