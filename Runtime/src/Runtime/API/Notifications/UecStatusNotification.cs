/*
 * Device status notification that carries a status value to be sent.
 */
namespace Runtime.API.Notifications;

public class UecStatusNotification(UecStatus uecStatus) : DeviceStatusNotification
{
    public UecStatus UecStatus { get; } = uecStatus;
}
