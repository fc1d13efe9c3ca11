namespace Runtime
{
    /// <summary>
    /// Message ids (byte 1 of a queue message) from and to the HMI runtime's system manager.
    /// </summary>
    internal enum RuntimeSystemManagerIPCMessageEnum : uint
    {
        RHC_DIGITAL_CONNECT = 1,
        RHC_SMS_CONNECT,
        RHC_USER_CONNECT,
        RHC_GET_RUNTIME_VERSION,
        RHC_GET_RUNTIME_VERSION_MAJOR,
        RHC_GET_RUNTIME_VERSION_MINOR,
        RHC_GET_RUNTIME_VERSION_REVISION,
        RHC_GET_RUNTIME_VERSION_BUILD,
        RHC_UPDATE_RUNTIME_OPTIONS,
        RHC_INTERNET_SHARING_CONFIGURATION_UPDATED,
        RHC_VPN_CONFIGURATION_UPDATED,
        RHC_VPN_STATIC_IP_POOL_CONFIGURATION_UPDATED,
        RHC_RENEW_ANONYMOUS_DEVICE_PASSWORD,
        RHC_RESET_DEVICE_IDENTITY,
        RHC_LOG_FILE_EXPORT_REPLY,
        RHC_SERVER_CONNECTION,
        RHC_REQUEST_REBOOT,
    }

    /// <summary>
    /// Message ids of the remote-control module; the values are the HMI runtime's.
    /// </summary>
    internal enum RemoteControlIPCMessageEnum : uint
    {
    }

    /// <summary>
    /// Message ids of the panel-management (PHMI) connector module.
    /// </summary>
    internal enum PhmiUbiquityConnectorIPCMessageEnum : uint
    {
    }

    /// <summary>
    /// Message ids of the alarm-dispatcher connector module.
    /// </summary>
    internal enum AlarmDispatcherUbiquityConnectorIPCMessageEnum : uint
    {
    }
}

internal delegate void MessageHandlerDelegate(Runtime.RemoteControlIPCMessageEnum message, nint data);

internal delegate void AlarmDispatcherHandler(Runtime.AlarmDispatcherUbiquityConnectorIPCMessageEnum message, nint data);
