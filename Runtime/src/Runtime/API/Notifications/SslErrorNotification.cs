/*
 * Holds SSL error data in two shapes: a device-status notification with the public SSLError, and
 * event args with the raw code as an int that ToSslError can translate. It also holds event args
 * for a changed string value.
 */
namespace Runtime.API.Notifications;

public class SslErrorNotification : DeviceStatusNotification
{
    private readonly NotificationEnum.SSLError _errorCode;

    public SslErrorNotification(NotificationEnum.SSLError errorCode)
    {
        _errorCode = errorCode;
    }

    public NotificationEnum.SSLError ErrorCode => _errorCode;
}

public class SslErrorStatusEventArgs
{
    internal SslErrorStatusEventArgs(SslErrorCode errorCode)
    {
        ErrorCode = (int)errorCode;
    }

    public int ErrorCode { get; init; }
}

public class StringPropertyChangedEventArgs
{
    public StringPropertyChangedEventArgs(string value)
    {
        Value = value;
    }

    public string Value { get; }
}
