using System;
using System.Runtime.InteropServices;

namespace NdisApiWrapper
{
    /// <summary>
    /// Pointer to one INTERMEDIATE_BUFFER, as the driver's packet requests carry it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NDISRD_ETH_Packet
    {
        public IntPtr Buffer;
    }

    /// <summary>
    /// Doubly linked list entry of the kernel's LIST_ENTRY.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LIST_ENTRY
    {
        public IntPtr Flink;
        public IntPtr Blink;
    }

    /// <summary>
    /// IP subnet (version 4): address and mask.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IP_SUBNET_V4
    {
        public uint m_Ip;
        public uint m_IpMask;
    }

    /// <summary>
    /// IP subnet (version 6): 128-bit address and mask.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct IP_SUBNET_V6
    {
        public fixed byte m_Ip[16];
        public fixed byte m_IpMask[16];
    }

    /// <summary>
    /// IP range (version 6): first and last 128-bit address.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct IP_RANGE_V6
    {
        public fixed byte m_StartIp[16];
        public fixed byte m_EndIp[16];
    }
}
