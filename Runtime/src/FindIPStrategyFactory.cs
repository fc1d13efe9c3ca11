/*
 * Picks the IP-finding strategy for the current operating system: IpFinder on Linux, ArpIpFinder
 * on Windows, and PlatformNotSupportedException anywhere else.
 */
using Runtime;
using Runtime.CoreOperations;
using System;

internal static class FindIPStrategyFactory {
        public static IFindIPStrategy CreateFindIPStrategy() {
            if (OperatingSystem.IsLinux()) return new IpFinder();
            else if (OperatingSystem.IsWindows()) return new ArpIpFinder();
            else throw new PlatformNotSupportedException();
        }
    }
