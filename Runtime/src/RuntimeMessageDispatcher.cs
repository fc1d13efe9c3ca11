/*
 * Receives runtime-system IPC messages from the RHC side and turns each one into an action on the
 * shared AgentController. The constructor registers ReceivedMessageFromRHC with the hub singleton,
 * and the switch routes each message type to one handler. Those handlers decide on connecting or
 * disconnecting by connection policy, and they also apply protocol flags, renew the password,
 * reset identity, reload settings and record export results. Replies such as the version parts and
 * the server-connection message go back through the static SendRuntimeMessage. The data IntPtr
 * carries a plain integer value that each handler casts to uint or int, not a pointer.
 */
using System;
using System.Runtime.Versioning;
using ZENSATIA.Common;
using Runtime;

[SupportedOSPlatform("linux")]
internal sealed class RuntimeMessageDispatcher
{
    private readonly AgentController engine;

    public RuntimeMessageDispatcher(AgentController engine)
    {
        this.engine = engine;

        // Registration comes after engine is assigned, so a message delivered at once already
        // finds the controller in place.
        IpcMessageHub.Instance().AddRuntimeSystemHandler(ReceivedMessageFromRHC);
    }

    // Dostali sme správu z RHC
    private void ReceivedMessageFromRHC(RuntimeSystemManagerIPCMessageEnum message, IntPtr data)
    {
#pragma warning disable CA1508 // Avoid dead conditional code
        // Message types without a case fall through to default and are ignored; both VPN update
        // types share one handler.
        switch (message)
        {
            case RuntimeSystemManagerIPCMessageEnum.RHC_DIGITAL_CONNECT:
                RHC_DIGITAL_CONNECT(data);
                break;
            case RuntimeSystemManagerIPCMessageEnum.RHC_SMS_CONNECT:
                RHC_SMS_CONNECT(data);
                break;
            case RuntimeSystemManagerIPCMessageEnum.RHC_USER_CONNECT:
                RHC_USER_CONNECT(data);
                break;
            case RuntimeSystemManagerIPCMessageEnum.RHC_GET_RUNTIME_VERSION:
                RHC_GET_RUNTIME_VERSION();
                break;

            case RuntimeSystemManagerIPCMessageEnum.RHC_UPDATE_RUNTIME_OPTIONS:
                RHC_UPDATE_RUNTIME_OPTIONS(data);
                break;
            case RuntimeSystemManagerIPCMessageEnum.RHC_INTERNET_SHARING_CONFIGURATION_UPDATED:
                RHC_INTERNET_SHARING_CONFIGURATION_UPDATED(data);
                break;
            case RuntimeSystemManagerIPCMessageEnum.RHC_VPN_CONFIGURATION_UPDATED:
            case RuntimeSystemManagerIPCMessageEnum.RHC_VPN_STATIC_IP_POOL_CONFIGURATION_UPDATED:
                RHC_VPN_CONFIGURATION_UPDATED();
                break;
            case RuntimeSystemManagerIPCMessageEnum.RHC_RENEW_ANONYMOUS_DEVICE_PASSWORD:
                RHC_RENEW_ANONYMOUS_DEVICE_PASSWORD();
                break;
            case RuntimeSystemManagerIPCMessageEnum.RHC_RESET_DEVICE_IDENTITY:
                RHC_RESET_DEVICE_IDENTITY();
                break;
            case RuntimeSystemManagerIPCMessageEnum.RHC_LOG_FILE_EXPORT_REPLY:
                // For this message the pointer-sized value is the reply code itself, narrowed to
                // int.
                RHC_LOG_FILE_EXPORT_REPLY((int)data);
                break;
            default:
                break;
        }
#pragma warning restore CA1508 // Avoid dead conditional code
    }

    private void RHC_DIGITAL_CONNECT(IntPtr data)
    {
        // The flag is stored under every policy, so that the SMS handler in DigitalIOAndSMS mode
        // can later require it; only exactly 1 counts as enabled.
        engine.DIO_connect_enabled = (uint)data == (uint)1;

        if (engine.ConnectionPolicy == AgentController.ConnectionMode.DigitalIOOnly)
        {
            // Under DigitalIOOnly, 1 connects when not connected and 0 disconnects when connected;
            // any other value, for example 2, only clears the flag.
            if (engine.DIO_connect_enabled && !engine.WasConnected)
            {
                engine.Connect();
            }
            else if ((uint)data == (uint)0 && engine.WasConnected)
            {
                engine.Disconnect();
            }
        }

        // Under DigitalIOAndSMS the digital input can only disconnect; connecting is left to the
        // SMS handler, which checks DIO_connect_enabled.
        if (engine.ConnectionPolicy == AgentController.ConnectionMode.DigitalIOAndSMS && (uint)data == (uint)0)
        {
            if (engine.WasConnected)
            {
                engine.Disconnect();
            }
        }
    }

    private void RHC_SMS_CONNECT(IntPtr data)
    {
        // SMS connect messages are ignored unless the policy involves SMS.
        if (engine.ConnectionPolicy != AgentController.ConnectionMode.SMSOnly &&
            engine.ConnectionPolicy != AgentController.ConnectionMode.DigitalIOAndSMS)
        {
            return;
        }

        // Pri uložení správneho nastavenia sa musíme začať pripájať
        if ((uint)data == (uint)1 &&
            (engine.ConnectionPolicy != AgentController.ConnectionMode.DigitalIOAndSMS || engine.DIO_connect_enabled))
        {
            // Example: with SMSOnly, an SMS value of 1 connects; with DigitalIOAndSMS and the
            // digital flag false, the same value does nothing.
            if (!engine.WasConnected)
            {
                engine.Connect();
                return;
            }
        }

        // A value of 0 disconnects under either SMS policy; values other than 0 and 1 change
        // nothing.
        if ((uint)data == (uint)0 && engine.WasConnected)
        {
            engine.Disconnect();
        }
    }

    private void RHC_USER_CONNECT(IntPtr data)
    {
        // A user request bypasses both the policy and WasConnected: 1 connects and any other value
        // disconnects.
        if ((uint)data == (uint)1)
        {
            engine.Connect();
        }
        else
        {
            engine.Disconnect();
        }
    }

    private void RHC_GET_RUNTIME_VERSION()
    {
        // The version is sent as four separate messages in the fixed order major, minor, revision
        // and build, for the receiver to put back together.
        ZENSATIAVersion version = new(VersionInfo.VersionNumber);

        IpcMessageHub.SendRuntimeMessage(RuntimeSystemManagerIPCMessageEnum.RHC_GET_RUNTIME_VERSION_MAJOR, version.Major);
        IpcMessageHub.SendRuntimeMessage(RuntimeSystemManagerIPCMessageEnum.RHC_GET_RUNTIME_VERSION_MINOR, version.Minor);
        IpcMessageHub.SendRuntimeMessage(RuntimeSystemManagerIPCMessageEnum.RHC_GET_RUNTIME_VERSION_REVISION, version.Revision);
        IpcMessageHub.SendRuntimeMessage(RuntimeSystemManagerIPCMessageEnum.RHC_GET_RUNTIME_VERSION_BUILD, version.Build);
    }

    private void RHC_UPDATE_RUNTIME_OPTIONS(IntPtr data)
    {
        // The whole value is handed over as a uint flag set.
        engine.HandleProtocolFlags((uint)data);
    }

    private void RHC_RENEW_ANONYMOUS_DEVICE_PASSWORD()
    {
        engine.RequestPasswordChange();
    }

    private void RHC_RESET_DEVICE_IDENTITY()
    {
        // The stored state is removed before the disconnect request is sent.
        StateFileStore.GetInstance().DeleteState();
        // zmenili sme ID zariadenia, je potrebne sa odpoljiť
        IpcMessageHub.SendRuntimeMessage(RuntimeSystemManagerIPCMessageEnum.RHC_SERVER_CONNECTION, 0);
    }

    private void RHC_INTERNET_SHARING_CONFIGURATION_UPDATED(IntPtr data)
    {
        bool enabled = (uint)data == (uint)1;
        // Settings are reloaded before the server is started or stopped, so that a start uses the
        // new configuration; 1 starts and any other value stops.
        AppConfiguration.GetInstance().LoadSettings();
        if (enabled)
        {
            // Start and stop both go through the same engine member, networkInfo.
            engine.networkInfo.StartServer();
            return;
        }

        engine.networkInfo.StopServer();
    }

    private void RHC_VPN_CONFIGURATION_UPDATED()
    {
        // VPN changes only reload settings here; no reconnect is triggered.
        AppConfiguration.GetInstance().LoadSettings();
    }

    private void RHC_LOG_FILE_EXPORT_REPLY(int message)
    {
        // The reply code is passed unchanged to the controller.
        engine.SetExportResult(message);
    }
}
