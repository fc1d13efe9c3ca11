/*
 * Holds one request that carries at most one of four sub-requests (start, stop, restart, or an
 * ExecuteCADCommand) in a single oneof slot made of _oneofObj and _oneofCase. Each typed property
 * reads through a case check and writes both fields together, so choosing one member drops any
 * other. Writing goes WriteTo → InternalWriteTo, which emits the active member and then any
 * unknown fields; CalculateSize counts the same bytes. Parsing goes Parser or
 * MergeFrom(CodedInputStream) → InternalMergeFrom, which reads tags in a loop and keeps
 * unrecognised fields so they survive re-serialization. Clone, Equals and GetHashCode all follow
 * the active case.
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace RuntimeCoreService
{
    [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
    public sealed partial class RemoteDesktopRequest : global::Google.Protobuf.IMessage<global::RuntimeCoreService.RemoteDesktopRequest>, global::Google.Protobuf.IMessage, global::System.IEquatable<global::RuntimeCoreService.RemoteDesktopRequest>, global::Google.Protobuf.IDeepCloneable<global::RuntimeCoreService.RemoteDesktopRequest>, global::Google.Protobuf.IBufferMessage
    {
        /// <summary>
        /// Shared parser. Its factory makes a fresh empty instance for each parse, and
        /// InternalMergeFrom then fills that instance.
        /// </summary>
        private static readonly pb::MessageParser<RemoteDesktopRequest> _parser = new pb::MessageParser<RemoteDesktopRequest>(() => new RemoteDesktopRequest());
        /// <summary>
        /// Fields read with tags this type does not recognise. They are kept so that writing the
        /// message out again reproduces them. The value is null until the first such field is read
        /// or merged in.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        /// <summary>
        /// Deep copy. The active sub-request is cloned rather than shared, so later changes to the
        /// copy do not reach the source. When the case is None, no switch branch runs and only
        /// unknown fields are copied.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public RemoteDesktopRequest(RemoteDesktopRequest other)
            : this()
        {
            switch (other.RemoteDesktopRequestCase)
            {
                case RemoteDesktopRequestOneofCase.StartRemoteDesktopRequest:
                    StartRemoteDesktopRequest = other.StartRemoteDesktopRequest.Clone();
                    break;
                case RemoteDesktopRequestOneofCase.StopRemoteDesktopRequest:
                    StopRemoteDesktopRequest = other.StopRemoteDesktopRequest.Clone();
                    break;
                case RemoteDesktopRequestOneofCase.ExecuteCADCommand:
                    ExecuteCADCommand = other.ExecuteCADCommand.Clone();
                    break;
                case RemoteDesktopRequestOneofCase.RestartRemoteDesktopRequest:
                    RestartRemoteDesktopRequest = other.RestartRemoteDesktopRequest.Clone();
                    break;
            }

            // Unknown fields are copied as well, so a clone serializes to the same bytes as its
            // source.
            _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        /// <summary>
        /// Entry point for parsing bytes or streams into new instances. It returns the single
        /// shared parser.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pb::MessageParser<RemoteDesktopRequest> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static pbr::MessageDescriptor Descriptor
        {
            // The descriptor is the first message type listed by
            // CoreOperationsReflection.Descriptor. Reflection-based code such as JsonFormatter
            // uses it to look up field names and numbers.
            get { return global::RuntimeCoreService.CoreOperationsReflection.Descriptor.MessageTypes[0]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        /// <summary>
        /// Goes through the copy constructor, so the result is a deep copy.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public RemoteDesktopRequest Clone()
        {
            return new RemoteDesktopRequest(this);
        }

        /// <summary>Field number for the "StartRemoteDesktopRequest" field.</summary>
        public const int StartRemoteDesktopRequestFieldNumber = 1;
        /// <summary>
        /// The getter returns the object only when _oneofCase says Start is active; otherwise it
        /// returns null, even if another sub-request is held. Setting a non-null value replaces
        /// whichever sub-request was held. Setting null clears the slot to None whatever case was
        /// active, so assigning null here while Stop is held drops Stop.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::RuntimeCoreService.StartRemoteDesktopRequest StartRemoteDesktopRequest
        {
            get
            {
#pragma warning disable CS0612, CS0618 // Obsolete field - handled without warnings to reduce user noise
                return _oneofCase == RemoteDesktopRequestOneofCase.StartRemoteDesktopRequest
                    ? (global::RuntimeCoreService.StartRemoteDesktopRequest)_oneofObj
                    : null;
#pragma warning restore CS0612, CS0618 // Obsolete field
            }
            set
            {
#pragma warning disable CS0612, CS0618 // Obsolete field - handled without warnings to reduce user noise
                _oneofObj = value;
                _oneofCase = value == null ? RemoteDesktopRequestOneofCase.None : RemoteDesktopRequestOneofCase.StartRemoteDesktopRequest;
#pragma warning restore CS0612, CS0618 // Obsolete field
            }
        }

        /// <summary>Field number for the "StopRemoteDesktopRequest" field.</summary>
        public const int StopRemoteDesktopRequestFieldNumber = 2;
        /// <summary>
        /// Same single-slot rules as StartRemoteDesktopRequest, applied to field number 2 and the
        /// StopRemoteDesktopRequest case.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::RuntimeCoreService.StopRemoteDesktopRequest StopRemoteDesktopRequest
        {
            get
            {
#pragma warning disable CS0612, CS0618 // Obsolete field - handled without warnings to reduce user noise
                return _oneofCase == RemoteDesktopRequestOneofCase.StopRemoteDesktopRequest
                    ? (global::RuntimeCoreService.StopRemoteDesktopRequest)_oneofObj
                    : null;
#pragma warning restore CS0612, CS0618 // Obsolete field
            }
            set
            {
#pragma warning disable CS0612, CS0618 // Obsolete field - handled without warnings to reduce user noise
                _oneofObj = value;
                _oneofCase = value == null ? RemoteDesktopRequestOneofCase.None : RemoteDesktopRequestOneofCase.StopRemoteDesktopRequest;
#pragma warning restore CS0612, CS0618 // Obsolete field
            }
        }

        /// <summary>Field number for the "ExecuteCADCommand" field.</summary>
        public const int ExecuteCADCommandFieldNumber = 3;
        /// <summary>
        /// Same single-slot rules as StartRemoteDesktopRequest, applied to field number 3 and the
        /// ExecuteCADCommand case.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::RuntimeCoreService.ExecuteCADCommand ExecuteCADCommand
        {
            get
            {
#pragma warning disable CS0612, CS0618 // Obsolete field - handled without warnings to reduce user noise
                return _oneofCase == RemoteDesktopRequestOneofCase.ExecuteCADCommand
                    ? (global::RuntimeCoreService.ExecuteCADCommand)_oneofObj
                    : null;
#pragma warning restore CS0612, CS0618 // Obsolete field
            }
            set
            {
#pragma warning disable CS0612, CS0618 // Obsolete field - handled without warnings to reduce user noise
                _oneofObj = value;
                _oneofCase = value == null ? RemoteDesktopRequestOneofCase.None : RemoteDesktopRequestOneofCase.ExecuteCADCommand;
#pragma warning restore CS0612, CS0618 // Obsolete field
            }
        }

        /// <summary>Field number for the "RestartRemoteDesktopRequest" field.</summary>
        public const int RestartRemoteDesktopRequestFieldNumber = 4;
        /// <summary>
        /// Same single-slot rules as StartRemoteDesktopRequest, applied to field number 4 and the
        /// RestartRemoteDesktopRequest case.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::RuntimeCoreService.RestartRemoteDesktopRequest RestartRemoteDesktopRequest
        {
            get
            {
#pragma warning disable CS0612, CS0618 // Obsolete field - handled without warnings to reduce user noise
                return _oneofCase == RemoteDesktopRequestOneofCase.RestartRemoteDesktopRequest
                    ? (global::RuntimeCoreService.RestartRemoteDesktopRequest)_oneofObj
                    : null;
#pragma warning restore CS0612, CS0618 // Obsolete field
            }
            set
            {
#pragma warning disable CS0612, CS0618 // Obsolete field - handled without warnings to reduce user noise
                _oneofObj = value;
                _oneofCase = value == null ? RemoteDesktopRequestOneofCase.None : RemoteDesktopRequestOneofCase.RestartRemoteDesktopRequest;
#pragma warning restore CS0612, CS0618 // Obsolete field
            }
        }

        /// <summary>
        /// The one storage slot shared by all four properties. The getters cast it without
        /// checking, so its runtime type must always match _oneofCase.
        /// </summary>
        private object _oneofObj;
        /// <summary>
        /// Records which property owns _oneofObj. None means the slot is empty, and then all four
        /// getters return null.
        /// </summary>
        private RemoteDesktopRequestOneofCase _oneofCase = RemoteDesktopRequestOneofCase.None;

        /// <summary>Gets which single one of the related fields is set.</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public RemoteDesktopRequestOneofCase RemoteDesktopRequestCase
        {
            get { return _oneofCase; }
        }

        /// <summary>Clears the value of the oneof if it's currently set to a field in the oneof.</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void ClearRemoteDesktopRequest()
        {
#pragma warning disable CS0612, CS0618 // Obsolete field - handled without warnings to reduce user noise
            // Both shared fields are reset together, so no getter can return the dropped object.
            // Unknown fields are left untouched.
            _oneofCase = RemoteDesktopRequestOneofCase.None;
            _oneofObj = null;
#pragma warning restore CS0612, CS0618 // Obsolete field
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            // Anything that is not a RemoteDesktopRequest becomes null through the as cast and so
            // compares unequal.
            return Equals(other as RemoteDesktopRequest);
        }

        /// <summary>
        /// Value equality. Comparing all four getters covers the slot, because on each side only
        /// the active getter is non-null and object.Equals treats two nulls as equal. The case
        /// values and the unknown fields must then match as well.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(RemoteDesktopRequest other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (!object.Equals(StartRemoteDesktopRequest, other.StartRemoteDesktopRequest)) return false;
            if (!object.Equals(StopRemoteDesktopRequest, other.StopRemoteDesktopRequest)) return false;
            if (!object.Equals(ExecuteCADCommand, other.ExecuteCADCommand)) return false;
            if (!object.Equals(RestartRemoteDesktopRequest, other.RestartRemoteDesktopRequest)) return false;
            if (RemoteDesktopRequestCase != other.RemoteDesktopRequestCase) return false;
            // This is the static object.Equals, so two null unknown-field sets compare equal.
            return Equals(_unknownFields, other._unknownFields);
        }

        /// <summary>
        /// The hash starts at 1, XORs in the active sub-request's hash, then the case as an int,
        /// then the unknown fields if there are any. For example, an empty message hashes to 1 ^ 0
        /// = 1. With Stop active and h as that object's hash, the result is 1 ^ h ^ 2. Messages
        /// that Equals treats as equal hash alike because the same parts are used.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (_oneofCase == RemoteDesktopRequestOneofCase.StartRemoteDesktopRequest) hash ^= StartRemoteDesktopRequest.GetHashCode();
            if (_oneofCase == RemoteDesktopRequestOneofCase.StopRemoteDesktopRequest) hash ^= StopRemoteDesktopRequest.GetHashCode();
            if (_oneofCase == RemoteDesktopRequestOneofCase.ExecuteCADCommand) hash ^= ExecuteCADCommand.GetHashCode();
            if (_oneofCase == RemoteDesktopRequestOneofCase.RestartRemoteDesktopRequest) hash ^= RestartRemoteDesktopRequest.GetHashCode();
            hash ^= (int)_oneofCase;
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString()
        {
            // Renders the message in JSON diagnostic form. The DebuggerDisplay attribute on the
            // class shows the same text.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(pb::CodedOutputStream output)
        {
            // Passes the stream's buffer to InternalWriteTo through IBufferMessage, so the actual
            // encoding happens there.
            output.WriteRawMessage(this);
        }

        /// <summary>
        /// At most one known field is written, because only the active case passes its check. Each
        /// tag is the field number shifted left by three, ORed with wire type 2 for a
        /// length-delimited value. So field 1 gives 8|2 = 10, field 2 gives 18, field 3 gives 26
        /// and field 4 gives 34. WriteMessage then writes the sub-message's length followed by its
        /// bytes. Unknown fields come last.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
        {
            if (RemoteDesktopRequestCase == RemoteDesktopRequestOneofCase.StartRemoteDesktopRequest)
            {
                output.WriteRawTag(10);
                output.WriteMessage(StartRemoteDesktopRequest);
            }
            if (RemoteDesktopRequestCase == RemoteDesktopRequestOneofCase.StopRemoteDesktopRequest)
            {
                output.WriteRawTag(18);
                output.WriteMessage(StopRemoteDesktopRequest);
            }
            if (RemoteDesktopRequestCase == RemoteDesktopRequestOneofCase.ExecuteCADCommand)
            {
                output.WriteRawTag(26);
                output.WriteMessage(ExecuteCADCommand);
            }
            if (RemoteDesktopRequestCase == RemoteDesktopRequestOneofCase.RestartRemoteDesktopRequest)
            {
                output.WriteRawTag(34);
                output.WriteMessage(RestartRemoteDesktopRequest);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        /// <summary>
        /// The byte count must equal what InternalWriteTo produces. Each 1 is the tag byte: tags 10
        /// to 34 are below 128, so each fits in a single varint byte. ComputeMessageSize adds the
        /// length prefix and the sub-message body. For example, a Stop request with a 5-byte body
        /// costs 1 + 1 + 5 = 7.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (RemoteDesktopRequestCase == RemoteDesktopRequestOneofCase.StartRemoteDesktopRequest)
            {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(StartRemoteDesktopRequest);
            }
            if (RemoteDesktopRequestCase == RemoteDesktopRequestOneofCase.StopRemoteDesktopRequest)
            {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(StopRemoteDesktopRequest);
            }
            if (RemoteDesktopRequestCase == RemoteDesktopRequestOneofCase.ExecuteCADCommand)
            {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExecuteCADCommand);
            }
            if (RemoteDesktopRequestCase == RemoteDesktopRequestOneofCase.RestartRemoteDesktopRequest)
            {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(RestartRemoteDesktopRequest);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        /// <summary>
        /// A null other is ignored. If other holds a sub-request, this message ends up with the
        /// same case. When this already holds that case, its existing object merges other's
        /// sub-request into itself. Otherwise the getter returns null, a new empty object replaces
        /// whatever this held, and other's content is merged into it. If other's case is None, only
        /// unknown fields are combined.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(RemoteDesktopRequest other)
        {
            if (other == null)
            {
                return;
            }
            switch (other.RemoteDesktopRequestCase)
            {
                case RemoteDesktopRequestOneofCase.StartRemoteDesktopRequest:
                    // The getter also returns null when this message holds a different
                    // sub-request, so this branch covers that case too. Assigning the new object
                    // switches _oneofCase.
                    if (StartRemoteDesktopRequest == null)
                    {
                        StartRemoteDesktopRequest = new global::RuntimeCoreService.StartRemoteDesktopRequest();
                    }
                    StartRemoteDesktopRequest.MergeFrom(other.StartRemoteDesktopRequest);
                    break;
                case RemoteDesktopRequestOneofCase.StopRemoteDesktopRequest:
                    if (StopRemoteDesktopRequest == null)
                    {
                        StopRemoteDesktopRequest = new global::RuntimeCoreService.StopRemoteDesktopRequest();
                    }
                    StopRemoteDesktopRequest.MergeFrom(other.StopRemoteDesktopRequest);
                    break;
                case RemoteDesktopRequestOneofCase.ExecuteCADCommand:
                    if (ExecuteCADCommand == null)
                    {
                        ExecuteCADCommand = new global::RuntimeCoreService.ExecuteCADCommand();
                    }
                    ExecuteCADCommand.MergeFrom(other.ExecuteCADCommand);
                    break;
                case RemoteDesktopRequestOneofCase.RestartRemoteDesktopRequest:
                    if (RestartRemoteDesktopRequest == null)
                    {
                        RestartRemoteDesktopRequest = new global::RuntimeCoreService.RestartRemoteDesktopRequest();
                    }
                    RestartRemoteDesktopRequest.MergeFrom(other.RestartRemoteDesktopRequest);
                    break;
            }
            // Unknown fields from both sides are combined, not replaced.
            _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(pb::CodedInputStream input)
        {
            // Decodes through InternalMergeFrom. Existing contents are merged into rather than
            // cleared first.
            input.ReadRawMessage(this);
        }

        /// <summary>
        /// Parsing loop. ReadTag returns 0 at the end of the input, which ends the loop.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
            // The low three bits of a tag are the wire type, and 4 marks the end of a group.
            // Returning here hands control back to the reader that opened the group.
            if ((tag & 7) == 4)
            {
              // Abort on any end group tag.
              return;
            }
            switch(tag) {
                    default:
                        // Any tag other than the four known ones goes to _unknownFields. That
                        // includes a known field number arriving with an unexpected wire type, for
                        // example tag 8, which is field 1 as a varint.
                        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    // A new sub-object is built for each occurrence. If field 1 is already active,
                    // for example because it appears twice in the input, the earlier value is
                    // merged in first so the two occurrences combine. If a different member was
                    // active, it is replaced, so the last oneof member in the stream wins.
                    case 10: {
                        global::RuntimeCoreService.StartRemoteDesktopRequest subBuilder = new global::RuntimeCoreService.StartRemoteDesktopRequest();
                        if (_oneofCase == RemoteDesktopRequestOneofCase.StartRemoteDesktopRequest) {
                          subBuilder.MergeFrom(StartRemoteDesktopRequest);
                        }
                        input.ReadMessage(subBuilder);
                        // Assigning through the property sets _oneofCase at the same time.
                        StartRemoteDesktopRequest = subBuilder;
                        break;
                    }
                    // Same rules as tag 10, applied to field 2.
                    case 18: {
                        global::RuntimeCoreService.StopRemoteDesktopRequest subBuilder = new global::RuntimeCoreService.StopRemoteDesktopRequest();
                        if (_oneofCase == RemoteDesktopRequestOneofCase.StopRemoteDesktopRequest) {
                          subBuilder.MergeFrom(StopRemoteDesktopRequest);
                        }
                        input.ReadMessage(subBuilder);
                        StopRemoteDesktopRequest = subBuilder;
                        break;
                    }
                    // Same rules as tag 10, applied to field 3.
                    case 26: {
                        global::RuntimeCoreService.ExecuteCADCommand subBuilder = new global::RuntimeCoreService.ExecuteCADCommand();
                        if (_oneofCase == RemoteDesktopRequestOneofCase.ExecuteCADCommand) {
                          subBuilder.MergeFrom(ExecuteCADCommand);
                        }
                        input.ReadMessage(subBuilder);
                        ExecuteCADCommand = subBuilder;
                        break;
                    }
                    // Same rules as tag 10, applied to field 4.
                    case 34: {
                        global::RuntimeCoreService.RestartRemoteDesktopRequest subBuilder = new global::RuntimeCoreService.RestartRemoteDesktopRequest();
                        if (_oneofCase == RemoteDesktopRequestOneofCase.RestartRemoteDesktopRequest) {
                          subBuilder.MergeFrom(RestartRemoteDesktopRequest);
                        }
                        input.ReadMessage(subBuilder);
                        RestartRemoteDesktopRequest = subBuilder;
                        break;
                    }
                }
            }
        }

        #region Nested types
        /// <summary>Enum of possible cases for the "RemoteDesktopRequest" oneof.</summary>
        public enum RemoteDesktopRequestOneofCase {
            /// <summary>
            /// None is 0 and each other value equals its field number. So the int cast in
            /// GetHashCode follows the field numbering, and an empty slot contributes 0.
            /// </summary>
            None = 0,
            StartRemoteDesktopRequest = 1,
            StopRemoteDesktopRequest = 2,
            ExecuteCADCommand = 3,
            RestartRemoteDesktopRequest = 4,
        }
        #endregion

    }
}
