namespace Runtime.API.Notifications
{
    /// <summary>
    /// Represents the event arguments for a registration error status, including the error code.
    /// </summary>
	public class RegistrationErrorStatusEventArgs
	{
        /// <summary>
        /// Gets the error code associated with the registration status.
        /// </summary>
        public int ErrorCode { get; init; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistrationErrorStatusEventArgs"/> class,
        /// setting the error code based on the provided <see cref="RegistrationStatus"/>.
        /// </summary>
        /// <param name="errorCode">The registration status whose integer value is used as the error code.</param>
        public RegistrationErrorStatusEventArgs(RegistrationStatus errorCode)
		{
            // The cast yields the underlying integer of the status, so listeners see a plain
            // number, not the enum. An undefined status value passes through unchanged, without a
            // check.
            ErrorCode = (int)errorCode;
        }
	}
}
