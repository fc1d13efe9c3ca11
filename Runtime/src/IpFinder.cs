/*
 * Finds the MAC address behind an IPv4 target. It first picks the local interface whose subnet
 * contains the target. It then runs an external command with that interface's name, the target and
 * an optional gateway, and parses a bracketed MAC from the command's output. If the target is one
 * of the interface's own addresses, it reports found without running the command. The command's
 * exit code picks the result: 0 found, 1 not found, 2 device down, any other value error.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Runtime;

sealed class IpFinder : IFindIPStrategy
{
    /// <summary>
    /// Passes a null gateway, so the command is built without the gateway argument.
    /// </summary>
    public FindIPResultCode FindIP(IPAddress ip, out int processExitCode, out byte[] macAddress)
    {
        FindIPResultCode resultCode = FindIP(ip, (IPAddress)null, out processExitCode, out macAddress);

        return resultCode;
    }


    public FindIPResultCode FindIP(IPAddress ip, IPAddress gateway, out int processExitCode, out byte[] macAddress)
    {
        ProcessOutputReader reader = new ProcessOutputReader();

        processExitCode = 0;
        // This fresh 8-byte buffer is replaced by the interface's physical address when an
        // interface matches, and again by the parsed bytes on exit code 0. In the own-address case
        // it is returned unchanged.
        macAddress = new byte[8];

        string interfaceName = null;

        NetworkInterface[] allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

        for (int i = 0; i < allNetworkInterfaces.Length; i++)
        {
            NetworkInterface networkInterface = allNetworkInterfaces[i];


            if (networkInterface.NetworkInterfaceType != 0)
            {
                UnicastIPAddressInformationCollection unicastAddresses = networkInterface.GetIPProperties().UnicastAddresses;

                if (unicastAddresses != null)
                {
                    bool isGatewaySet = false;

                    // isGatewaySet becomes true only when the target equals one of this
                    // interface's own IPv4 addresses; the method then returns at once.
                    if (MatchesSubnet(unicastAddresses, ip.ToString(), ref isGatewaySet))
                    {
                        if (isGatewaySet)
                        {
                            return FindIPResultCode.IPFound;
                        }

                        interfaceName = networkInterface.Name;
                        macAddress = networkInterface.GetPhysicalAddress().GetAddressBytes();
                        // The first matching interface wins, and later ones are not examined.
                        break;
                    }
                }
            }
        }

        if (string.IsNullOrEmpty(interfaceName))
        {
            return FindIPResultCode.Error;
        }

        // Everything from the first ':' onward is cut off, so "eth0:1" becomes "eth0".
        if (interfaceName.Contains(':'))
        {
            interfaceName = interfaceName.Substring(0, interfaceName.IndexOf(':'));
        }


        string arguments;
        if (gateway != null)
        {
            arguments = ObfuscatedStrings.GetString(1865636730) + interfaceName + ObfuscatedStrings.GetString(1865636720) + gateway.ToString() + ObfuscatedStrings.GetString(1865636685) + ip.ToString();
        }
        else
        {
            arguments = ObfuscatedStrings.GetString(1865636730) + interfaceName + ObfuscatedStrings.GetString(1865636685) + ip.ToString();
        }

        reader.process = Process.Start(new ProcessStartInfo(ObfuscatedStrings.GetString(1865636701), arguments)
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        });

        // Standard output is read on another task while this thread waits for exit, so the child
        // cannot stall on a full output pipe.
        Task<string> task = Task.Factory.StartNew<string>(reader.ReadOutput);
        reader.process.WaitForExit();
        processExitCode = reader.process.ExitCode;

        if (processExitCode == 0)
        {
            string matchInfo = task.Result;
            // Takes the 17 characters just after the first '['. That length fits six two-digit hex
            // pairs with five one-character separators. If the output has no '[', IndexOf returns
            // -1 and reading starts at index 0. Removing the separator string should leave the hex
            // digits that FromHexString expects.
            string text5 = matchInfo.Substring(matchInfo.IndexOf('[') + 1, 17);
            string macAddressHex = text5.Replace(ObfuscatedStrings.GetString(1865676912), string.Empty);
            macAddress = EnvironmentHelper.FromHexString(macAddressHex);

            return FindIPResultCode.IPFound;
        }

        if (processExitCode == 1)
        {
            return FindIPResultCode.IPNotFound;
        }

        if (processExitCode == 2)
        {
            return FindIPResultCode.EthernetDeviceDown;
        }

        return FindIPResultCode.Error;
    }


    /// <summary>
    /// Checks only IPv4 entries. The interface's own mask is used for both addresses, and the
    /// method returns true at the first address on the same network as the target.
    /// </summary>
    private static bool MatchesSubnet(UnicastIPAddressInformationCollection addrInfo, string ip, ref bool isGatewaySet)
    {
        foreach (UnicastIPAddressInformation unicastIPAddressInformation in addrInfo)
        {

            if (unicastIPAddressInformation.Address.AddressFamily != AddressFamily.InterNetwork)
            {
                continue;
            }

            if (IpAddressUtils.IsSameNetwork(unicastIPAddressInformation.Address.ToString(), unicastIPAddressInformation.IPv4Mask.ToString(), ip, unicastIPAddressInformation.IPv4Mask.ToString()))
            {
                if (unicastIPAddressInformation.Address.ToString() == ip)
                {
                    isGatewaySet = true;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Holds the started process so that ReadOutput can run as the task's delegate. The process
    /// field must be set before that task starts.
    /// </summary>
    private sealed class ProcessOutputReader
    {
        public Process process;
        internal string ReadOutput()
        {
            return this.process.StandardOutput.ReadToEnd();
        }
    }
}
