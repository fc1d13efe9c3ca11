using Runtime.API.Notifications;

namespace Runtime.API.Notifications
{
    /// <summary>
    /// Represents a notification of the device's registration status.
    /// </summary>
    public class RegistrationStatusNotification : DeviceStatusNotification
    {
        /// <summary>
        /// Gets a value indicating whether the device is registered.
        /// </summary>
        public bool IsRegistered
        {
            // Exposes the stored flag without any setter, so a notification reports the one
            // registration state it was built with.
            get => isRegistered;
        }

        /// <summary>
        /// Readonly: set once in the constructor and never changed, so the state reported cannot
        /// shift after the notification is sent to listeners.
        /// </summary>
        private readonly bool isRegistered;

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistrationStatusNotification"/> class
        /// with the specified registration status.
        /// </summary>
        /// <param name="isRegistered">
        /// <c>true</c> if the device is registered; otherwise, <c>false</c>.
        /// </param>
        public RegistrationStatusNotification(bool isRegistered)
        {
            this.isRegistered = isRegistered;
        }
    }
}
