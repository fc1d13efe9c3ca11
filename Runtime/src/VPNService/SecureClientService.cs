/*
 * Wraps a native library, loaded through P/Invoke from sec.dll, that manages secured serial-port
 * connections hosted by a Windows service with the same name as this class. Each public operation
 * follows one pattern: make sure the service process is running, attach to it with ConnectService,
 * call the native functions, and detach in a finally block; only the two removal operations also
 * stop the service afterwards. Connections are found by the port name stored in their
 * ConnectionType parameter, so SetCommonParameters and GetConnectionIdentifier must agree on that
 * parameter. Parameters travel as name/value object pairs through sec_GetParam and sec_SetParam.
 * Creating a connection ends by polling until its status is applied or the remote client reports
 * start.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.ServiceProcess;
using System.Threading;
using Microsoft.Win32;

namespace VPNService
{
    /// <summary>
    /// Operations on the native connection store; Configure and RemoveSerialPort are instance
    /// methods but use only the static helpers below.
    /// </summary>
    [SupportedOSPlatform("windows")]
    internal sealed class SecureClientService : SerialPortServiceBase
    {
        /// <summary>
        /// These numeric values are passed straight to sec_CreateConnection, and are compared
        /// against the IsClientSamePC value read back when a configuration is rebuilt.
        /// </summary>
        private enum enumSecurityConnectionAuthType
        {
            SEC_CONN_PASSWORD = 0,
            SEC_CONN_KEYFILE = 1
        }

        /// <summary>
        /// Coarse status buckets produced by GetEnumConnectionStatus from the raw status integer;
        /// only SEC_CONN_STATUS_APPLY ends the wait in WaitForAppliedStatus.
        /// </summary>
        private enum enumConnectionStatus
        {
            SEC_CONN_STATUS_CREATE = 0,
            SEC_CONN_STATUS_APPLY = 1,
            SEC_CONN_STATUS_STOP = 2
        }

        [DllImport("sec.dll", EntryPoint = "sec_GetLastError", CharSet = CharSet.Unicode)]
        private static extern int sec_GetLastError();

        /// <summary>
        /// Parameters typed ref object are marshalled as VARIANT pointers by default, so callers
        /// box the value they pass and read back whatever boxed value the library writes.
        /// ConnectService passes the service name here.
        /// </summary>
        [DllImport("sec.dll", EntryPoint = "sec_ConnectService", CharSet = CharSet.Unicode)]
        private static extern bool sec_ConnectService(ref object value);

        [DllImport("sec.dll", EntryPoint = "sec_DisconnectService", CharSet = CharSet.Unicode)]
        private static extern bool sec_DisconnectService();

        /// <summary>
        /// On success the library writes an array of boxed connection identifiers into value;
        /// callers check that the result is an array before casting each element to int.
        /// </summary>
        [DllImport("sec.dll", EntryPoint = "sec_GetConnectionsList", CharSet = CharSet.Unicode)]
        private static extern bool sec_GetConnectionsList(ref object value);

        /// <summary>
        /// On success the new identifier is written through connectionIdentifier, which callers
        /// seed with -1.
        /// </summary>
        [DllImport("sec.dll", EntryPoint = "sec_CreateConnection", CharSet = CharSet.Unicode)]
        private static extern bool sec_CreateConnection(enumSecurityConnectionAuthType securityAuthType, ref int connectionIdentifier);

        [DllImport("sec.dll", EntryPoint = "sec_DeleteAllConnections", CharSet = CharSet.Unicode)]
        private static extern bool sec_DeleteAllConnections();

        [DllImport("sec.dll", EntryPoint = "sec_DeleteConnection", CharSet = CharSet.Unicode)]
        private static extern bool sec_DeleteConnection(int connectionIdentifier);

        /// <summary>
        /// Registers a configured connection with the running service; when this returns false,
        /// callers delete the connection.
        /// </summary>
        [DllImport("sec.dll", EntryPoint = "sec_AddConnectionService", CharSet = CharSet.Unicode)]
        private static extern bool sec_AddConnectionService(int connectionIdentifier);

        /// <summary>
        /// Called before each status read so that the following sec_GetParam sees a refreshed
        /// status.
        /// </summary>
        [DllImport("sec.dll", EntryPoint = "sec_UpdateConnectionStatus", CharSet = CharSet.Unicode)]
        private static extern bool sec_UpdateConnectionStatus(int connectionIdentifier);

        [DllImport("sec.dll", EntryPoint = "sec_GetParam", CharSet = CharSet.Unicode)]
        private static extern bool sec_GetParam(int connectionIdentifier, ref object paramString, ref object paramValue);

        [DllImport("sec.dll", EntryPoint = "sec_SetParam", CharSet = CharSet.Unicode)]
        private static extern bool sec_SetParam(int connectionIdentifier, ref object paramString, ref object paramValue);

        [DllImport("sec.dll", EntryPoint = "sec_ApplyConnection", CharSet = CharSet.Unicode)]
        private static extern bool sec_ApplyConnection(int connectionIdentifier);

        /// <summary>
        /// Used both as the Windows service name for ServiceController and as the value handed to
        /// sec_ConnectService.
        /// </summary>
        public static readonly string Name = nameof(SecureClientService);

        /// <summary>
        /// Milliseconds allowed for each ServiceController.WaitForStatus call; if the status is not
        /// reached in that time, WaitForStatus throws System.ServiceProcess.TimeoutException.
        /// </summary>
        public static readonly int Timeout = 20000;

        /// <summary>
        /// Reads the DWORD IsInstalled under HKLM\SOFTWARE\&lt;company&gt;\&lt;product&gt;\Service.
        /// A missing key, a missing value (which defaults to 0) or any value other than 1 gives
        /// false. Any exception, including a failed cast of a non-integer value, also becomes
        /// false.
        /// </summary>
        public static bool IsInstalled()
        {
            try
            {
                Microsoft.Win32.RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + BrandingResources.AppResources.CompanyName + @"\" + BrandingResources.AppResources.ProductName + @"\Service");
                return key != null && (int)key.GetValue("IsInstalled", 0) == 1;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns every serial port name the system reports through SerialPort.GetPortNames,
        /// unfiltered, as a mutable list.
        /// </summary>
        public static List<string> GetCommPortNames()
        {
            List<string> commPortList = new List<string>();

            commPortList.AddRange(SerialPort.GetPortNames());

            return commPortList;
        }

        /// <summary>
        /// Replaces any existing connection for options.PortName with a new one built from options.
        /// Throws ServiceException with NotInstalled if the registry flag is not set.
        /// </summary>
        public void Configure(SerialPortControlOptions options)
        {
            if (!IsInstalled())
            {
                throw new ServiceException(ErrorMessageResources.NotInstalled);
            }

            // Makes two attempts in total; each one starts the service, reattaches, deletes any
            // connection with the same port name and recreates it. An exception from any step is
            // swallowed so the next attempt runs, and after two failures SerialPortCreationFailed
            // is thrown.
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    StartServiceProcess();
                    ConnectService();

                    // Returns -1 when no connection carries this port name, and in that case
                    // nothing is deleted.
                    int connectionId = GetConnectionIdentifier(options.PortName);
                    DeleteIfConnectionExists(connectionId);

                    if (CreateAndApplyConnection(options))
                    {
                        return;
                    }
                }
                catch
                {
                }
                finally
                {
                    // Detaches after every attempt, successful or not, but leaves the service
                    // process running.
                    DisconnectService();
                }
            }

            throw new ServiceException(ErrorMessageResources.SerialPortCreationFailed);
        }

        /// <summary>
        /// Unlike Configure, this lets exceptions propagate to the caller; the finally block still
        /// detaches and then stops the service.
        /// </summary>
        public void RemoveSerialPort(string name)
        {
            try
            {
                StartServiceProcess();
                ConnectService();

                int connectionId = GetConnectionIdentifier(name);

                DeleteIfConnectionExists(connectionId);
            }
            finally
            {
                DisconnectService();
                StopServiceProcess();
            }
        }

        /// <summary>
        /// Deletes every connection known to the service, then detaches and stops the service even
        /// if the deletion threw.
        /// </summary>
        public static void RemoveAllSerialPorts()
        {
            try
            {
                StartServiceProcess();
                ConnectService();

                DeleteAllConnections();
            }
            finally
            {
                DisconnectService();
                StopServiceProcess();
            }
        }

        /// <summary>
        /// True when some connection's ConnectionType parameter equals connectionName; the service
        /// is left running afterwards.
        /// </summary>
        public static bool ContainsConnection(string connectionName)
        {
            try
            {
                StartServiceProcess();
                ConnectService();

                bool result = GetConnectionIdentifier(connectionName) >= 0;
                return result;
            }
            finally
            {
                DisconnectService();
            }
        }

        /// <summary>
        /// Returns one SerialPortConfiguration per connection identifier the service reports, and
        /// leaves the service running.
        /// </summary>
        public static List<SerialPortConfiguration> GetAvailableConfigurations()
        {
            try
            {
                StartServiceProcess();
                ConnectService();

                var availableConfigurations = new List<SerialPortConfiguration>();
                // Seeded with a boxed 0; on success the library replaces it with an array of boxed
                // identifiers. An empty or non-array result gives an empty list.
                object value = 0;
                if (sec_GetConnectionsList(ref value) && value != null && value.GetType().IsArray)
                {
                    foreach (object? obj in (object[])value)
                    {
                        // Unboxing needs each element to be a boxed int; any other element type
                        // throws InvalidCastException.
                        int id = (int)obj;
                        availableConfigurations.Add(GetVPNSerialPortConfiguration(id));
                    }
                }

                return availableConfigurations;
            }
            finally
            {
                DisconnectService();
            }
        }

        /// <summary>
        /// Rebuilds a configuration by reading each parameter back through sec_GetParam, reusing
        /// one value variable for every read. The auth mode comes from the IsClientSamePC
        /// parameter: SEC_CONN_KEYFILE (1) gives KeyFile and any other value gives Password.
        /// </summary>
        private static SerialPortConfiguration GetVPNSerialPortConfiguration(int identifier)
        {
            bool isSucceeded = true;
            SerialPortConfiguration configuration = new SerialPortConfiguration
            {
                Identifier = identifier
            };
            object value = 0;

            object paramString = ConnectionParamString.IsClientSamePC;
            isSucceeded &= sec_GetParam(identifier, ref paramString, ref value);

            if ((enumSecurityConnectionAuthType)value == enumSecurityConnectionAuthType.SEC_CONN_KEYFILE)
            {
                configuration.AuthenticationMode = AuthenticationMode.KeyFile;
            }
            else
            {
                configuration.AuthenticationMode = AuthenticationMode.Password;
            }

            // ConnectionType holds the port name written by SetCommonParameters.
            paramString = ConnectionParamString.ConnectionType;
            isSucceeded &= sec_GetParam(identifier, ref paramString, ref value);
            configuration.PortName = (string)value;

            paramString = ConnectionParamString.ConnectionSpeed;
            isSucceeded &= sec_GetParam(identifier, ref paramString, ref value);
            // Reverses the SerialType mapping in SetCommonParameters; an unrecognised string
            // leaves SerialType at its default and clears isSucceeded.
            if ((string)value == ConnectionParamString.ConnectionSpeedDataOnly)
            {
                configuration.SerialType = SerialType.DataOnly;
            }
            else if ((string)value == ConnectionParamString.ConnectionSpeedDataPortConfigCtrlSignals)
            {
                configuration.SerialType = SerialType.DataPortConfigCtrlSignals;
            }
            else if ((string)value == ConnectionParamString.ConnectionSpeedDataPortConfig)
            {
                configuration.SerialType = SerialType.DataPortConfig;
            }
            else
            {
                isSucceeded = false;
            }

            // BaudRate and UDPPort must come back as boxed ints for these casts to succeed.
            paramString = ConnectionParamString.ConnectionBaudRate;
            isSucceeded &= sec_GetParam(identifier, ref paramString, ref value);
            configuration.BaudRate = (int)value;

            paramString = ConnectionParamString.ConnectionUDPListenPort;
            isSucceeded &= sec_GetParam(identifier, ref paramString, ref value);
            configuration.UDPPort = (int)value;

            // ConnectionDCB holds the text produced by BuildCommStateString.
            paramString = ConnectionParamString.ConnectionDCB;
            isSucceeded &= sec_GetParam(identifier, ref paramString, ref value);
            configuration.CommState = (string)value;
            return configuration;
        }

        /// <summary>
        /// Any mode other than Password takes the key-file path, not only KeyFile.
        /// </summary>
        private static bool CreateAndApplyConnection(SerialPortControlOptions configuration)
        {
            SerialPortControlOptions options = configuration;
            if (options.AuthenticationMode != AuthenticationMode.Password)
            {
                return CreateKeyFileConnection(options);
            }
            else
            {
                return CreatePasswordConnection(options);
            }
        }

        /// <summary>
        /// Creates a password-authenticated connection, sets its parameters in order, registers it
        /// and waits for the applied status. False means creation or registration failed, or the
        /// status did not reach applied within the polling window.
        /// </summary>
        private static bool CreatePasswordConnection(SerialPortControlOptions options)
        {
            int connectionIdentifier = -1;

            if (!sec_CreateConnection(enumSecurityConnectionAuthType.SEC_CONN_PASSWORD, ref connectionIdentifier))
            {
                return false;
            }

            object paramString = 0;
            object paramValue = 0;

            paramString = ConnectionParamString.ConnectionDeviceId;
            // The device identifier is the port name prefixed with SubPortFlag, while
            // CreateKeyFileConnection uses a "DeviceId=" prefix.
            paramValue = ConnectionParamString.SubPortFlag + options.PortName;
            sec_SetParam(connectionIdentifier, ref paramString, ref paramValue);

            paramString = ConnectionParamString.ConnectionAuthType;
            paramValue = ConnectionParamString.ConnectionAuthTypePassword;
            sec_SetParam(connectionIdentifier, ref paramString, ref paramValue);

            paramString = ConnectionParamString.ConnectionEnabled;
            paramValue = 1;
            sec_SetParam(connectionIdentifier, ref paramString, ref paramValue);

            // In password mode the PublicKey option is stored under the ConnectionKey parameter.
            paramString = ConnectionParamString.ConnectionKey;
            paramValue = options.PublicKey;
            sec_SetParam(connectionIdentifier, ref paramString, ref paramValue);

            SetCommonParameters(connectionIdentifier, options);

            // If registration fails, the connection just created is deleted so that no
            // unregistered entry stays in the store.
            if (!sec_AddConnectionService(connectionIdentifier))
            {
                sec_DeleteConnection(connectionIdentifier);
                return false;
            }

            return WaitForAppliedStatus(connectionIdentifier);
        }

        /// <summary>
        /// Follows the same sequence as CreatePasswordConnection, but success is judged by the
        /// remote client start flag rather than the applied status.
        /// </summary>
        private static bool CreateKeyFileConnection(SerialPortControlOptions options)
        {
            int connectionIdentifier = -1;

            if (!sec_CreateConnection(enumSecurityConnectionAuthType.SEC_CONN_KEYFILE, ref connectionIdentifier))
            {
                return false;
            }

            object paramString = 0;
            object paramValue = 0;

            paramString = ConnectionParamString.ConnectionDeviceId;
            paramValue = "DeviceId=" + options.PortName;
            sec_SetParam(connectionIdentifier, ref paramString, ref paramValue);

            paramString = ConnectionParamString.ConnectionAuthType;
            paramValue = ConnectionParamString.ConnectionAuthTypeKeyFile;
            sec_SetParam(connectionIdentifier, ref paramString, ref paramValue);

            // The key is sent as an array holding a single {DestinationID, PublicKey} pair.
            paramString = ConnectionParamString.ConnectionPublicKeyHex;
            paramValue = new object[] { new object[] { options.DestinationID, options.PublicKey } };
            sec_SetParam(connectionIdentifier, ref paramString, ref paramValue);

            SetCommonParameters(connectionIdentifier, options);

            if (!sec_AddConnectionService(connectionIdentifier))
            {
                sec_DeleteConnection(connectionIdentifier);
                return false;
            }

            return WaitForRemoteClientStart(connectionIdentifier);
        }

        /// <summary>
        /// Writes the parameters shared by both auth types. ConnectionType receives the port name,
        /// which is the field GetConnectionIdentifier matches on, so changing it changes how
        /// existing connections are found.
        /// </summary>
        private static void SetCommonParameters(int connectionIdentifier, SerialPortControlOptions options)
        {
            object paramString = 0;
            object paramValue = 0;

            paramString = ConnectionParamString.ConnectionType;
            paramValue = options.PortName;
            sec_SetParam(connectionIdentifier, ref paramString, ref paramValue);

            paramString = ConnectionParamString.ConnectionSpeed;
            // DataPortConfig is the fallback for any SerialType other than the two explicit ones.
            if (options.SerialType == SerialType.DataOnly)
            {
                paramValue = ConnectionParamString.ConnectionSpeedDataOnly;
            }
            else if (options.SerialType == SerialType.DataPortConfigCtrlSignals)
            {
                paramValue = ConnectionParamString.ConnectionSpeedDataPortConfigCtrlSignals;
            }
            else
            {
                paramValue = ConnectionParamString.ConnectionSpeedDataPortConfig;
            }

            sec_SetParam(connectionIdentifier, ref paramString, ref paramValue);

            paramString = ConnectionParamString.ConnectionBaudRate;
            paramValue = options.BaudRate;
            sec_SetParam(connectionIdentifier, ref paramString, ref paramValue);

            paramString = ConnectionParamString.ConnectionUDPListenPort;
            paramValue = options.UDPPort;
            sec_SetParam(connectionIdentifier, ref paramString, ref paramValue);

            paramString = ConnectionParamString.ConnectionDCB;
            paramValue = BuildCommStateString(options);
            sec_SetParam(connectionIdentifier, ref paramString, ref paramValue);

            paramString = ConnectionParamString.ConnectionRemotePassword;
            paramValue = options.Password;
            sec_SetParam(connectionIdentifier, ref paramString, ref paramValue);
        }

        /// <summary>
        /// Polls up to 100 times, sleeping 100 ms after each miss, so it gives up after roughly 10
        /// seconds plus the time spent in native calls. Returns true as soon as the status maps to
        /// SEC_CONN_STATUS_APPLY.
        /// </summary>
        private static bool WaitForAppliedStatus(int connectionIdentifier)
        {
            object paramString = 0;
            object paramValue = 0;

            for (int index = 0; index < 100; index++)
            {
                sec_UpdateConnectionStatus(connectionIdentifier);
                paramString = ConnectionParamString.ConnectionStatus;
                // paramValue starts as a boxed 0, which maps to SEC_CONN_STATUS_CREATE and keeps
                // the loop polling.
                sec_GetParam(connectionIdentifier, ref paramString, ref paramValue);

                enumConnectionStatus connectionStatus = GetEnumConnectionStatus(paramValue);

                if (connectionStatus == enumConnectionStatus.SEC_CONN_STATUS_APPLY)
                {
                    return true;
                }

                Thread.Sleep(100);
            }

            return false;
        }

        /// <summary>
        /// Maps the raw status: null gives STOP, 0 gives CREATE, 1 or 2 give APPLY, and 3, 4 or any
        /// other integer give STOP. The value must be a boxed int, or the unboxing cast throws
        /// InvalidCastException. Example: a raw 2 returns SEC_CONN_STATUS_APPLY, which ends
        /// WaitForAppliedStatus.
        /// </summary>
        private static enumConnectionStatus GetEnumConnectionStatus(object value)
        {
            if (value == null)
            {
                return enumConnectionStatus.SEC_CONN_STATUS_STOP;
            }

            switch ((int)value)
            {
                case 0:
                    return enumConnectionStatus.SEC_CONN_STATUS_CREATE;

                case 1:
                case 2:
                    return enumConnectionStatus.SEC_CONN_STATUS_APPLY;

                case 3:
                case 4:
                    return enumConnectionStatus.SEC_CONN_STATUS_STOP;

                default:
                    return enumConnectionStatus.SEC_CONN_STATUS_STOP;
            }
        }

        /// <summary>
        /// Uses the same 100 × 100 ms polling as WaitForAppliedStatus and stops early once
        /// ConnectionRemoteClientStart reads back as the integer 1; null or any other value keeps
        /// it polling.
        /// </summary>
        private static bool WaitForRemoteClientStart(int connectionIdentifier)
        {
            object paramString = 0;
            object paramValue = 0;

            for (int index = 0; index < 100; index++)
            {
                sec_UpdateConnectionStatus(connectionIdentifier);
                paramString = ConnectionParamString.ConnectionRemoteClientStart;
                sec_GetParam(connectionIdentifier, ref paramString, ref paramValue);

                if (paramValue is not null && (int)paramValue == 1)
                {
                    return true;
                }

                Thread.Sleep(100);
            }

            return false;
        }

        private static void DeleteAllConnections()
        {
            sec_DeleteAllConnections();
        }

        /// <summary>
        /// Negative identifiers, such as the -1 that GetConnectionIdentifier returns when nothing
        /// matched, are ignored.
        /// </summary>
        private static void DeleteIfConnectionExists(int connectionId)
        {
            if (connectionId >= 0)
            {
                sec_DeleteConnection(connectionId);
            }
        }

        /// <summary>
        /// Tries to attach up to 100 times, pausing 100 ms after each failure. The counter reaches
        /// 100 only when every attempt failed, which raises ServiceException with CreateFailed; a
        /// success breaks out with a smaller count.
        /// </summary>
        private static void ConnectService()
        {
            int retryCount = 0;

            while (retryCount < 100)
            {
                // Boxed afresh on each attempt because the native call can overwrite it through
                // the ref parameter.
                object result = SecureClientService.Name;
                if (sec_ConnectService(ref result))
                {
                    break;
                }

                Thread.Sleep(100);
                retryCount++;
            }

            if (retryCount == 100)
            {
                throw new ServiceException(ErrorMessageResources.CreateFailed);
            }
        }

        private static void DisconnectService()
        {
            sec_DisconnectService();
        }

        /// <summary>
        /// Brings the service to Running from its current state, then waits up to Timeout for
        /// Running. A stopping service is first waited to Stopped and then started, a pausing one
        /// is waited to Paused and then continued, and a pending start or continue only waits. A
        /// service that is already Running returns without waiting.
        /// </summary>
        private static void StartServiceProcess()
        {
            ServiceController requesterController = new ServiceController(Name);

            switch (requesterController.Status)
            {
                case ServiceControllerStatus.Running:
                    return;
                case ServiceControllerStatus.Stopped:
                    requesterController.Start();
                    break;
                case ServiceControllerStatus.StopPending:
                    requesterController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(Timeout));
                    requesterController.Start();
                    break;
                case ServiceControllerStatus.PausePending:
                    requesterController.WaitForStatus(ServiceControllerStatus.Paused, TimeSpan.FromMilliseconds(Timeout));
                    requesterController.Continue();
                    break;
                case ServiceControllerStatus.ContinuePending:
                case ServiceControllerStatus.StartPending:
                    break;
                default:
                    break;
            }

            requesterController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(Timeout));
        }

        /// <summary>
        /// Works like StartServiceProcess in reverse: a pending start or continue is waited to
        /// Running, and a pending pause to Paused, before Stop is sent. The final wait for Stopped
        /// is skipped only when the service is already stopped.
        /// </summary>
        private static void StopServiceProcess()
        {
            ServiceController requesterController = new ServiceController(Name);

            switch (requesterController.Status)
            {
                case ServiceControllerStatus.Stopped:
                    return;
                case ServiceControllerStatus.Running:
                    requesterController.Stop();
                    break;
                case ServiceControllerStatus.StartPending:
                case ServiceControllerStatus.ContinuePending:
                    requesterController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(Timeout));
                    requesterController.Stop();
                    break;
                case ServiceControllerStatus.PausePending:
                    requesterController.WaitForStatus(ServiceControllerStatus.Paused, TimeSpan.FromMilliseconds(Timeout));
                    requesterController.Stop();
                    break;
                case ServiceControllerStatus.StopPending:
                    break;
                default:
                    break;
            }

            requesterController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(Timeout));
        }

        /// <summary>
        /// Walks the connection list and returns the first identifier whose ConnectionType
        /// parameter, converted with ToString, equals connectionName exactly (case-sensitive).
        /// Returns -1 when the list call fails, the result is not an array, or nothing matches.
        /// </summary>
        private static int GetConnectionIdentifier(string connectionName)
        {
            object value = 0;
            object paramValue = 0;
            if (sec_GetConnectionsList(ref value))
            {
                if (value != null && value.GetType().IsArray)
                {
                    foreach (object? identObj in (object[])value)
                    {
                        int id = (int)identObj;
                        object paramString = ConnectionParamString.ConnectionType;
                        sec_GetParam(id, ref paramString, ref paramValue);

                        if (paramValue is not null && paramValue.ToString() == connectionName)
                            return id;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Builds the comma-separated text stored as ConnectionDCB: data bits, parity letter, port
        /// baud rate, stop bits and a numeric handshake code, each followed by a comma. Example:
        /// DataBits 8, Parity.None, PortBaudRate 9600, StopBits.One and HandshakeMode.RequestToSend
        /// give "8,N,9600,1,33,". A parity, stop-bits or handshake value with no branch adds
        /// nothing, so that field and its comma are left out.
        /// </summary>
        private static string BuildCommStateString(SerialPortControlOptions configuration)
        {
            string result = configuration.DataBits.ToString() + ",";

            if (configuration.Parity == Parity.None)
            {
                result += "N,";
            }
            else if (configuration.Parity == Parity.Even)
            {
                result += "E,";
            }
            else if (configuration.Parity == Parity.Odd)
            {
                result += "O,";
            }
            else if (configuration.Parity == Parity.Mark)
            {
                result += "M,";
            }
            else if (configuration.Parity == Parity.Space)
            {
                result += "S,";
            }

            result += configuration.PortBaudRate.ToString() + ",";

            if (configuration.StopBits == StopBits.One)
            {
                result += "1,";
            }
            else if (configuration.StopBits == StopBits.OnePointFive)
            {
                result += "1.5,";
            }
            else if (configuration.StopBits == StopBits.Two)
            {
                result += "2,";
            }

            if (configuration.Handshake == HandshakeMode.DTRDSR)
            {
                result += "14,";
            }
            else if (configuration.Handshake == HandshakeMode.RequestToSend)
            {
                result += "33,";
            }
            else if (configuration.Handshake == HandshakeMode.RequestToSendXOnXOff)
            {
                result += "41,";
            }

            return result;
        }
    }
}
