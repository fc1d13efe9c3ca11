/*
 * Routes inter-process messages from the POSIX message bus to one of four callback chains, chosen
 * by source module id, and sends runtime-system messages out on a fixed queue. A lazily created
 * single instance starts listening in its constructor, so the first Instance() call is what wires
 * the hub to the bus. Subscribers add and remove callbacks with lock-free compare-and-swap loops,
 * and Dispatch reads each chain once before invoking it. A static flag cleared by Disable() makes
 * both Dispatch and SendRuntimeMessage do nothing, and this class never sets it back.
 */
using Runtime;
using Serilog;
using System;
using System.Runtime.Versioning;
using System.Threading;

[SupportedOSPlatform("linux")]
internal sealed class IpcMessageHub
{
    private MessageHandlerDelegate? onRemoteControlMessageCb; //固定的进程间消息回调
    private RuntimeMessageHandler? onRSMMessageCb; //固定的进程间消息回调
    private UbiquityMessageHandler? onPhmiUbiquityCnntorMessageCb; //无线连接器固定的进程间消息回调
    private AlarmDispatcherHandler? onAlarmUbiqCnntorMessageCb; //AlarmUbiqCnntor固定的进程间消息回调
    private static IpcMessageHub? sInstance = null;
    /// <summary>
    /// Starts true. Once Disable() clears it, inbound messages are dropped and SendRuntimeMessage
    /// returns 0 without sending.
    /// </summary>
    private static bool mIs64Bit = true;
    // Incoming queue messages carry the source module id in byte 0 and the message id in byte 1.
    private IpcMessageHub() => PosixMessageBus.GetInstance().Listen((type, messageId, param) => Dispatch((int)type, messageId, param));
    /// <summary>
    /// Returns the shared hub, constructing it on first use. Construction also registers the bus
    /// listener, so no messages are dispatched before this is called.
    /// </summary>
    public static IpcMessageHub Instance()
    {
        if (sInstance == null)
        {
            sInstance = new IpcMessageHub();
        }
        return sInstance;
    }
    public static void Disable()
    {
        mIs64Bit = false;
    }
    /// <summary>
    /// Combines the callback into the chain, then stores it only if the field still holds the value
    /// that was read. If another thread changed the field in between, the loop rereads and
    /// recombines, so no concurrent add or remove is lost. Every Add and Remove method below
    /// follows the same pattern.
    /// </summary>
    public void AddRemoteControlHandler(MessageHandlerDelegate callback)
    {
        MessageHandlerDelegate? prevHandler;
        MessageHandlerDelegate? newHandler;
        do
        {
            prevHandler = onRemoteControlMessageCb;
            newHandler = (MessageHandlerDelegate?)Delegate.Combine(prevHandler, callback);
        } while (Interlocked.CompareExchange(ref onRemoteControlMessageCb, newHandler, prevHandler) != prevHandler);
    }
    /// <summary>
    /// Delegate.Remove drops the last matching occurrence. Removing a callback that was never added
    /// leaves the chain unchanged, and removing the only one leaves the field null.
    /// </summary>
    public void RemoveRemoteControlHandler(MessageHandlerDelegate callback)
    {
        MessageHandlerDelegate? prevHandler;
        MessageHandlerDelegate? newHandler;
        do
        {
            prevHandler = onRemoteControlMessageCb;
            newHandler = (MessageHandlerDelegate?)Delegate.Remove(prevHandler, callback);
        } while (Interlocked.CompareExchange(ref onRemoteControlMessageCb, newHandler, prevHandler) != prevHandler);
    }

    public void AddRuntimeSystemHandler(RuntimeMessageHandler callback)
    {
        RuntimeMessageHandler? prevHandler;
        RuntimeMessageHandler? newHandler;
        do
        {
            prevHandler = onRSMMessageCb;
            newHandler = (RuntimeMessageHandler?)Delegate.Combine(prevHandler, callback);
        } while (Interlocked.CompareExchange(ref onRSMMessageCb, newHandler, prevHandler) != prevHandler);
    }
    public void RemoveRuntimeSystemHandler(RuntimeMessageHandler callback)
    {
        RuntimeMessageHandler? prevHandler;
        RuntimeMessageHandler? newHandler;
        do
        {
            prevHandler = onRSMMessageCb;
            newHandler = (RuntimeMessageHandler?)Delegate.Remove(prevHandler, callback);
        } while (Interlocked.CompareExchange(ref onRSMMessageCb, newHandler, prevHandler) != prevHandler);
    }

    public void AddPhmiUbiquityHandler(UbiquityMessageHandler callback)
    {
        UbiquityMessageHandler? prevHandler;
        UbiquityMessageHandler? newHandler;
        do
        {
            prevHandler = onPhmiUbiquityCnntorMessageCb;
            newHandler = (UbiquityMessageHandler?)Delegate.Combine(prevHandler, callback);
        } while (Interlocked.CompareExchange(ref onPhmiUbiquityCnntorMessageCb, newHandler, prevHandler) != prevHandler);
    }

    public void RemovePhmiUbiquityHandler(UbiquityMessageHandler callback)
    {
        UbiquityMessageHandler? prevHandler;
        UbiquityMessageHandler? newHandler;
        do
        {
            prevHandler = onPhmiUbiquityCnntorMessageCb;
            newHandler = (UbiquityMessageHandler?)Delegate.Remove(prevHandler, callback);
        } while (Interlocked.CompareExchange(ref onPhmiUbiquityCnntorMessageCb, newHandler, prevHandler) != prevHandler);
    }

    public void AddAlarmDispatcherHandler(AlarmDispatcherHandler callback)
    {
        AlarmDispatcherHandler? prevHandler;
        AlarmDispatcherHandler? newHandler;
        do
        {
            prevHandler = onAlarmUbiqCnntorMessageCb;
            newHandler = (AlarmDispatcherHandler?)Delegate.Combine(prevHandler, callback);
        } while (Interlocked.CompareExchange(ref onAlarmUbiqCnntorMessageCb, newHandler, prevHandler) != prevHandler);
    }

    public void RemoveAlarmDispatcherHandler(AlarmDispatcherHandler callback)
    {
        AlarmDispatcherHandler? prevHandler;
        AlarmDispatcherHandler? newHandler;
        do
        {
            prevHandler = onAlarmUbiqCnntorMessageCb;
            newHandler = (AlarmDispatcherHandler?)Delegate.Remove(prevHandler, callback);
        } while (Interlocked.CompareExchange(ref onAlarmUbiqCnntorMessageCb, newHandler, prevHandler) != prevHandler);
    }

    /// <summary>
    /// Picks a chain by comparing the source id with the fixed ids (1 remote control, 3 runtime
    /// system, 2 ubiquity, 4 alarm) and casts the message id to that chain's enum. An id matching
    /// none of these is ignored. For example, srcModuleID 2 with messageId 5 invokes the ubiquity
    /// callbacks with value 5 of PhmiUbiquityConnectorIPCMessageEnum and the raw param.
    /// </summary>
    public void Dispatch(int srcModuleID, nint messageId, nint param)
    {
        if (!mIs64Bit)
        {
            return;
        }
        int moduleId = srcModuleID;
        // The int is compared with a uint, so both are widened to long. A negative source id
        // therefore matches no module.
        if (moduleId == Instance().RemoteControlMessageId())
        {
            // The null-conditional call reads the field once. A message with no registered
            // callback is skipped, and a removal that happens after the read cannot null the chain
            // before it is invoked.
            onRemoteControlMessageCb?.Invoke((RemoteControlIPCMessageEnum)messageId.ToInt32(), param);
            return;
        }

        if (moduleId == RuntimeSystemId())
        {
            onRSMMessageCb?.Invoke((RuntimeSystemManagerIPCMessageEnum)messageId.ToInt32(), param);
            return;
        }

        if (moduleId == Instance().PhmiUbiquityId())
        {
            onPhmiUbiquityCnntorMessageCb?.Invoke((PhmiUbiquityConnectorIPCMessageEnum)messageId.ToInt32(), param);
            return;
        }

        if (moduleId == Instance().AlarmDispatcherId())
        {
            onAlarmUbiqCnntorMessageCb?.Invoke((AlarmDispatcherUbiquityConnectorIPCMessageEnum)messageId.ToInt32(), param);
            return;
        }
    }

    /// <summary>
    /// These are the fixed source module ids Dispatch compares against. The runtime-system id is
    /// static because SendRuntimeMessage also stamps it on outgoing messages.
    /// </summary>
    public uint RemoteControlMessageId()
    {
        return 0x00000001;
    }

    public uint PhmiUbiquityId()
    {
        return 0x00000002;
    }

    public uint AlarmDispatcherId()
    {
        return 0x00000004;
    }

    public static uint RuntimeSystemId()
    {
        return 0x00000003;
    }

    /// <summary>
    /// Posts to the runtime core queue with the runtime-system id as the type and the enum value
    /// widened through uint. Returns 1 after Send2 returns, or 0 without sending when disabled.
    /// </summary>
    public static nint SendRuntimeMessage(RuntimeSystemManagerIPCMessageEnum mid, nint param)
    {
        if (!mIs64Bit)
        {
            return 0;
        }
        PosixMessageBus.GetInstance().Send2("/com.zallanex-electric.elbevia.ubiquity.runtimecore",
                                RuntimeSystemId(),
                                (nint)(uint)mid,
                                param);
        return 1;
    }

    /// <summary>
    /// Forwards unchanged to SendRuntimeMessage, so it shares the disabled check and the return
    /// value.
    /// </summary>
    public static nint RelayRuntimeMessage(RuntimeSystemManagerIPCMessageEnum messageEnum, nint param)
    {
        RuntimeSystemManagerIPCMessageEnum message = messageEnum;
        nint wParam = param;
        return SendRuntimeMessage(message, wParam);
    }
}
