using Runtime.API.Notifications;

namespace Runtime.API.Notifications
{
    /// <summary>
    /// Represents a device status notification indicating a registration error.
    /// </summary>
    public class RegistrationErrorNotification : DeviceStatusNotification
    {
        /// <summary>
        /// Gets the registration error code associated with this notification.
        /// </summary>
        public NotificationEnum.RegistrationErrorCode ErrorCode
        {
            // Read-only, with no setter; the code is fixed when the notification is constructed
            // and cannot be changed by listeners afterwards.
            get => errorCode;
        }

        /// <summary>
        /// Readonly, so only the constructor assigns it. No range check is made, so any enum value,
        /// including an undefined one, is stored as given.
        /// </summary>
        private readonly NotificationEnum.RegistrationErrorCode errorCode;

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistrationErrorNotification"/> class
        /// with the specified <see cref="NotificationEnum.RegistrationErrorCode"/>.
        /// </summary>
        /// <param name="errorCode">The error code representing the registration error.</param>
        public RegistrationErrorNotification(NotificationEnum.RegistrationErrorCode errorCode)
            => this.errorCode = errorCode;
    }
}
