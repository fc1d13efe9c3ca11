#pragma warning disable 1591, 0612
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
namespace Torvaza.Ftra.Copc.V1 {

  #region Messages
  /// <summary>
  /// Get Enrollment State response
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Necessary in generated code that cannot be modified directly")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Miscellaneous", "CA1503:Review logic to reduce complexity", Justification = "Necessary in generated code that cannot be modified directly")]
  public sealed class GetEnrollmentStateResponse : pb::IMessage<GetEnrollmentStateResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser for the type; each parse asks ResponseFactory.Instance.Create for a fresh
    /// empty message and then merges the input into it.
    /// </summary>
    private static readonly pb::MessageParser<GetEnrollmentStateResponse> _parser = new pb::MessageParser<GetEnrollmentStateResponse>(ResponseFactory.Instance.Create);
    /// <summary>
    /// Stays null until an unrecognised field is read or merged in, which is why every use below
    /// checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<GetEnrollmentStateResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Takes the entry at index 1 of the CopcReflection file descriptor's message list, so this
      // index has to match the position of this message in that list.
      get { return global::Torvaza.Ftra.Copc.V1.CopcReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetEnrollmentStateResponse() {
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetEnrollmentStateResponse(GetEnrollmentStateResponse other) : this() {
      // Copies the references of the enum and the three ByteString fields, which is safe because
      // ByteString is immutable; the unknown-field set is cloned so the two messages do not share
      // a mutable set.
      enrollmentState_ = other.enrollmentState_;
      tenantId_ = other.tenantId_;
      deviceId_ = other.deviceId_;
      domainId_ = other.domainId_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetEnrollmentStateResponse Clone() {
      return new GetEnrollmentStateResponse(this);
    }

    /// <summary>Field number for the "enrollment_state" field.</summary>
    public const int EnrollmentStateFieldNumber = 1;
    /// <summary>
    /// Starts at the enum's zero value, which counts as "unset": it is not written, not hashed and
    /// not merged.
    /// </summary>
    private global::Torvaza.Ftra.Copc.V1.EnrollmentState enrollmentState_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Torvaza.Ftra.Copc.V1.EnrollmentState EnrollmentState {
      get { return enrollmentState_; }
      set {
        enrollmentState_ = value;
      }
    }

    /// <summary>Field number for the "tenant_id" field.</summary>
    public const int TenantIdFieldNumber = 2;
    /// <summary>
    /// Starts as an empty ByteString rather than null, so the getter never returns null and the
    /// Length checks below are safe.
    /// </summary>
    private pb::ByteString tenantId_ = pb::ByteString.Empty;

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString TenantId {
      get { return tenantId_; }
      set {
        // Rejects null with an ArgumentNullException; to clear the field, assign ByteString.Empty.
        tenantId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "device_id" field.</summary>
    public const int DeviceIdFieldNumber = 3;
    private pb::ByteString deviceId_ = pb::ByteString.Empty;

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString DeviceId {
      get { return deviceId_; }
      set {
        deviceId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "domain_id" field.</summary>
    public const int DomainIdFieldNumber = 4;
    private pb::ByteString domainId_ = pb::ByteString.Empty;

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString DomainId {
      get { return domainId_; }
      set {
        domainId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as GetEnrollmentStateResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(GetEnrollmentStateResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // ByteString equality compares contents, so two messages built from separate but identical
      // byte arrays are equal.
      if (EnrollmentState != other.EnrollmentState) return false;
      if (TenantId != other.TenantId) return false;
      if (DeviceId != other.DeviceId) return false;
      if (DomainId != other.DomainId) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // XORs in only the non-default fields, so a field left at its default and one never set give
      // the same hash, matching Equals.
      int hash = 1;
      if (EnrollmentState != default(global::Torvaza.Ftra.Copc.V1.EnrollmentState)) hash ^= EnrollmentState.GetHashCode();
      if (TenantId.Length != 0) hash ^= TenantId.GetHashCode();
      if (DeviceId.Length != 0) hash ^= DeviceId.GetHashCode();
      if (DomainId.Length != 0) hash ^= DomainId.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Tag 8 is field 1 with wire type 0 (varint): (1 << 3) | 0.
      if (EnrollmentState != default(global::Torvaza.Ftra.Copc.V1.EnrollmentState)) {
        output.WriteRawTag(8);
        output.WriteEnum((int) EnrollmentState);
      }
      if (TenantId.Length != 0) {
        // Tag 18 is field 2 with wire type 2 (length-delimited): (2 << 3) | 2; tags 26 and 34
        // below follow the same rule for fields 3 and 4.
        output.WriteRawTag(18);
        output.WriteBytes(TenantId);
      }
      if (DeviceId.Length != 0) {
        output.WriteRawTag(26);
        output.WriteBytes(DeviceId);
      }
      if (DomainId.Length != 0) {
        output.WriteRawTag(34);
        output.WriteBytes(DomainId);
      }
      // Fields the parser did not recognise are written back after the known ones, so a
      // read-then-write round trip keeps them.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (EnrollmentState != default(global::Torvaza.Ftra.Copc.V1.EnrollmentState)) {
        // Each tag here fits in one byte, hence the 1; for example, a state value of 2 costs 1 + 1
        // = 2 bytes, and a 16-byte TenantId costs 1 + 1 (length prefix) + 16 = 18 bytes.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) EnrollmentState);
      }
      if (TenantId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(TenantId);
      }
      if (DeviceId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(DeviceId);
      }
      if (DomainId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(DomainId);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(GetEnrollmentStateResponse other) {
      // Merging null is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so merging can set fields but cannot reset one to zero
      // or empty.
      if (other.EnrollmentState != default(global::Torvaza.Ftra.Copc.V1.EnrollmentState)) {
        EnrollmentState = other.EnrollmentState;
      }
      if (other.TenantId.Length != 0) {
        TenantId = other.TenantId;
      }
      if (other.DeviceId.Length != 0) {
        DeviceId = other.DeviceId;
      }
      if (other.DomainId.Length != 0) {
        DomainId = other.DomainId;
      }
      // Combines both unknown-field sets; the result may stay null if neither message has any.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or the current length limit, which ends the
      // loop.
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 marks the end of a group; returning here hands control back to the caller
        // that opened the group.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Unrecognised tags, including known field numbers arriving with an unexpected wire
            // type, are kept rather than dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // The cast accepts any integer, so numbers the enum does not define are kept as they
            // are and written back out unchanged.
            EnrollmentState = (global::Torvaza.Ftra.Copc.V1.EnrollmentState) input.ReadEnum();
            break;
          }
          case 18: {
            // If a field appears more than once, the last value read wins.
            TenantId = input.ReadBytes();
            break;
          }
          case 26: {
            DeviceId = input.ReadBytes();
            break;
          }
          case 34: {
            DomainId = input.ReadBytes();
            break;
          }
        }
      }
    }

    [global::System.Serializable]
    private sealed class ResponseFactory {
      /// <summary>
      /// Single shared factory instance whose Create method the static parser calls to obtain each
      /// empty message before filling it.
      /// </summary>
      public static readonly ResponseFactory Instance = new ResponseFactory();

      internal GetEnrollmentStateResponse Create() {
        return new GetEnrollmentStateResponse();
      }
    }
  }

  /// <summary>
  /// Get Single-Use JWT request
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Necessary in generated code that cannot be modified directly")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Miscellaneous", "CA1503:Review logic to reduce complexity", Justification = "Necessary in generated code that cannot be modified directly")]
  public sealed class GetSingleUseJWTRequest : pb::IMessage<GetSingleUseJWTRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for the request type, built the same way as the reply's parser but with its own
    /// factory.
    /// </summary>
    private static readonly pb::MessageParser<GetSingleUseJWTRequest> _parser = new pb::MessageParser<GetSingleUseJWTRequest>(RequestFactory.Instance.Create);
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<GetSingleUseJWTRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 2 in the same descriptor list; this also depends on the message order in
      // CopcReflection.
      get { return global::Torvaza.Ftra.Copc.V1.CopcReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetSingleUseJWTRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetSingleUseJWTRequest(GetSingleUseJWTRequest other) : this() {
      // Strings are immutable, so copying the reference is enough; the unknown fields get their
      // own clone.
      applicationName_ = other.applicationName_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public GetSingleUseJWTRequest Clone() {
      return new GetSingleUseJWTRequest(this);
    }

    /// <summary>Field number for the "application_name" field.</summary>
    public const int ApplicationNameFieldNumber = 1;
    /// <summary>
    /// An empty string means unset: it is not written, not hashed and not merged.
    /// </summary>
    private string applicationName_ = "";

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ApplicationName {
      get { return applicationName_; }
      set {
        applicationName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as GetSingleUseJWTRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(GetSingleUseJWTRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // C# string inequality is ordinal, so names differing only in letter case are not equal.
      if (ApplicationName != other.ApplicationName) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Skipping the empty name keeps the hash of an unset field the same as that of a message
      // with no name.
      if (ApplicationName.Length != 0) hash ^= ApplicationName.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ApplicationName.Length != 0) {
        // Tag 10 is field 1 with wire type 2: (1 << 3) | 2, since a string is length-delimited.
        output.WriteRawTag(10);
        output.WriteString(ApplicationName);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (ApplicationName.Length != 0) {
        // ComputeStringSize counts the UTF-8 byte length plus its length prefix; for "abc" that is
        // 1 (tag) + 1 + 3 = 5 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ApplicationName);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(GetSingleUseJWTRequest other) {
      if (other == null) {
        return;
      }
      // An empty incoming name leaves the current name unchanged, so a merge cannot clear it.
      if (other.ApplicationName.Length != 0) {
        ApplicationName = other.ApplicationName;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        // Same end-group handling as the reply type: stop and return to the caller.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Reads a length-delimited UTF-8 string; a repeated field 1 overwrites the earlier
            // value.
            ApplicationName = input.ReadString();
            break;
          }
        }
      }
    }

    [global::System.Serializable]
    private sealed class RequestFactory {
      /// <summary>
      /// Singleton factory used only by this type's parser to create each empty request before
      /// merging.
      /// </summary>
      public static readonly RequestFactory Instance = new RequestFactory();

      internal GetSingleUseJWTRequest Create() {
        return new GetSingleUseJWTRequest();
      }
    }
  }

  #endregion
}

#endregion Designer generated code
