/*
 * Registers and removes a host's connection in a native connection service reached through
 * sec.dll. Each public operation follows the same order: start the service through the launcher,
 * connect to it, act on connections by numeric id, then disconnect in a finally block.
 * Registration needs a machine-wide registry flag. It clears any connection already holding the
 * host, creates a pipe or network connection, writes its parameters, adds it to the service and
 * polls until it reports up. Native calls return ids through ref arguments, and -1 stands for "no
 * connection".
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Win32;
using System.IO.Ports;
using BrandingResources;
using System.Runtime.InteropServices;
using Runtime.CoreOperations;

#region SECServiceAPI

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
internal sealed partial class SecConnectionManager : IDeviceDiscovery
{
    /// <summary>
    /// Used only by StartService, which runs before every connect so the native service is up.
    /// </summary>
    private readonly ICoreSECLauncher launcher;
    [DllImport("sec.dll", CharSet = CharSet.Unicode, EntryPoint = "sec_GetLastError")]
    private static extern int SecGetLastError();

    [DllImport("sec.dll", CharSet = CharSet.Unicode, EntryPoint = "sec_ConnectService")]
    private static extern bool SecConnectService(ref object service);

    [DllImport("sec.dll", CharSet = CharSet.Unicode, EntryPoint = "sec_DisconnectService")]
    private static extern bool SecDisconnectService();

    /// <summary>
    /// On success `connections` holds an object array of boxed int ids, which is the shape
    /// FindConnection expects.
    /// </summary>
    [DllImport("sec.dll", CharSet = CharSet.Unicode, EntryPoint = "sec_GetConnectionsList")]
    private static extern bool SecGetConnectionsList(ref object connections);

    /// <summary>
    /// The new id is written back into `connectionId` only when the call returns true.
    /// </summary>
    [DllImport("sec.dll", CharSet = CharSet.Unicode, EntryPoint = "sec_CreateConnection")]
    private static extern bool SecCreateConnection(ConnectionType type, ref int connectionId);

    [DllImport("sec.dll", CharSet = CharSet.Unicode, EntryPoint = "sec_DeleteAllConnections")]
    private static extern bool SecDeleteAllConnections();

    [DllImport("sec.dll", CharSet = CharSet.Unicode, EntryPoint = "sec_DeleteConnection")]
    private static extern bool SecDeleteConnection(int connectionId);

    [DllImport("sec.dll", CharSet = CharSet.Unicode, EntryPoint = "sec_AddConnectionService")]
    private static extern bool SecAddConnectionService(int connectionId);

    [DllImport("sec.dll", CharSet = CharSet.Unicode, EntryPoint = "sec_UpdateConnectionStatus")]
    private static extern bool SecUpdateConnectionStatus(int connectionId);

    /// <summary>
    /// Name and value travel as boxed objects by ref, so callers reuse two object locals and
    /// reassign them before each call.
    /// </summary>
    [DllImport("sec.dll", CharSet = CharSet.Unicode, EntryPoint = "sec_GetParam")]
    private static extern bool SecGetParam(int connectionId, ref object name, ref object value);

    [DllImport("sec.dll", CharSet = CharSet.Unicode, EntryPoint = "sec_SetParam")]
    private static extern bool SecSetParam(int connectionId, ref object name, ref object value);

    [DllImport("sec.dll", CharSet = CharSet.Unicode, EntryPoint = "sec_ApplyConnection")]
    private static extern bool SecApplyConnection(int connectionId);

    public SecConnectionManager(ICoreSECLauncher secLauncher)
    {
        launcher = secLauncher;
    }

    public static readonly string ServiceIdentifier = ObfuscatedStrings.GetString(1865662822);
    public static readonly int ConnectTimeoutMs = 20000;

    /// <summary>
    /// Returns true only when the named value under the HKLM key built from company and product
    /// names is the int 1. A missing key makes `key` null and yields false, and any registry
    /// exception also yields false.
    /// </summary>
    public static bool IsRegistryFlagSet()
    {
        try
        {
            Microsoft.Win32.RegistryKey? key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ObfuscatedStrings.GetString(1865662836) + AppResources.CompanyName +
                                                                                              ObfuscatedStrings.GetString(1865669405) + AppResources.ProductName +
                                                                                              ObfuscatedStrings.GetString(1865662788));
            // A missing value falls back to 0, and a non-int value such as a string turns into
            // null through `as int?`, so neither counts as set.
            return key?.GetValue(ObfuscatedStrings.GetString(1865662805), 0) as int? == 1;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Returns a fresh list holding the port names present at the moment of the call.
    /// </summary>
    public static System.Collections.Generic.List<string> ListSerialPorts()
    {
        List<string> ports = new List<string>();
        ports.AddRange(SerialPort.GetPortNames());
        return ports;
    }

    /// <summary>
    /// Throws at once when the registry flag is off. Otherwise it makes up to two full attempts and
    /// throws after both fail.
    /// </summary>
    public void RegisterPort(ConnectionOptions2 options)
    {
        if (!IsRegistryFlagSet())
        {
            throw new SecException(ObfuscatedStrings.GetString(1865662635));
        }

        // A false from CreateConnection or any exception moves on to the next pass, which restarts
        // and reconnects the service from scratch.
        for (int attempt = 0; attempt < 2; attempt++)
        {
            try
            {
                StartService();
                ConnectService();
                // Removes an earlier connection for this host so only one exists. When none
                // matches, FindConnection gives -1, which DeleteConnection ignores.
                DeleteConnection(FindConnection(options.Host));

                if (!CreateConnection(options))
                {
                    continue;
                }

                return;
            }
            catch
            {
                continue;
            }
            finally
            {
                // Runs on `return` and on `continue` as well, so the service is disconnected after
                // every attempt, the successful one included.
                DisconnectService();
            }
        }

        throw new SecException(ObfuscatedStrings.GetString(1865662641));
    }

    /// <summary>
    /// Makes a single try with no retry. Exceptions from starting or connecting propagate after the
    /// disconnect in finally.
    /// </summary>
    public void UnregisterPort(string host)
    {
        try
        {
            StartService();
            ConnectService();
            int connectionId = FindConnection(host);
            DeleteConnection(connectionId);
        }
        finally
        {
            DisconnectService();
        }
    }

    /// <summary>
    /// Any non-default Transport selects a network connection, and the default selects a named
    /// pipe.
    /// </summary>
    private static bool CreateConnection(ConnectionOptions2 options)
    {
        if (options.Transport != default)
        {
            return CreateNetworkConnection(options);
        }

        return CreatePipeConnection(options);
    }

    private static bool CreatePipeConnection(ConnectionOptions2 options)
    {
        int connectionId = -1;
        // When creation fails no id was issued, so it returns false without cleanup.
        if (SecCreateConnection(ConnectionType.NamedPipe, ref connectionId))
        {
            object name = 0;
            object value = 0;
            name = ObfuscatedStrings.GetString(1865662778);
            value = ObfuscatedStrings.GetString(1865662775) + options.Host;
            // Results of SecSetParam are ignored, so a bad parameter only shows up later as an add
            // failure or a wait timeout.
            SecSetParam(connectionId, ref name, ref value);

            name = ObfuscatedStrings.GetString(1865662721);
            value = ObfuscatedStrings.GetString(1865662737);
            SecSetParam(connectionId, ref name, ref value);

            name = ObfuscatedStrings.GetString(1865662958);
            value = 1;
            SecSetParam(connectionId, ref name, ref value);

            name = ObfuscatedStrings.GetString(1865662918);
            value = options.Port;
            SecSetParam(connectionId, ref name, ref value);

            // Shared parameters are written after the transport-specific ones and before the
            // connection is added to the service.
            SetConnectionParams(connectionId, options);

            // Only this path deletes the connection. After a wait timeout the connection stays,
            // and RegisterPort's next pass removes it by host.
            if (!SecAddConnectionService(connectionId))
            {
                SecDeleteConnection(connectionId);
                return false;
            }

            // Succeeds once the status parameter maps to Connected, which means raw value 1 or 2.
            if (WaitForConnected(connectionId))
            {
                return true;
            }
        }

        return false;
    }

    private static bool CreateNetworkConnection(ConnectionOptions2 options)
    {
        int connectionId = -1;
        if (SecCreateConnection(ConnectionType.Network, ref connectionId))
        {
            object name = 0;
            object value = 0;
            name = ObfuscatedStrings.GetString(1865662778);
            value = ObfuscatedStrings.GetString(1865662880) + options.Host;
            SecSetParam(connectionId, ref name, ref value);

            name = ObfuscatedStrings.GetString(1865662721);
            value = ObfuscatedStrings.GetString(1865662898);
            SecSetParam(connectionId, ref name, ref value);

            // The endpoint parameter is a one-element array whose single entry is a pair of Label
            // and Port.
            object[] endpoint = new object[2];
            endpoint[0] = options.Label;
            endpoint[1] = options.Port;
            object[] endpoints = new object[1];
            endpoints[0] = endpoint;
            name = ObfuscatedStrings.GetString(1865662860);
            value = endpoints;
            SecSetParam(connectionId, ref name, ref value);

            SetConnectionParams(connectionId, options);

            if (!SecAddConnectionService(connectionId))
            {
                SecDeleteConnection(connectionId);
                return false;
            }

            // Unlike the pipe path, success here needs a different parameter to read exactly 1.
            if (WaitForLinkUp(connectionId))
            {
                return true;
            }
        }

        return false;
    }

    private static void SetConnectionParams(int connectionId, ConnectionOptions2 options)
    {
        object name = 0;
        object value = 0;
        // The host is stored under the same parameter name that FindConnection reads back, which
        // is how later lookups find this connection by host.
        name = ObfuscatedStrings.GetString(1865662865);
        value = options.Host;
        SecSetParam(connectionId, ref name, ref value);

        name = ObfuscatedStrings.GetString(1865663073);
        // Three-way mapping: the default mode, DataPortConfigCtrlSignals, and every other value
        // sharing the third string.
        if (options.Security == default)
        {
            value = ObfuscatedStrings.GetString(1865663093);
        }
        else if (options.Security == DataPortMode.DataPortConfigCtrlSignals)
        {
            value = ObfuscatedStrings.GetString(1865663043);
        }
        else
        {
            value = ObfuscatedStrings.GetString(1865663070);
        }
        SecSetParam(connectionId, ref name, ref value);

        name = ObfuscatedStrings.GetString(1865663016);
        value = options.Timeout;
        SecSetParam(connectionId, ref name, ref value);

        name = ObfuscatedStrings.GetString(1865663029);
        value = options.MaxRetries;
        SecSetParam(connectionId, ref name, ref value);

        name = ObfuscatedStrings.GetString(1865662994);
        value = BuildSerialSettings(options);
        SecSetParam(connectionId, ref name, ref value);

        name = ObfuscatedStrings.GetString(1865663206);
        value = options.Flags;
        SecSetParam(connectionId, ref name, ref value);
    }

    /// <summary>
    /// Polls up to 100 times with 100 ms sleeps, about 10 seconds plus call time. The status is
    /// refreshed before each read.
    /// </summary>
    private static bool WaitForConnected(int connectionId)
    {
        object name = 0, value = 0;

        for (int attempt = 0; attempt < 100; attempt++)
        {
            SecUpdateConnectionStatus(connectionId);

            name = ObfuscatedStrings.GetString(1865663221);
            SecGetParam(connectionId, ref name, ref value);

            ConnectionStatus2 status = ToConnectionStatus(value);

            if (status == ConnectionStatus2.Connected)
            {
                return true;
            }

            Thread.Sleep(100);
        }

        return false;
    }

    /// <summary>
    /// Null maps to Failed, 0 to Pending, 1 and 2 to Connected, and anything else to Failed. Only
    /// Connected ends the wait, so Failed keeps polling until the attempts run out.
    /// </summary>
    private static ConnectionStatus2 ToConnectionStatus(object value)
    {
        if (value == null)
        {
            return ConnectionStatus2.Failed;
        }

        switch ((int)value)
        {
            case 0:
                return ConnectionStatus2.Pending;
            case 1:
            case 2:
                return ConnectionStatus2.Connected;
            default:
                return ConnectionStatus2.Failed;
        }
    }

    /// <summary>
    /// Same 100 × 100 ms polling as WaitForConnected, but it tests the raw value for 1 after a null
    /// check.
    /// </summary>
    private static bool WaitForLinkUp(int connectionId)
    {
        object name = 0, value = 0;

        for (int attempt = 0; attempt < 100; attempt++)
        {
            SecUpdateConnectionStatus(connectionId);

            name = ObfuscatedStrings.GetString(1865663190);
            SecGetParam(connectionId, ref name, ref value);

            if (value != null && (int)value == 1)
            {
                return true;
            }

            Thread.Sleep(100);
        }

        return false;
    }

    /// <summary>
    /// Negative ids count as "no connection", so -1 from FindConnection becomes a no-op.
    /// </summary>
    private static void DeleteConnection(int connectionId)
    {
        if (connectionId < 0)
        {
            return;
        }

        SecDeleteConnection(connectionId);
    }

    /// <summary>
    /// Tries up to 100 times 100 ms apart, then throws SecException. Inside RegisterPort that
    /// exception just moves on to the next attempt.
    /// </summary>
    private static void ConnectService()
    {
        for (int attempt = 0; attempt < 100; attempt++)
        {
            // Rebuilt on every pass because the ref call may overwrite `service`.
            object service = ObfuscatedStrings.GetString(1865677935);
            if (SecConnectService(ref service))
            {
                return;
            }

            Thread.Sleep(100);
        }

        throw new SecException(ObfuscatedStrings.GetString(1865663615));
    }

    private static void DisconnectService()
    {
        SecDisconnectService();
    }

    private void StartService()
    {
        // Blocks the calling thread on the asynchronous start, since every caller here is
        // synchronous.
        launcher.StartSECServiceAsync().GetAwaiter().GetResult();
    }

    /// <summary>
    /// Scans ids in list order and returns the first whose host parameter's text equals `host` by
    /// ordinal string comparison. For example, with ids {3, 7} where only 7 stores the host, it
    /// returns 7. With no match or a failed list call it returns -1.
    /// </summary>
    private static int FindConnection(string host)
    {
        object connections = 0;
        object value = 0;

        if (SecGetConnectionsList(ref connections))
        {
            if (connections != null && connections.GetType().IsArray)
            {
                // Each element is unboxed to int, so the array must hold boxed ints.
                foreach (int connectionId in (object[])connections)
                {
                    object name = ObfuscatedStrings.GetString(1865662865);
                    SecGetParam(connectionId, ref name, ref value);
                    if (value.ToString() == host)
                    {
                        return connectionId;
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Concatenates ReadBufferSize, a separator, a parity token, WriteBufferSize, the same
    /// separator, a stop-bits token and a flow token. A value outside the handled cases, such as
    /// StopBits.None or any other Codec, adds no token.
    /// </summary>
    private static string BuildSerialSettings(ConnectionOptions2 options)
    {
        string settings = options.ReadBufferSize + ObfuscatedStrings.GetString(1865673279);
        switch (options.ParityMode)
        {
            case Parity.None:
                settings += ObfuscatedStrings.GetString(1865663166);
                break;
            case Parity.Odd:
                settings += ObfuscatedStrings.GetString(1865663157);
                break;
            case Parity.Even:
                settings += ObfuscatedStrings.GetString(1865663116);
                break;
            case Parity.Mark:
                settings += ObfuscatedStrings.GetString(1865663131);
                break;
            case Parity.Space:
                settings += ObfuscatedStrings.GetString(1865663122);
                break;
        }

        settings += options.WriteBufferSize + ObfuscatedStrings.GetString(1865673279);
        switch (options.StopBitCount)
        {
            case StopBits.One:
                settings += ObfuscatedStrings.GetString(1865663337);
                break;
            case StopBits.OnePointFive:
                settings += ObfuscatedStrings.GetString(1865663328);
                break;
            case StopBits.Two:
                settings += ObfuscatedStrings.GetString(1865663357);
                break;
        }

        if (options.Codec == default)
        {
            settings += ObfuscatedStrings.GetString(1865663348);
        }
        else if (options.Codec == CertificateType.XonXoff)
        {
            settings += ObfuscatedStrings.GetString(1865663308);
        }
        else if (options.Codec == CertificateType.RtsCts)
        {
            settings += ObfuscatedStrings.GetString(1865663300);
        }

        return settings;
    }
}

#endregion
