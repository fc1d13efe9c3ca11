/*
 * Routes Windows registered messages: DispatchMessage matches an incoming message number against
 * three registered ids and invokes the matching handler chain with wParam converted to that
 * channel's enum, while the Send and Post methods go the other way. One shared instance is created
 * lazily by GetInstance, and each message id is registered on first use and cached in a field.
 * Handlers are multicast delegates, so several subscribers can share a channel and removing one
 * leaves the others attached.
 */
using System.Runtime.Versioning;
using Runtime;
using Serilog;

[SupportedOSPlatform("windows")]
internal sealed class UbiquityIpcDispatcher
{
    private static UbiquityIpcDispatcher? _instance;

    private MessageHandlerDelegate? _onRemoteControl;
    private UbiquityMessageHandler? _onPhmiUbiquityConnector;
    private AlarmDispatcherHandler? _onAlarmDispatcherUbiquityConnector;
    private uint _uiRemoteControlMessage;
    private uint _uiManagerMessage;
    private uint _uiAlarmDispatcherMessage;

    public static UbiquityIpcDispatcher GetInstance()
    {
        _instance ??= new UbiquityIpcDispatcher();
        return _instance;
    }

    public void AddRemoteControlHandler(MessageHandlerDelegate remoteControl)
    {
        // += combines delegates, so adding the same handler twice makes it run twice per message.
        _onRemoteControl += remoteControl;
    }

    public void RemoveRemoteControlHandler(MessageHandlerDelegate remoteControl)
    {
        _onRemoteControl -= remoteControl;
    }

    public void AddPhmiHandler(UbiquityMessageHandler phmiUbiquityConnector)
    {
        _onPhmiUbiquityConnector += phmiUbiquityConnector;
    }

    public void RemovePhmiHandler(UbiquityMessageHandler phmiUbiquityConnector)
    {
        _onPhmiUbiquityConnector -= phmiUbiquityConnector;
    }

    public void AddAlarmHandler(AlarmDispatcherHandler alarmDispatcherUbiquityConnector)
    {
        _onAlarmDispatcherUbiquityConnector += alarmDispatcherUbiquityConnector;
    }

    public void RemoveAlarmHandler(AlarmDispatcherHandler alarmDispatcherUbiquityConnector)
    {
        _onAlarmDispatcherUbiquityConnector -= alarmDispatcherUbiquityConnector;
    }

    public void DispatchMessage(int messageType, nint wParam, nint lParam)
    {
        // Ids come from the shared instance, and reading them registers any id not yet registered;
        // a message that matches none of the three is ignored.
        if (messageType == (int)GetInstance().GetRemoteControlMessageId())
        {
            // wParam is cut to 32 bits and then reinterpreted as the enum; the ?. call does
            // nothing when no handler is attached.
            _onRemoteControl?.Invoke((RemoteControlIPCMessageEnum)(uint)wParam.ToInt32(), lParam);
        }
        else if (messageType == (int)GetInstance().GetPhmiMessageId())
        {
            _onPhmiUbiquityConnector?.Invoke((PhmiUbiquityConnectorIPCMessageEnum)(uint)wParam.ToInt32(), lParam);
        }
        else if (messageType == (int)GetInstance().GetAlarmMessageId())
        {
            _onAlarmDispatcherUbiquityConnector?.Invoke((AlarmDispatcherUbiquityConnectorIPCMessageEnum)(uint)wParam.ToInt32(), lParam);
        }
    }

    public uint GetRemoteControlMessageId()
    {
        // Zero marks a message not yet registered; RegisterWindowMessage also returns zero on
        // failure, so a failed registration is retried on the next call.
        if (_uiRemoteControlMessage == 0)
        {
            _uiRemoteControlMessage = NativeApi.RegisterWindowMessage("REMOTE_CONTROL_MSG");
        }

        return _uiRemoteControlMessage;
    }

    public uint GetPhmiMessageId()
    {
        if (_uiManagerMessage == 0)
        {
            _uiManagerMessage = NativeApi.RegisterWindowMessage("MANAGER_MSG");
        }

        return _uiManagerMessage;
    }

    public uint GetAlarmMessageId()
    {
        if (_uiAlarmDispatcherMessage == 0)
        {
            _uiAlarmDispatcherMessage = NativeApi.RegisterWindowMessage("ALARM_DISPATCHER_MSG");
        }

        return _uiAlarmDispatcherMessage;
    }

    /// <summary>
    /// A constant protocol number that does not depend on any instance.
    /// </summary>
    public static uint GetProtocolVersion()
    {
        return 3;
    }

    private static nint Handle()
    {
        // Finds a top-level window by its class name UBIQUITY BASIC; zero means no such window is
        // open.
        return NativeApi.FindWindow("UBIQUITY BASIC", string.Empty);
    }

    public void PostRemoteControlMessage(nint hwnd, RemoteControlIPCMessageEnum message, nint arg)
    {
        Log.Logger.Verbose("Post " + message + " : " + arg.ToInt32());
        // Uses SendMessage with the caller's window handle, the message enum as wParam and arg as
        // lParam.
        NativeApi.SendMessage(hwnd, GetRemoteControlMessageId(), (nint)(uint)message, arg);
    }

    public void SendRemoteControlMessage(RemoteControlIPCMessageEnum message, nint arg)
    {
        Log.Logger.Verbose("Send " + message + " : " + arg.ToInt32());
        NativeApi.SendMessage(WindowsSessionHelper.MaxBufferLength, GetRemoteControlMessageId(), (nint)(uint)message, arg);
    }

    public void SendRemoteControlMessage(RemoteControlIPCMessageEnum message)
    {
        // Convenience overload that sends a zero argument.
        SendRemoteControlMessage(message, nint.Zero);
    }

    public nint SendPhmiMessage(PhmiUbiquityConnectorIPCMessageEnum message, nint parameter)
    {
        var hwnd = Handle();
        // With no target window, nothing is sent and zero comes back, which callers cannot tell
        // apart from a zero reply.
        if (hwnd == nint.Zero)
        {
            return nint.Zero;
        }

        return NativeApi.SendMessage(hwnd, GetPhmiMessageId(), (nint)(uint)message, parameter);
    }

    public nint PostPhmiMessage(PhmiUbiquityConnectorIPCMessageEnum message, nint parameter)
    {
        var hwnd = Handle();
        if (hwnd == nint.Zero)
        {
            return nint.Zero;
        }

        // Uses the same window lookup as SendPhmiMessage, but goes through
        // NativeApi.SendMessageTimeout instead of SendMessage.
        return NativeApi.SendMessageTimeout(hwnd, GetPhmiMessageId(), (nint)(uint)message, parameter);
    }

    public nint SendAlarmMessage(AlarmDispatcherUbiquityConnectorIPCMessageEnum message, nint parameter)
    {
        return NativeApi.SendMessage(WindowsSessionHelper.MaxBufferLength, GetAlarmMessageId(), (nint)(uint)message, parameter);
    }
}
