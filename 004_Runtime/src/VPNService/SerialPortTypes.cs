using System;
using System.IO.Ports;

namespace VPNService
{
    /// <summary>
    /// Base of the serial-port services.
    /// </summary>
    internal abstract class SerialPortServiceBase
    {
    }

    internal enum AuthenticationMode
    {
        Password,
        KeyFile,
    }

    internal enum SerialType
    {
        DataOnly,
        DataPortConfigCtrlSignals,
        DataPortConfig,
    }

    internal enum HandshakeMode
    {
        None,
        DTRDSR,
        RequestToSend,
        RequestToSendXOnXOff,
    }

    /// <summary>
    /// Requested virtual serial port: identity and authentication towards the remote end, the
    /// serial type and the port's comm state.
    /// </summary>
    internal sealed class SerialPortControlOptions
    {
        public string PortName { get; set; } = string.Empty;
        public AuthenticationMode AuthenticationMode { get; set; }
        public string Password { get; set; } = string.Empty;
        public string DestinationID { get; set; } = string.Empty;
        public string PublicKey { get; set; } = string.Empty;
        public SerialType SerialType { get; set; }
        public int BaudRate { get; set; }
        public int UDPPort { get; set; }
        public int DataBits { get; set; }
        public Parity Parity { get; set; }
        public int PortBaudRate { get; set; }
        public StopBits StopBits { get; set; }
        public HandshakeMode Handshake { get; set; }
    }

    /// <summary>
    /// A virtual serial port as read back from the service.
    /// </summary>
    internal sealed class SerialPortConfiguration
    {
        public int Identifier { get; set; }
        public string PortName { get; set; } = string.Empty;
        public AuthenticationMode AuthenticationMode { get; set; }
        public SerialType SerialType { get; set; }
        public int BaudRate { get; set; }
        public int UDPPort { get; set; }
        public string CommState { get; set; } = string.Empty;
    }

    /// <summary>
    /// Parameter names and values of the sec.dll connection API. The real names are the vendor
    /// library's; these stand for them by name.
    /// </summary>
    internal static class ConnectionParamString
    {
        public const string IsClientSamePC = "IsClientSamePC";
        public const string ConnectionType = "ConnectionType";
        public const string ConnectionSpeed = "ConnectionSpeed";
        public const string ConnectionSpeedDataOnly = "DataOnly";
        public const string ConnectionSpeedDataPortConfigCtrlSignals = "DataPortConfigCtrlSignals";
        public const string ConnectionSpeedDataPortConfig = "DataPortConfig";
        public const string ConnectionBaudRate = "ConnectionBaudRate";
        public const string ConnectionUDPListenPort = "ConnectionUDPListenPort";
        public const string ConnectionDCB = "ConnectionDCB";
        public const string ConnectionDeviceId = "ConnectionDeviceId";
        public const string SubPortFlag = "SubPort=";
        public const string ConnectionAuthType = "ConnectionAuthType";
        public const string ConnectionAuthTypePassword = "Password";
        public const string ConnectionAuthTypeKeyFile = "KeyFile";
        public const string ConnectionEnabled = "ConnectionEnabled";
        public const string ConnectionKey = "ConnectionKey";
        public const string ConnectionPublicKeyHex = "ConnectionPublicKeyHex";
        public const string ConnectionRemotePassword = "ConnectionRemotePassword";
        public const string ConnectionRemoteClientStart = "ConnectionRemoteClientStart";
        public const string ConnectionStatus = "ConnectionStatus";
    }

    internal static class ErrorMessageResources
    {
        public const string NotInstalled = "The secure serial client service is not installed.";
        public const string SerialPortCreationFailed = "The serial port could not be created.";
        public const string CreateFailed = "The connection could not be created.";
    }

    internal sealed class ServiceException : Exception
    {
        public ServiceException(string message) : base(message)
        {
        }
    }
}
