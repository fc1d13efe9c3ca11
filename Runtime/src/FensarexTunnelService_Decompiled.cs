/*
 * Declares the data shapes the runtime exchanges. Most are value-type records marked
 * MessageContract, and each of their fields carries an Order index. Alongside them sit a few
 * interfaces for verification, certificates and key export, callback delegates, two fixed-size
 * inline buffers and two enums. Nothing here has behavior; the types only nest inside one another,
 * as when BindingRecord holds a ServerEntry and a TargetDescriptor or ProjectDefinition holds
 * several lists. In every contract the Order values start at 0 and rise by one with no gap or
 * repeat, so a new field would take the next free number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Payload is the only reference field, so a default FrameHeader2 has every number at zero and a
/// null Payload. Length and Checksum are plain ints that nothing here ties to Payload's actual size
/// or content.
/// </summary>
[MessageContract]
internal struct FrameHeader2
{
	[Order(0)]
	public int Id;
	[Order(1)]
	public int Version;
	[Order(2)]
	public int Flags;
	[Order(3)]
	public int Length;
	[Order(4)]
	public int Checksum;
	/// <summary>
	/// Timestamp is unsigned, unlike the signed fields before it, so it spans 0 to 4294967295 and
	/// cannot hold a negative value.
	/// </summary>
	[Order(5)]
	public uint Timestamp;
	[Order(6)]
	public byte[] Payload;
}

[MessageContract]
internal struct IndexList
{
	/// <summary>
	/// The struct is copied by value, but Indices is a reference, so two copies of an IndexList
	/// share one list and a change made through either shows in both.
	/// </summary>
	[Order(0)]
	public List<int> Indices;
}

[MessageContract]
internal struct ItemList2
{
	[Order(0)]
	public List<Credentials2> Items;
}

/// <summary>
/// Offset is stored apart from Data and is not checked against Data.Length here, so code that
/// indexes Data with it has to keep 0 &lt;= Offset &lt; Data.Length itself.
/// </summary>
[MessageContract]
internal struct ChunkReference
{
	[Order(0)]
	public byte[] Data;
	[Order(1)]
	public int Offset;
}

[MessageContract]
internal struct VersionInfo2
{
	[Order(0)]
	public int Major;
	[Order(1)]
	public int Minor;
	[Order(2)]
	public int Patch;
}

/// <summary>
/// Mapping and TargetHolder2 also carry a ServerEntry, so changing that type affects all three
/// contracts.
/// </summary>
[MessageContract]
internal struct BindingRecord
{
	[Order(0)]
	public ServerEntry Owner;
	[Order(1)]
	public TargetDescriptor Target;
}

[MessageContract]
internal struct TextValue
{
	[Order(0)]
	public string Text;
}

[MessageContract]
internal struct StatusReport
{
	[Order(0)]
	public int Code;
	[Order(1)]
	public int Level;
	[Order(2)]
	public string Message;
}

/// <summary>
/// Implementers must also satisfy IRemoteSession and IDisposable. Subscribe and Unsubscribe take
/// the same delegate type as a pair. Verify returns its outcome as a bool over the raw data and
/// signature, the message type, a state object and send options, while VerifyRequest works on a
/// ProtectedBlob instead.
/// </summary>
internal interface IMessageVerifier : IRemoteSession, IDisposable
{
	void Subscribe(EventHandlerDelegate handler);
	void Unsubscribe(EventHandlerDelegate handler);
	bool Verify(byte[] data, byte[] signature, RemoteControlMessageType messageType, object state, SendOptions options);
	bool VerifyRequest(ProtectedBlob blob);
}

[MessageContract]
internal struct SessionRecord3
{
	[Order(0)]
	public int Sequence;
	[Order(1)]
	public int Revision;
	/// <summary>
	/// In a default struct both DateTime fields are DateTime.MinValue, and nothing here keeps
	/// ExpiresAt later than CreatedAt.
	/// </summary>
	[Order(2)]
	public DateTime CreatedAt;
	[Order(3)]
	public DateTime ExpiresAt;
	[Order(4)]
	public List<int> Tags;
}

[MessageContract]
internal struct Dimensions2
{
	[Order(0)]
	public int Width;
	[Order(1)]
	public int Height;
	[Order(2)]
	public int Depth;
}

[MessageContract]
internal struct FeatureFlag
{
	[Order(0)]
	public bool IsEnabled;
}

/// <summary>
/// Signing and encryption certificates come from separate calls, so a provider can hand back
/// different certificates for the two roles or the same one for both.
/// </summary>
internal interface ICertificateProvider
{
	X509Certificate2 GetSigningCertificate();
	X509Certificate2 GetEncryptionCertificate();
}

[MessageContract]
internal struct EntryList
{
	[Order(0)]
	public List<FileInfoRecord> Entries;
}

[MessageContract]
internal struct ValueHolder
{
	[Order(0)]
	public ValueSource Source;
}

[MessageContract]
internal struct CounterHolder
{
	[Order(0)]
	public int Counter;
}

/// <summary>
/// Go by field types rather than names when matching this to ProjectSnapshot. Both hold RootFolder
/// and List&lt;ProfileState&gt; at Orders 1 and 2. After that they diverge: here Order 3 is
/// List&lt;PackageRecord&gt; Resources, while in the snapshot it is List&lt;RecordDetails&gt;
/// Folders. Likewise List&lt;SessionRecord2&gt; is named Links here but Resources there, and
/// List&lt;RangeInfo&gt; is Tasks here but Links there.
/// </summary>
[MessageContract]
internal struct ProjectDefinition
{
	[Order(0)]
	public int Version;
	[Order(1)]
	public RootFolder Root;
	[Order(2)]
	public List<ProfileState> Documents;
	[Order(3)]
	public List<PackageRecord> Resources;
	[Order(4)]
	public List<SessionRecord2> Links;
	[Order(5)]
	public List<RangeInfo> Tasks;
	[Order(6)]
	public List<PairRecord> Profiles;
}

[MessageContract]
internal struct Bundle
{
	[Order(0)]
	public ManifestInfo Manifest;
	[Order(1)]
	public List<TimedToken> Modules;
	[Order(2)]
	public List<IdName> Plugins;
}

/// <summary>
/// Three ConnectionFlags2 values sit at Orders 4, 5 and 7, with UseTls between them at 6, so
/// FallbackEndpoint is not next to the other two in Order.
/// </summary>
[MessageContract]
internal struct EndpointSettings
{
	[Order(0)]
	public int Port;
	[Order(1)]
	public int Timeout;
	[Order(2)]
	public int Retries;
	[Order(3)]
	public string HostName;
	[Order(4)]
	public ConnectionFlags2 PrimaryEndpoint;
	[Order(5)]
	public ConnectionFlags2 SecondaryEndpoint;
	[Order(6)]
	public bool UseTls;
	[Order(7)]
	public ConnectionFlags2 FallbackEndpoint;
}

[MessageContract]
internal struct LicenseInfo
{
	[Order(0)]
	public int Edition;
	[Order(1)]
	public int Seats;
	[Order(2)]
	public int Days;
	[Order(3)]
	public string Key;
}

/// <summary>
/// Unlike the structs, LegacyList is a sealed class: a variable of it can be null and assignment
/// copies a reference, not the fields. Items is a non-generic ArrayList whose elements are typed
/// object and need a cast when read.
/// </summary>
[MessageContract]
internal sealed class LegacyList
{
	[Order(0)]
	public ArrayList Items;
}

[MessageContract]
internal struct ArchiveEntry
{
	/// <summary>
	/// Crc, Size and Digest are unsigned 32-bit values, while Hash is a byte array with no fixed
	/// length.
	/// </summary>
	[Order(0)]
	public uint Crc;
	[Order(1)]
	public uint Size;
	[Order(2)]
	public uint Digest;
	[Order(3)]
	public byte[] Hash;
	[Order(4)]
	public string Label;
	[Order(5)]
	public string Description;
}

[MessageContract]
internal struct NameValue
{
	[Order(0)]
	public string Key;
	[Order(1)]
	public string Value;
}

/// <summary>
/// The handler takes the sender as object plus a DataReceivedEventArgs, the usual .NET
/// event-handler shape.
/// </summary>
internal delegate void StateChangedHandler2(object sender, DataReceivedEventArgs e);

[MessageContract]
internal struct ChunkEnvelope
{
	[Order(0)]
	public ChannelOwner Owner;
	[Order(1)]
	public byte[] Payload;
	/// <summary>
	/// Length is a separate int that this struct does not derive from or check against
	/// Payload.Length.
	/// </summary>
	[Order(2)]
	public int Length;
}

[MessageContract]
internal struct StatusFlags
{
	[Order(0)]
	public bool IsReady;
	[Order(1)]
	public bool IsBusy;
}

[MessageContract]
internal struct GridSize
{
	[Order(0)]
	public int Rows;
	[Order(1)]
	public int Columns;
}

[MessageContract]
internal struct TitleText
{
	[Order(0)]
	public string Text;
}

[MessageContract]
internal struct IndexHolder
{
	[Order(0)]
	public int Position;
}

[MessageContract]
internal struct ChildWrapper
{
	[Order(0)]
	public ChildNode Node;
}

[MessageContract]
internal struct ProfileEntry
{
	[Order(0)]
	public Segmentation Kind;
	[Order(1)]
	public int Priority;
	[Order(2)]
	public int Weight;
	[Order(3)]
	public string DisplayName;
	[Order(4)]
	public string Description;
}

[MessageContract]
internal struct ConnectionString
{
	[Order(0)]
	public string Server;
	[Order(1)]
	public string Database;
	[Order(2)]
	public string Schema;
	[Order(3)]
	public bool Secure;
}

[MessageContract]
internal struct ModuleRecord
{
	[Order(0)]
	public int Revision;
	/// <summary>
	/// Read these two by type, not name: Source holds an ErrorKind and Version holds an ErrorCode.
	/// </summary>
	[Order(1)]
	public ErrorKind Source;
	[Order(2)]
	public ErrorCode Version;
	[Order(3)]
	public string Owner;
	[Order(4)]
	public string Title;
}

[MessageContract]
internal struct ErrorInfo
{
	[Order(0)]
	public int ErrorCode;
	[Order(1)]
	public string ErrorMessage;
}

[MessageContract]
internal struct RangeSpec
{
	/// <summary>
	/// Minimum, Maximum and Increment are unsigned and so cannot be negative, while Precision alone
	/// is signed. Nothing here keeps Minimum at or below Maximum or keeps Increment above zero.
	/// </summary>
	[Order(0)]
	public uint Minimum;
	[Order(1)]
	public uint Maximum;
	[Order(2)]
	public uint Increment;
	[Order(3)]
	public int Precision;
}

[MessageContract]
internal struct SignedBlob
{
	/// <summary>
	/// IsSigned is stored independently of Signature and Certificate, and the struct does not tie
	/// the flag to whether those arrays are null or filled.
	/// </summary>
	[Order(0)]
	public bool IsSigned;
	[Order(1)]
	public byte[] Signature;
	[Order(2)]
	public uint Timestamp;
	[Order(3)]
	public byte[] Certificate;
}

[MessageContract]
internal struct ColorValue
{
	[Order(0)]
	public int Red;
	[Order(1)]
	public int Green;
	[Order(2)]
	public int Blue;
}

[MessageContract]
internal struct AttachmentInfo
{
	[Order(0)]
	public byte[] Content;
	[Order(1)]
	public string FileName;
	[Order(2)]
	public int Size;
	[Order(3)]
	public int Version;
	[Order(4)]
	public FormatSpec Format;
}

[MessageContract]
internal struct CodedNumber
{
	[Order(0)]
	public int Number;
	[Order(1)]
	public string Description;
}

/// <summary>
/// Change notification is exposed as a pair of methods taking a plain EventHandler rather than as
/// an event, so callers register and remove their callback through AddChanged and RemoveChanged.
/// </summary>
internal interface ICertificateSource
{
	X509Certificate2 GetPrimaryCertificate();
	X509Certificate2 GetSecondaryCertificate();
	void AddChanged(EventHandler handler);
	void RemoveChanged(EventHandler handler);
}

[MessageContract]
internal struct BinaryBlob
{
	[Order(0)]
	public byte[] Blob;
}

[MessageContract]
internal struct RecordSet
{
	[Order(0)]
	public List<Dimensions> Records;
	/// <summary>
	/// Count sits beside Records and is not computed from Records.Count here, so the two can
	/// disagree if only one is updated.
	/// </summary>
	[Order(1)]
	public int Count;
	[Order(2)]
	public uint Revision;
}

[MessageContract]
internal struct LocationRef
{
	[Order(0)]
	public IntRange Span;
	[Order(1)]
	public int Offset;
}

/// <summary>
/// Twenty fields run from Order 0 to 19. The two single DependencyRef values at 11 and 12 are
/// separate from the Dependencies list at 13.
/// </summary>
[MessageContract]
internal struct PackageManifest
{
	[Order(0)]
	public string Name;
	[Order(1)]
	public bool IsEnabled;
	[Order(2)]
	public string Summary;
	[Order(3)]
	public string Vendor;
	[Order(4)]
	public string Category;
	[Order(5)]
	public string Platform;
	[Order(6)]
	public string Architecture;
	[Order(7)]
	public string Language;
	[Order(8)]
	public string Copyright;
	[Order(9)]
	public string License;
	[Order(10)]
	public string Homepage;
	[Order(11)]
	public DependencyRef PrimaryDependency;
	[Order(12)]
	public DependencyRef SecondaryDependency;
	[Order(13)]
	public List<DependencyItem> Dependencies;
	[Order(14)]
	public DateTime ReleasedOn;
	[Order(15)]
	public bool IsSigned;
	[Order(16)]
	public bool IsDeprecated;
	[Order(17)]
	public bool IsPreview;
	[Order(18)]
	public PolicyRule Policy;
	[Order(19)]
	public DateTime ModifiedOn;
}

[MessageContract]
internal struct WidgetSetting
{
	[Order(0)]
	public int Index;
	[Order(1)]
	public string Label;
	[Order(2)]
	public string Key;
	[Order(3)]
	public string Path;
	[Order(4)]
	public bool IsLocked;
	[Order(5)]
	public bool IsVisible;
}

[MessageContract]
internal struct ConnectionState2
{
	[Order(0)]
	public bool IsConnected;
}

[MessageContract]
internal struct ReferenceHolder
{
	[Order(0)]
	public TargetRef Target;
}

[MessageContract]
internal struct UriParts
{
	[Order(0)]
	public string Host;
	[Order(1)]
	public string Path;
	[Order(2)]
	public string Query;
	[Order(3)]
	public int Port;
}

/// <summary>
/// Nineteen fields run from Order 0 to 18. Firmware is a reference array, while Crc, Size and Flags
/// are unsigned 32-bit values.
/// </summary>
[MessageContract]
internal struct DeviceDescriptor
{
	[Order(0)]
	public DeviceRef Device;
	[Order(1)]
	public byte[] Firmware;
	[Order(2)]
	public string SerialNumber;
	[Order(3)]
	public uint Crc;
	[Order(4)]
	public uint Size;
	[Order(5)]
	public uint Flags;
	[Order(6)]
	public string Manufacturer;
	[Order(7)]
	public string ProductName;
	[Order(8)]
	public string Revision;
	[Order(9)]
	public string BuildTag;
	[Order(10)]
	public LicenseKind Mode;
	[Order(11)]
	public int ChannelCount;
	[Order(12)]
	public bool IsEmulated;
	[Order(13)]
	public string Endpoint;
	[Order(14)]
	public string Region;
	[Order(15)]
	public ConnectionFlags2 Settings;
	[Order(16)]
	public int Retries;
	[Order(17)]
	public bool IsSecure;
	[Order(18)]
	public bool IsReadOnly;
}

[MessageContract]
internal struct LayoutElement
{
	/// <summary>
	/// Template is typed ServerEventKind, so assigning to it takes a value of that type, whatever
	/// the field's name suggests.
	/// </summary>
	[Order(0)]
	public ServerEventKind Template;
	[Order(1)]
	public string Label;
	[Order(2)]
	public int Left;
	[Order(3)]
	public int Top;
	[Order(4)]
	public int Right;
	[Order(5)]
	public int Bottom;
	[Order(6)]
	public int Margin;
	[Order(7)]
	public int Padding;
	[Order(8)]
	public int Spacing;
	[Order(9)]
	public int Indent;
	[Order(10)]
	public int Offset;
	[Order(11)]
	public int Gap;
	[Order(12)]
	public int Rank;
	[Order(13)]
	public int Weight;
	[Order(14)]
	public string Title;
	[Order(15)]
	public string Caption;
	[Order(16)]
	public string Tooltip;
	[Order(17)]
	public string Footer;
}

[MessageContract]
internal struct NumberedLabel
{
	[Order(0)]
	public int Ordinal;
	[Order(1)]
	public string Label;
}

/// <summary>
/// Twenty-four fields run from Order 0 to 23. Sections and Fragments share the type
/// List&lt;FragmentItem&gt; but are independent lists. Created and Modified are 32-bit unsigned,
/// while TotalBytes and ElapsedTicks are 64-bit longs.
/// </summary>
[MessageContract]
internal struct ArchiveIndex
{
	[Order(0)]
	public uint Created;
	[Order(1)]
	public uint Modified;
	[Order(2)]
	public long TotalBytes;
	[Order(3)]
	public byte[] Header;
	[Order(4)]
	public byte[] Footer;
	[Order(5)]
	public List<FragmentItem> Sections;
	[Order(6)]
	public List<FragmentItem> Fragments;
	[Order(7)]
	public int Rows;
	[Order(8)]
	public int Columns;
	[Order(9)]
	public int Depth;
	[Order(10)]
	public int Lanes;
	[Order(11)]
	public int Slots;
	[Order(12)]
	public int Retries;
	[Order(13)]
	public int Timeout;
	[Order(14)]
	public int Priority;
	[Order(15)]
	public int Weight;
	[Order(16)]
	public int Ordinal;
	[Order(17)]
	public string Title;
	[Order(18)]
	public int Revision;
	[Order(19)]
	public int Build;
	[Order(20)]
	public string Owner;
	[Order(21)]
	public int Status;
	[Order(22)]
	public List<Pair> Entries;
	[Order(23)]
	public long ElapsedTicks;
}

[MessageContract]
internal struct CoreHolder
{
	[Order(0)]
	public CoreObject Core;
}

[MessageContract]
internal struct StringPair2
{
	[Order(0)]
	public string Primary;
	[Order(1)]
	public string Secondary;
}

[MessageContract]
internal struct LabelPair
{
	[Order(0)]
	public string Left;
	[Order(1)]
	public string Right;
}

/// <summary>
/// ExportKey returns key material as a byte array and IsAvailable returns a bool. Validate takes
/// the same ProtectedBlob type as IMessageVerifier.VerifyRequest. The interface extends
/// IDisposable, so an implementation can be used in a using block.
/// </summary>
internal interface IKeyExporter : IDisposable
{
	byte[] ExportKey();
	bool IsAvailable();
	PacketReceiver GetSnapshot();
	bool Validate(ProtectedBlob blob);
}

[MessageContract]
internal struct Identity2
{
	[Order(0)]
	public string Name;
	[Order(1)]
	public string Email;
	[Order(2)]
	public string Role;
}

[MessageContract]
internal struct LabeledRef
{
	[Order(0)]
	public string Label;
	[Order(1)]
	public LabelTarget Target;
}

/// <summary>
/// InlineArray(6) makes the struct hold six consecutive T0 values inline, with valid indexes 0 to
/// 5, read by indexing or as a Span&lt;T0&gt;. LayoutKind.Auto lets the runtime choose the field
/// layout.
/// </summary>
[StructLayout(LayoutKind.Auto)]
[InlineArray(6)]
internal struct SixItemBuffer<T0>
{
	/// <summary>
	/// An inline array must declare exactly one instance field. It is element 0, and the runtime
	/// repeats its storage for the rest, which have no names of their own.
	/// </summary>
	private T0 _element0;
}

/// <summary>
/// Every member has an explicit value, so reordering members changes no number, and no two members
/// share a value. Declaration order is not numeric order: WP55 is 1050 before HMI55 at 1049, and
/// WP100 at 69 and HMI100 at 59 sit among values above 1000. Undefined is 0, the value of
/// default(DeviceModel), and casting an int with no listed member gives an unnamed value rather
/// than an error.
/// </summary>
internal enum DeviceModel : int
{
	Undefined = 0,
	UbiquityRouter = 1028,
	KebC6Smart = 1033,
	RK2X = 1037,
	HMI50 = 1039,
	RT50_WebPanel = 1041,
	LP50_Visu = 1043,
	HMI45 = 1044,
	RT45_WebPanel = 1045,
	RM2X = 1046,
	DM2X = 1047,
	WP55 = 1050,
	HMI55 = 1049,
	WP100 = 69,
	HMI100 = 59,
	HMI80 = 1051,
	CMEE_1756 = 1052,
	HMI60 = 1054,
	OptixPanel_Compact_Lite = 1056,
	OptixEdge = 1063,
	PowerMonitor = 1091,
	LP80 = 1069,
	LP80_Visu = 1070,
	ZENSATIA_6300B_AB1 = 1087,
	ZENSATIA_6300B_SW2 = 1089,
	ZENSATIA_6300P_SW2 = 1090,
	Norbevex_NextGen_Box_6300B_AB1 = 1093,
	Norbevex_NextGen_Box_6300B_SW2 = 1094,
	Norbevex_NextGen_Panel_6300P_SW2 = 1095,
	Norbevex_NextGen_Panel_6300PA_KA2 = 1096,
	PanelView_Standard = 1059,
	PanelView_Pro = 1076,
	OptixPanel_Pro = 1097,
}

[MessageContract]
internal struct SocketAddress
{
	[Order(0)]
	public string Host;
	[Order(1)]
	public string Path;
	[Order(2)]
	public string Scheme;
}

[MessageContract]
internal struct ActivationState
{
	[Order(0)]
	public int Count;
	[Order(1)]
	public bool IsActive;
}

[MessageContract]
internal struct InnerWrapper
{
	[Order(0)]
	public InnerReference Inner;
}

/// <summary>
/// Like LegacyList, this contract is a sealed class, so a reference to it can be null and is shared
/// on assignment, unlike the struct contracts.
/// </summary>
[MessageContract]
internal sealed class ContactCard
{
	[Order(0)]
	public string Name;
	[Order(1)]
	public string Address;
	[Order(2)]
	public string Phone;
	[Order(3)]
	public bool IsPrimary;
}

[MessageContract]
internal struct ToggleState2
{
	[Order(0)]
	public bool IsEnabled;
	[Order(1)]
	public int Level;
}

/// <summary>
/// The callback receives a Runtime enum value plus a native-sized integer, which is 32 bits in a
/// 32-bit process and 64 bits in a 64-bit one.
/// </summary>
internal delegate void UbiquityMessageHandler(Runtime.PhmiUbiquityConnectorIPCMessageEnum message, nint data);

[MessageContract]
internal struct ProcessRecord
{
	/// <summary>
	/// Sixteen fields run from Order 0 to 15. Token is a byte array reference and the rest are ints
	/// and strings, apart from Owner at Order 0, which is an AccountRef.
	/// </summary>
	[Order(0)]
	public AccountRef Owner;
	[Order(1)]
	public int ProcessId;
	[Order(2)]
	public int ThreadCount;
	[Order(3)]
	public int Priority;
	[Order(4)]
	public int Handles;
	[Order(5)]
	public int ExitCode;
	[Order(6)]
	public string Name;
	[Order(7)]
	public string Path;
	[Order(8)]
	public string Arguments;
	[Order(9)]
	public string WorkingDirectory;
	[Order(10)]
	public string Environment;
	[Order(11)]
	public string UserName;
	[Order(12)]
	public string Domain;
	[Order(13)]
	public byte[] Token;
	[Order(14)]
	public int Attempts;
	[Order(15)]
	public string Status;
}

/// <summary>
/// Nothing here keeps Start at or below End or says whether End is inclusive. LocationRef uses this
/// struct as its Span.
/// </summary>
[MessageContract]
internal struct IntRange
{
	[Order(0)]
	public int Start;
	[Order(1)]
	public int End;
}

/// <summary>
/// This has the same shape as UbiquityMessageHandler but takes a different enum, so a method
/// written for one does not match the other.
/// </summary>
internal delegate void RuntimeMessageHandler(Runtime.RuntimeSystemManagerIPCMessageEnum message, nint data);

/// <summary>
/// InlineArray(109) stores 109 T0 values inline, indexes 0 to 108, so the struct's size grows with
/// T0. With T0 as int, for example, it takes 109 × 4 = 436 bytes, and copying it copies all of
/// them.
/// </summary>
[StructLayout(LayoutKind.Auto)]
[InlineArray(109)]
internal struct ExtendedBuffer<T0>
{
	private T0 _element0;
}

/// <summary>
/// Same Order positions as ProjectDefinition for the first three fields, but the number is named
/// Revision rather than Version, and Orders 3 to 5 pair different names and types.
/// </summary>
[MessageContract]
internal struct ProjectSnapshot
{
	[Order(0)]
	public int Revision;
	[Order(1)]
	public RootFolder Root;
	[Order(2)]
	public List<ProfileState> Documents;
	[Order(3)]
	public List<RecordDetails> Folders;
	[Order(4)]
	public List<SessionRecord2> Resources;
	[Order(5)]
	public List<RangeInfo> Links;
	[Order(6)]
	public List<PairRecord> Profiles;
}

[MessageContract]
internal struct StampedLabel
{
	[Order(0)]
	public int Number;
	[Order(1)]
	public string Title;
	[Order(2)]
	public DateTime CreatedOn;
}

/// <summary>
/// Width, Height, Stride and Depth are unsigned 32-bit values. OffsetX, OffsetY, ScaleX and ScaleY
/// are ushort, limited to 0 to 65535. Key and Iv are byte arrays whose lengths are not fixed here.
/// </summary>
[MessageContract]
internal struct RenderContext
{
	[Order(0)]
	public DescriptorRef Descriptor;
	[Order(1)]
	public CodecKind Configuration;
	[Order(2)]
	public PolicyKind Policy;
	[Order(3)]
	public byte[] Key;
	[Order(4)]
	public byte[] Iv;
	[Order(5)]
	public uint Width;
	[Order(6)]
	public uint Height;
	[Order(7)]
	public LayoutSpec PrimaryLayout;
	[Order(8)]
	public uint Stride;
	[Order(9)]
	public uint Depth;
	[Order(10)]
	public LayoutSpec SecondaryLayout;
	[Order(11)]
	public ushort OffsetX;
	[Order(12)]
	public ushort OffsetY;
	[Order(13)]
	public ushort ScaleX;
	[Order(14)]
	public ushort ScaleY;
}

/// <summary>
/// Twenty-seven fields run from Order 0 to 26. Digest, Salt, Iv, Tag and Seal are separate byte
/// arrays, and a default struct leaves each of them null.
/// </summary>
[MessageContract]
internal struct SecureRecord
{
	[Order(0)]
	public uint Created;
	[Order(1)]
	public uint Modified;
	[Order(2)]
	public long Size;
	[Order(3)]
	public byte[] Digest;
	[Order(4)]
	public string Name;
	[Order(5)]
	public string Path;
	[Order(6)]
	public int Threshold;
	[Order(7)]
	public int Limit;
	[Order(8)]
	public int Offset;
	[Order(9)]
	public int Window;
	[Order(10)]
	public int Batch;
	[Order(11)]
	public int Slot;
	[Order(12)]
	public int Lane;
	[Order(13)]
	public int Stage;
	[Order(14)]
	public int Cycle;
	[Order(15)]
	public int Tier;
	[Order(16)]
	public int Shard;
	[Order(17)]
	public int Quota;
	[Order(18)]
	public int Rank;
	[Order(19)]
	public byte[] Salt;
	[Order(20)]
	public byte[] Iv;
	[Order(21)]
	public byte[] Tag;
	[Order(22)]
	public byte[] Seal;
	[Order(23)]
	public string Owner;
	[Order(24)]
	public string Group;
	[Order(25)]
	public string Category;
	[Order(26)]
	public string Comment;
}

[MessageContract]
internal struct PatternMatch
{
	[Order(0)]
	public PatternSource Source;
	[Order(1)]
	public int Begin;
	[Order(2)]
	public int End;
	[Order(3)]
	public string Prefix;
	[Order(4)]
	public string Suffix;
	[Order(5)]
	public bool IsOptional;
}

[MessageContract]
internal struct PayloadHolder
{
	[Order(0)]
	public byte[] Payload;
}

[MessageContract]
internal struct SessionHolder
{
	[Order(0)]
	public SessionToken Session;
}

[MessageContract]
internal struct IdentifiedText
{
	[Order(0)]
	public int Id;
	[Order(1)]
	public string Text;
}

[MessageContract]
internal struct DocumentRecord
{
	/// <summary>
	/// Twenty-five fields run from Order 0 to 24. Checksum and Length are unsigned and are stored
	/// apart from Content, which this struct does not check them against.
	/// </summary>
	[Order(0)]
	public int Version;
	[Order(1)]
	public byte[] Content;
	[Order(2)]
	public string Title;
	[Order(3)]
	public uint Checksum;
	[Order(4)]
	public uint Length;
	[Order(5)]
	public long Timestamp;
	[Order(6)]
	public string Owner;
	[Order(7)]
	public string Location;
	[Order(8)]
	public string Note;
	[Order(9)]
	public string Alias;
	[Order(10)]
	public LicenseKind Kind;
	[Order(11)]
	public bool IsLocked;
	[Order(12)]
	public string Tag;
	[Order(13)]
	public int Left;
	[Order(14)]
	public int Top;
	[Order(15)]
	public int Width;
	[Order(16)]
	public int Height;
	[Order(17)]
	public int MinWidth;
	[Order(18)]
	public int MinHeight;
	[Order(19)]
	public int MaxWidth;
	[Order(20)]
	public int MaxHeight;
	[Order(21)]
	public int Margin;
	[Order(22)]
	public int Padding;
	[Order(23)]
	public int Spacing;
	[Order(24)]
	public byte[] Thumbnail;
}

[MessageContract]
internal struct CountedList
{
	/// <summary>
	/// As with RecordSet, Count is stored next to the collection rather than read from Items.Count.
	/// Items is a non-generic ArrayList of object elements.
	/// </summary>
	[Order(0)]
	public int Count;
	[Order(1)]
	public ArrayList Items;
}

[MessageContract]
internal struct Mapping
{
	[Order(0)]
	public SourceRef Source;
	[Order(1)]
	public ServerEntry Target;
}

/// <summary>
/// IssuedAt and ExpiresAt are DateTimeOffset, so they carry their UTC offset, unlike the DateTime
/// fields of SessionRecord3. Mode is typed LicenseKind, like the Kind and Mode fields of several
/// other contracts.
/// </summary>
[MessageContract]
internal struct TokenCredential
{
	[Order(0)]
	public string Name;
	[Order(1)]
	public int Priority;
	[Order(2)]
	public byte[] Token;
	[Order(3)]
	public uint Flags;
	[Order(4)]
	public uint Generation;
	[Order(5)]
	public uint Epoch;
	[Order(6)]
	public string Host;
	[Order(7)]
	public string Username;
	[Order(8)]
	public string Password;
	[Order(9)]
	public string Domain;
	[Order(10)]
	public LicenseKind Mode;
	[Order(11)]
	public bool IsActive;
	[Order(12)]
	public DateTimeOffset IssuedAt;
	[Order(13)]
	public DateTimeOffset ExpiresAt;
}

[MessageContract]
internal struct IndexedReference
{
	[Order(0)]
	public int Index;
	[Order(1)]
	public IndexTarget Target;
}

[MessageContract]
internal struct NamedGroup
{
	[Order(0)]
	public string Name;
	[Order(1)]
	public List<Endpoint2> Items;
}

[MessageContract]
internal struct LocationDetails
{
	[Order(0)]
	public string Name;
	[Order(1)]
	public LicenseKind Kind;
	[Order(2)]
	public string Description;
	[Order(3)]
	public string Address;
	[Order(4)]
	public string City;
	[Order(5)]
	public string Country;
	[Order(6)]
	public string PostalCode;
	[Order(7)]
	public int Floor;
	[Order(8)]
	public int Room;
	[Order(9)]
	public int Unit;
	[Order(10)]
	public int Zone;
}

/// <summary>
/// No member has the value 0, so default(NetworkType) is an unnamed value. Code that switches on
/// this enum sees 0 for any field never set.
/// </summary>
internal enum NetworkType : int
{
	VPN = 1,
	Ubiquity = 2,
}

[MessageContract]
internal struct RootedCount
{
	[Order(0)]
	public int Ordinal;
	[Order(1)]
	public RootFolder Root;
}

[MessageContract]
internal struct TargetHolder2
{
	[Order(0)]
	public ServerEntry Target;
}

[MessageContract]
internal struct LabelHolder2
{
	[Order(0)]
	public string Label;
}

[MessageContract]
internal struct NamedBlob
{
	[Order(0)]
	public string Name;
	[Order(1)]
	public byte[] Data;
}

/// <summary>
/// StartsAt and EndsAt are DateTimeOffset, and nothing here keeps EndsAt after StartsAt. Items is a
/// reference list that copies of the struct share.
/// </summary>
[MessageContract]
internal struct Schedule
{
	[Order(0)]
	public string Name;
	[Order(1)]
	public string Description;
	[Order(2)]
	public string Owner;
	[Order(3)]
	public string Notes;
	[Order(4)]
	public DateTimeOffset StartsAt;
	[Order(5)]
	public DateTimeOffset EndsAt;
	[Order(6)]
	public List<Token2> Items;
}

/// <summary>
/// Source is a RootSource and Children a List&lt;Text2&gt;. In a default struct Children is null
/// rather than an empty list, so readers must allow for both.
/// </summary>
[MessageContract]
internal struct RootEntries
{
	[Order(0)]
	public RootSource Source;
	[Order(1)]
	public List<Text2> Children;
}
