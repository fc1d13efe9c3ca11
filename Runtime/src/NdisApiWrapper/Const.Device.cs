using System;
using System.Runtime.InteropServices;

namespace NdisApiWrapper
{
    /// <summary>
    /// Adapter mode
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ADAPTER_MODE
    {
        /// <summary>
        /// Adapter handle
        /// </summary>
        public IntPtr hAdapterHandle;

        /// <summary>
        /// Adapter mode flags
        /// </summary>
        public uint dwFlags;
    }

    /// <summary>
    /// Ethernet packet
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ETH_REQUEST
    {
        /// <summary>
        /// Adapter handle
        /// </summary>
        public IntPtr hAdapterHandle;

        /// <summary>
        /// Packet data
        /// </summary>
        public NDISRD_ETH_Packet EthPacket;
    }


    /// <summary>
    /// Ethernet packets
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ETH_M_REQUEST
    {
        /// <summary>
        /// Adapter handle
        /// </summary>
        public IntPtr hAdapterHandle;
        /// <summary>
        /// Number of packets in EthPacket array
        /// </summary>
        public uint dwPacketsNumber;
        /// <summary>
        /// Number of packets successfully queued for processing
        /// </summary>
        public uint dwPacketsSuccess;
        /// <summary>
        /// Packet data
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public NDISRD_ETH_Packet[] EthPacket;
    }


    /// <summary>
    /// IP address (version 4)
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct IP_ADDRESS_V4
    {
        /// <summary>
        /// The type field selects which overlay at offset 4 holds the data; subnet and range share
        /// the same bytes.
        /// </summary>
        [FieldOffset(0)] public uint m_AddressType;

        [FieldOffset(4)] public IP_SUBNET_V4 m_IpSubnet;

        [FieldOffset(4)] public IP_RANGE_V4 m_IpRange;
    }

    /// <summary>
    /// Same union layout as the version 4 struct, with 128-bit addresses.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct IP_ADDRESS_V6
    {
        /// <summary>
        /// Selects whether the subnet or the range at offset 4 is valid.
        /// </summary>
        [FieldOffset(0)] public uint m_AddressType;

        [FieldOffset(4)] public IP_SUBNET_V6 m_IpSubnet;

        [FieldOffset(4)] public IP_RANGE_V6 m_IpRange;
    }


    /// <summary>
    /// IP range (version 4)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IP_RANGE_V4
    {
        /// <summary>
        /// IP V4 first address of the range
        /// </summary>
        public uint m_StartIp;

        /// <summary>
        /// IP V4 second address of the range
        /// </summary>
        public uint m_EndIp;
    }

    /// <summary>
    /// Pack = 1 keeps the layout byte-exact with the driver's buffer. Adding, removing or resizing
    /// a field moves every field after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct INTERMEDIATE_BUFFER
    {
        public LIST_ENTRY m_qLink;

        public uint m_dwDeviceFlags;

        public uint m_Length;

        public uint m_Flags;

        public uint m_8021q;

        public uint m_FilterID;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] m_Reserved;

        /// <summary>
        /// 1514 bytes is one Ethernet frame: a 14-byte header plus a 1500-byte payload, without the
        /// frame check sequence.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1514)]
        public byte[] m_IBuffer;
    }

    /// <summary>
    /// Only the 802.3 member of the union is declared here. The selector tells the driver which
    /// member is valid.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATA_LINK_LAYER_FILTER
    {
        public uint m_dwUnionSelector;

        public ETH_802_3_FILTER m_Eth8023Filter;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ETH_802_3_FILTER
    {
        /// <summary>
        /// Bit flags for which of the address and protocol fields the filter applies.
        /// </summary>
        public uint m_ValidFields;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] m_SrcAddress;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] m_DestAddress;

        public ushort m_Protocol;

        /// <summary>
        /// Padding keeps the native struct size; it has to stay when the struct is changed.
        /// </summary>
        public ushort Padding;
    }
}
