/*
 * Defines two protocol buffer message classes: one holds a list of desktop sessions plus a current
 * session number, and the other holds a path, a name and two flags for a file-creation check. In
 * both, the static Parser makes an empty instance and InternalMergeFrom fills it by switching on
 * wire tags. InternalWriteTo emits the same tags in field-number order, and CalculateSize must
 * agree byte for byte with what it writes. A field holding its default value is neither written
 * nor hashed, so a default field and an absent field read back the same. Tags that match no field
 * are kept in _unknownFields and written back out, so they survive a parse-and-write round trip.
 */
namespace RuntimeCoreService;

/// <summary>
/// Message with a repeated list of ActiveDesktopSession (field 1) and an int CurrentSessionID
/// (field 2); the debugger shows the JSON text from ToString.
/// </summary>
[System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
public sealed class ActiveSessionsNotification : global::Google.Protobuf.IMessage<ActiveSessionsNotification>, global::Google.Protobuf.IMessage, global::System.IEquatable<ActiveSessionsNotification>, global::Google.Protobuf.IDeepCloneable<ActiveSessionsNotification>, global::Google.Protobuf.IBufferMessage
{
    /// <summary>
    /// Holds tags that InternalMergeFrom could not match and stays null until the first one
    /// arrives; Equals, GetHashCode, CalculateSize and InternalWriteTo all take it into account.
    /// </summary>
    private global::Google.Protobuf.UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ActiveSessionsNotification()
    {
    }
    /// <summary>
    /// Deep copy behind Clone: RepeatedField.Clone also clones each session message, so edits to
    /// the copy's sessions do not reach the source.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ActiveSessionsNotification(ActiveSessionsNotification other) : this()
    {
        activeDesktopSessions_ = other.activeDesktopSessions_.Clone();
        currentSessionID_ = other.currentSessionID_;
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// The factory gives the parser an empty instance, which InternalMergeFrom then fills.
    /// </summary>
    private static readonly global::Google.Protobuf.MessageParser<ActiveSessionsNotification> _parser = new global::Google.Protobuf.MessageParser<ActiveSessionsNotification>(() => new ActiveSessionsNotification());
    /// <summary>
    /// Readonly with no property setter, so callers change the list in place, and parsing or
    /// MergeFrom appends to it instead of replacing it.
    /// </summary>
    private readonly global::Google.Protobuf.Collections.RepeatedField<ActiveDesktopSession> activeDesktopSessions_ = [];
    /// <summary>
    /// Tag 10 is (1 &lt;&lt; 3) | 2, field 1 with the length-delimited wire type; the same codec
    /// writes each element and reads it in case 10 of InternalMergeFrom.
    /// </summary>
    private static readonly global::Google.Protobuf.FieldCodec<ActiveDesktopSession> _repeated_activeDesktopSessions_codec = global::Google.Protobuf.FieldCodec.ForMessage(10, ActiveDesktopSession.Parser);

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.MessageParser<ActiveSessionsNotification> Parser { get { return _parser; } }

    /// <summary>
    /// Binds the class to entry 1 of the file descriptor's message list; reflection-based code such
    /// as the JSON formatter behind ToString reads field names from it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
      get { return global::RuntimeCoreService.CoreOperationsReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    global::Google.Protobuf.Reflection.MessageDescriptor global::Google.Protobuf.IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ActiveSessionsNotification Clone() {
      return new ActiveSessionsNotification(this);
    }

    /// <summary>Field number for the "activeDesktopSessions" field.</summary>
    public const int ActiveDesktopSessionsFieldNumber = 1;
    /// <summary>
    /// Has no setter, so replace the contents with Clear and Add rather than by assigning a new
    /// list.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Google.Protobuf.Collections.RepeatedField<ActiveDesktopSession> ActiveDesktopSessions {
      get { return activeDesktopSessions_; }
    }

    /// <summary>Field number for the "currentSessionID" field.</summary>
    public const int CurrentSessionIDFieldNumber = 2;
    private int currentSessionID_;
    /// <summary>
    /// Zero is the default and is never written, so a sender that sets 0 and one that leaves the
    /// field unset look the same to the reader.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CurrentSessionID {
      get { return currentSessionID_; }
      set {
        currentSessionID_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as ActiveSessionsNotification);
    }

    /// <summary>
    /// Compares the sessions element by element in order, then the ID, then the unknown fields; two
    /// messages with equal known fields but different unknown fields are unequal.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(ActiveSessionsNotification other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if(!activeDesktopSessions_.Equals(other.activeDesktopSessions_)) return false;
      if (CurrentSessionID != other.CurrentSessionID) return false;
      return object.Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// XORs the hashes of the fields that Equals compares, skipping a zero ID because it never
    /// changes equality; the list is hashed even when it is empty.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      hash ^= activeDesktopSessions_.GetHashCode();
      if (CurrentSessionID != 0) hash ^= CurrentSessionID.GetHashCode();
      if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(global::Google.Protobuf.CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    /// <summary>
    /// Writes every session as tag 10, then a length prefix, then its bytes; then the ID as tag 16,
    /// which is (2 &lt;&lt; 3) | 0 with a varint value, only if it is nonzero; then any kept
    /// unknown fields.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void global::Google.Protobuf.IBufferMessage.InternalWriteTo(ref global::Google.Protobuf.WriteContext output) {
      activeDesktopSessions_.WriteTo(ref output, _repeated_activeDesktopSessions_codec);
      if (CurrentSessionID != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(CurrentSessionID);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Must equal the byte count InternalWriteTo produces, because an enclosing message writes it
    /// as this message's length prefix. With ID 5 and no sessions the result is 1 tag byte plus 1
    /// varint byte, which is 2. A negative ID costs 1 + 10 bytes, since a negative int32 is
    /// sign-extended to a ten-byte varint.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      size += activeDesktopSessions_.CalculateSize(_repeated_activeDesktopSessions_codec);
      if (CurrentSessionID != 0) {
        size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeInt32Size(CurrentSessionID);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Does nothing for null. Appends the other message's sessions after this one's and copies its
    /// ID only when it is nonzero, so a merge never resets the ID. An ID of 3 merged with 0 stays
    /// 3, and merged with 7 becomes 7.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(ActiveSessionsNotification other) {
      if (other == null) {
        return;
      }
      activeDesktopSessions_.Add(other.activeDesktopSessions_);
      if (other.CurrentSessionID != 0) {
        CurrentSessionID = other.CurrentSessionID;
      }
      _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Reads into this instance without clearing it first, so parsing into a reused instance adds
    /// to its existing sessions.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(global::Google.Protobuf.CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void global::Google.Protobuf.IBufferMessage.InternalMergeFrom(ref global::Google.Protobuf.ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks the end of a group; when this message is nested in a group, parsing
      // stops here and control goes back to the caller.
      if ((tag & 7) == 4) {
        return;
      }
      switch(tag) {
          // Any other tag, including a known field number sent with a different wire type, is kept
          // as an unknown field instead of raising an error.
          default:
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each tag-10 entry adds one session, so sessions may be spread across the stream and
            // are kept in the order they arrive.
            activeDesktopSessions_.AddEntriesFrom(ref input, _repeated_activeDesktopSessions_codec);
            break;
          }
          case 16: {
            // A later tag 16 overwrites an earlier one, so the last value wins.
            CurrentSessionID = input.ReadInt32();
            break;
          }
        }
      }
    }
}

/// <summary>
/// Message with string fields Path (1) and Name (2) and bool flags Overwrite (3) and Resume (4).
/// </summary>
[System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
public sealed class CanCreateFileRequest : global::Google.Protobuf.IMessage<CanCreateFileRequest>, global::Google.Protobuf.IMessage, global::System.IEquatable<CanCreateFileRequest>, global::Google.Protobuf.IDeepCloneable<CanCreateFileRequest>, global::Google.Protobuf.IBufferMessage
{
    private global::Google.Protobuf.UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CanCreateFileRequest()
    {
    }
    /// <summary>
    /// Copies all four fields; strings are immutable, so sharing the references is enough, while
    /// the unknown fields are cloned.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CanCreateFileRequest(CanCreateFileRequest other) : this()
    {
        path_ = other.path_;
        name_ = other.name_;
        overwrite_ = other.overwrite_;
        resume_ = other.resume_;
        _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
    }

    private static readonly global::Google.Protobuf.MessageParser<CanCreateFileRequest> _parser = new global::Google.Protobuf.MessageParser<CanCreateFileRequest>(() => new CanCreateFileRequest());

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.MessageParser<CanCreateFileRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
      // Binds the class to entry 3 of the file descriptor's message list, which reflection and
      // JSON output use for field names.
      get { return global::RuntimeCoreService.CoreOperationsReflection.Descriptor.MessageTypes[3]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    global::Google.Protobuf.Reflection.MessageDescriptor global::Google.Protobuf.IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public CanCreateFileRequest Clone() {
      return new CanCreateFileRequest(this);
    }

    /// <summary>Field number for the "path" field.</summary>
    public const int PathFieldNumber = 1;
    /// <summary>
    /// Starts as an empty string, and the setter's null check keeps it non-null, so the Length
    /// checks elsewhere in the class cannot throw.
    /// </summary>
    private string path_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Path {
      get { return path_; }
      set {
        // CheckNotNull throws ArgumentNullException for null; to clear the field, assign an empty
        // string.
        path_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, ObfuscatedStrings.GetString(1865659212));
      }
    }

    /// <summary>Field number for the "name" field.</summary>
    public const int NameFieldNumber = 2;
    private string name_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Name {
      get { return name_; }
      set {
        name_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, ObfuscatedStrings.GetString(1865659212));
      }
    }

    /// <summary>Field number for the "overwrite" field.</summary>
    public const int OverwriteFieldNumber = 3;
    /// <summary>
    /// False is the default and is never written, so false and unset cannot be told apart after a
    /// round trip.
    /// </summary>
    private bool overwrite_;
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Overwrite {
      get { return overwrite_; }
      set {
        overwrite_ = value;
      }
    }

    /// <summary>Field number for the "resume" field.</summary>
    public const int ResumeFieldNumber = 4;
    private bool resume_;
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Resume {
      get { return resume_; }
      set {
        resume_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as CanCreateFileRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(CanCreateFileRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // C# string == compares by ordinal value, not by reference, so two strings with the same
      // characters compare equal.
      if (Path != other.Path) return false;
      if (Name != other.Name) return false;
      if (Overwrite != other.Overwrite) return false;
      if (Resume != other.Resume) return false;
      return object.Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (Path.Length != 0) hash ^= Path.GetHashCode();
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (Overwrite != false) hash ^= Overwrite.GetHashCode();
      if (Resume != false) hash ^= Resume.GetHashCode();
      if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(global::Google.Protobuf.CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void global::Google.Protobuf.IBufferMessage.InternalWriteTo(ref global::Google.Protobuf.WriteContext output) {
      if (Path.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(Path);
      }
      if (Name.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(Name);
      }
      if (Overwrite != false) {
        output.WriteRawTag(24);
        output.WriteBool(Overwrite);
      }
      if (Resume != false) {
        output.WriteRawTag(32);
        output.WriteBool(Resume);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (Path.Length != 0) {
        size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeStringSize(Path);
      }
      if (Name.Length != 0) {
        size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeStringSize(Name);
      }
      if (Overwrite != false) {
        size += 1 + 1;
      }
      if (Resume != false) {
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(CanCreateFileRequest other) {
      if (other == null) {
        return;
      }
      if (other.Path.Length != 0) {
        Path = other.Path;
      }
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      if (other.Overwrite != false) {
        Overwrite = other.Overwrite;
      }
      if (other.Resume != false) {
        Resume = other.Resume;
      }
      _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(global::Google.Protobuf.CodedInputStream input) {
      // Merges into the existing values without resetting them first.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void global::Google.Protobuf.IBufferMessage.InternalMergeFrom(ref global::Google.Protobuf.ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 ends a group that encloses this message, so parsing returns to the caller.
      if ((tag & 7) == 4) {
        return;
      }
      switch(tag) {
          default:
            // Unmatched tags, including a known field number sent with a different wire type, are
            // kept as unknown fields.
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // A repeated tag 10 overwrites the earlier value, so the last path in the stream wins.
            Path = input.ReadString();
            break;
          }
          case 18: {
            Name = input.ReadString();
            break;
          }
          case 24: {
            // ReadBool reads a varint and treats any nonzero value as true.
            Overwrite = input.ReadBool();
            break;
          }
          case 32: {
            Resume = input.ReadBool();
            break;
          }
        }
      }
    }
}
