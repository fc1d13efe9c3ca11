/// <summary>
/// Result of the access server's single-use token request for a named application
/// (DeviceTokenReply), mapped to the COPC result by CopcDeviceService.
/// </summary>
internal enum ResultCode
{
    Success,
    GenericError,
    InvalidApplicationName
}
