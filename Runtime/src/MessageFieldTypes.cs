using System.Collections.Generic;

// Field types of the [MessageContract] messages in FensarexTunnelService_Decompiled.cs. The ones
// no code reads or writes are kept empty: an empty contract serializes to an empty frame.

[MessageContract]
internal struct AccountRef
{
}

[MessageContract]
internal struct ChannelOwner
{
}

[MessageContract]
internal struct ChildNode
{
}

[MessageContract]
internal struct CoreObject
{
}

[MessageContract]
internal struct Credentials2
{
}

[MessageContract]
internal struct DependencyItem
{
}

[MessageContract]
internal struct DependencyRef
{
}

[MessageContract]
internal struct DescriptorRef
{
}

[MessageContract]
internal struct DeviceRef
{
}

[MessageContract]
internal struct Dimensions
{
}

[MessageContract]
internal struct Endpoint2
{
}

[MessageContract]
internal struct FormatSpec
{
}

[MessageContract]
internal struct FragmentItem
{
}

[MessageContract]
internal struct IdName
{
}

[MessageContract]
internal struct IndexTarget
{
}

[MessageContract]
internal struct InnerReference
{
}

[MessageContract]
internal struct LabelTarget
{
}

[MessageContract]
internal struct LayoutSpec
{
}

[MessageContract]
internal struct ManifestInfo
{
}

[MessageContract]
internal struct PackageRecord
{
}

[MessageContract]
internal struct Pair
{
}

[MessageContract]
internal struct PairRecord
{
}

[MessageContract]
internal struct PatternSource
{
}

[MessageContract]
internal struct PolicyRule
{
}

[MessageContract]
internal struct ProfileState
{
}

[MessageContract]
internal struct RangeInfo
{
}

[MessageContract]
internal struct RecordDetails
{
}

[MessageContract]
internal struct RootFolder
{
}

[MessageContract]
internal struct RootSource
{
}

[MessageContract]
internal struct SessionRecord2
{
}

[MessageContract]
internal struct SourceRef
{
}

[MessageContract]
internal struct TargetDescriptor
{
}

[MessageContract]
internal struct TargetRef
{
}

[MessageContract]
internal struct Text2
{
}

[MessageContract]
internal struct TimedToken
{
}

[MessageContract]
internal struct Token2
{
}

internal enum CodecKind
{
	None,
}

internal enum ErrorKind
{
	None,
}

internal enum ErrorCode
{
	None,
}

internal enum PolicyKind
{
	None,
}

internal enum Segmentation
{
	None,
}

internal enum ConnectionFlags2
{
	None,
}

/// <summary>
/// One probed or listed address of a peer: the host, loss percent, mean round trip and deviation.
/// </summary>
[MessageContract]
internal struct FileInfoRecord
{
	[Order(0)]
	public string Path;
	[Order(1)]
	public int Size;
	[Order(2)]
	public int Attempts;
	[Order(3)]
	public int Flags;
}

/// <summary>
/// Shared USB device: hub and port (Key), device name (Host) and USB class code (Port).
/// </summary>
[MessageContract]
internal struct ServerEntry
{
	[Order(0)]
	public NameMapping Key;
	[Order(1)]
	public string Host;
	[Order(2)]
	public int Port;
}

/// <summary>
/// Events of the serial-over-IP server exchanged with the peer (LayoutElement.Template).
/// </summary>
internal enum ServerEventKind
{
	Start,
	Stop,
	ModeChanged,
	ServerConnectSuccess,
	ServerAlreadyRunningError,
	PortInUseError,
	CommConnError,
}

/// <summary>
/// Result of the open-assistance reply (ValueHolder.Source); zero is success.
/// </summary>
internal enum ValueSource
{
	Success,
	Failed,
}

/// <summary>
/// Result of the update-setup check reply (SessionHolder.Session); zero is success.
/// </summary>
internal enum SessionToken
{
	Success,
	Failed,
}

/// <summary>
/// Send options of a message: Compress packs the payload with ObjectSerializer's compression.
/// </summary>
[System.Flags]
internal enum SendOptions
{
	None = 0,
	Compress = 1,
}

/// <summary>
/// Where a USB device sits: the name of its hub (empty under the root hub) and its port number.
/// </summary>
[MessageContract]
internal struct NameMapping
{
    [Order(0)]
    public string LocalName;
    [Order(1)]
    public string RemoteName;
}
