using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Google.Protobuf.WellKnownTypes;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace RuntimeCoreService
{
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class FolderInformationResponse : IMessage<FolderInformationResponse>, IBufferMessage
    {
        private static readonly MessageParser<FolderInformationResponse> _parser = new MessageParser<FolderInformationResponse>(() => new FolderInformationResponse());

        private UnknownFieldSet _unknownFields;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<FolderInformationResponse> Parser
        {
            get { return _parser; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            get { return CoreOperationsReflection.Descriptor.MessageTypes[2]; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public FolderInformationResponse()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public FolderInformationResponse(FolderInformationResponse other) : this()
        {
            result_ = other.result_;
            path_ = other.path_;
            lastAccessTime_ = other.lastAccessTime_ != null ? other.lastAccessTime_.Clone() : null;
            lastWriteTime_ = other.lastWriteTime_ != null ? other.lastWriteTime_.Clone() : null;
            creationTime_ = other.creationTime_ != null ? other.creationTime_.Clone() : null;
            subFileNames_ = other.subFileNames_.Clone();
            subFolderNames_ = other.subFolderNames_.Clone();
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public FolderInformationResponse Clone()
        {
            return new FolderInformationResponse(this);
        }

        public const int ResultFieldNumber = 1;
        private Types.Result result_ = Types.Result.Success;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public Types.Result Result
        {
            get { return result_; }
            set { result_ = value; }
        }

        public const int PathFieldNumber = 2;
        private string path_ = string.Empty;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string Path
        {
            get { return path_; }
            set { path_ = ProtoPreconditions.CheckNotNull(value, ObfuscatedStrings.GetString(1865659212)); }
        }

        public const int LastAccessTimeFieldNumber = 3;
        private Timestamp lastAccessTime_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public Timestamp LastAccessTime
        {
            get { return lastAccessTime_; }
            set { lastAccessTime_ = value; }
        }

        public const int LastWriteTimeFieldNumber = 4;
        private Timestamp lastWriteTime_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public Timestamp LastWriteTime
        {
            get { return lastWriteTime_; }
            set { lastWriteTime_ = value; }
        }

        public const int CreationTimeFieldNumber = 5;
        private Timestamp creationTime_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public Timestamp CreationTime
        {
            get { return creationTime_; }
            set { creationTime_ = value; }
        }

        public const int SubFileNamesFieldNumber = 6;
        private static readonly FieldCodec<string> _repeated_subFileNames_codec = FieldCodec.ForString(50);
        private readonly RepeatedField<string> subFileNames_ = new RepeatedField<string>();

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public RepeatedField<string> SubFileNames
        {
            get { return subFileNames_; }
        }

        public const int SubFolderNamesFieldNumber = 7;
        private static readonly FieldCodec<string> _repeated_subFolderNames_codec = FieldCodec.ForString(58);
        private readonly RepeatedField<string> subFolderNames_ = new RepeatedField<string>();

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public RepeatedField<string> SubFolderNames
        {
            get { return subFolderNames_; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as FolderInformationResponse);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(FolderInformationResponse other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (Result != other.Result) return false;
            if (Path != other.Path) return false;
            if (!object.Equals(LastAccessTime, other.LastAccessTime)) return false;
            if (!object.Equals(LastWriteTime, other.LastWriteTime)) return false;
            if (!object.Equals(CreationTime, other.CreationTime)) return false;
            if (!subFileNames_.Equals(other.subFileNames_)) return false;
            if (!subFolderNames_.Equals(other.subFolderNames_)) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (Result != Types.Result.Success) hash ^= Result.GetHashCode();
            if (Path.Length != 0) hash ^= Path.GetHashCode();
            if (lastAccessTime_ != null) hash ^= LastAccessTime.GetHashCode();
            if (lastWriteTime_ != null) hash ^= LastWriteTime.GetHashCode();
            if (creationTime_ != null) hash ^= CreationTime.GetHashCode();
            hash ^= subFileNames_.GetHashCode();
            hash ^= subFolderNames_.GetHashCode();
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (Result != Types.Result.Success)
            {
                output.WriteRawTag(8);
                output.WriteEnum((int)Result);
            }
            if (Path.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteString(Path);
            }
            if (lastAccessTime_ != null)
            {
                output.WriteRawTag(26);
                output.WriteMessage(LastAccessTime);
            }
            if (lastWriteTime_ != null)
            {
                output.WriteRawTag(34);
                output.WriteMessage(LastWriteTime);
            }
            if (creationTime_ != null)
            {
                output.WriteRawTag(42);
                output.WriteMessage(CreationTime);
            }
            subFileNames_.WriteTo(ref output, _repeated_subFileNames_codec);
            subFolderNames_.WriteTo(ref output, _repeated_subFolderNames_codec);
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (Result != Types.Result.Success)
            {
                size += 1 + CodedOutputStream.ComputeEnumSize((int)Result);
            }
            if (Path.Length != 0)
            {
                size += 1 + CodedOutputStream.ComputeStringSize(Path);
            }
            if (lastAccessTime_ != null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(LastAccessTime);
            }
            if (lastWriteTime_ != null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(LastWriteTime);
            }
            if (creationTime_ != null)
            {
                size += 1 + CodedOutputStream.ComputeMessageSize(CreationTime);
            }
            size += subFileNames_.CalculateSize(_repeated_subFileNames_codec);
            size += subFolderNames_.CalculateSize(_repeated_subFolderNames_codec);
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(FolderInformationResponse other)
        {
            if (other == null)
            {
                return;
            }
            if (other.Result != Types.Result.Success)
            {
                Result = other.Result;
            }
            if (other.Path.Length != 0)
            {
                Path = other.Path;
            }
            if (other.lastAccessTime_ != null)
            {
                if (lastAccessTime_ == null)
                {
                    LastAccessTime = new Timestamp();
                }
                LastAccessTime.MergeFrom(other.LastAccessTime);
            }
            if (other.lastWriteTime_ != null)
            {
                if (lastWriteTime_ == null)
                {
                    LastWriteTime = new Timestamp();
                }
                LastWriteTime.MergeFrom(other.LastWriteTime);
            }
            if (other.creationTime_ != null)
            {
                if (creationTime_ == null)
                {
                    CreationTime = new Timestamp();
                }
                CreationTime.MergeFrom(other.CreationTime);
            }
            subFileNames_.Add(other.subFileNames_);
            subFolderNames_.Add(other.subFolderNames_);
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                if ((tag & 7) == 4)
                {
                    return;
                }
                switch (tag)
                {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 8:
                        Result = (Types.Result)input.ReadEnum();
                        break;
                    case 18:
                        Path = input.ReadString();
                        break;
                    case 26:
                        if (lastAccessTime_ == null)
                        {
                            LastAccessTime = new Timestamp();
                        }
                        input.ReadMessage(LastAccessTime);
                        break;
                    case 34:
                        if (lastWriteTime_ == null)
                        {
                            LastWriteTime = new Timestamp();
                        }
                        input.ReadMessage(LastWriteTime);
                        break;
                    case 42:
                        if (creationTime_ == null)
                        {
                            CreationTime = new Timestamp();
                        }
                        input.ReadMessage(CreationTime);
                        break;
                    case 50:
                        subFileNames_.AddEntriesFrom(ref input, _repeated_subFileNames_codec);
                        break;
                    case 58:
                        subFolderNames_.AddEntriesFrom(ref input, _repeated_subFolderNames_codec);
                        break;
                }
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static class Types
        {
            public enum Result
            {
                [OriginalName("SUCCESS")] Success = 0,
                [OriginalName("GENERIC_ERROR")] GenericError = 1,
                [OriginalName("FOLDER_NOT_FOUND")] FolderNotFound = 2,
                [OriginalName("UNAUTHORIZED_ACCESS")] UnauthorizedAccess = 3,
                [OriginalName("NOT_ACCESSIBLE_BY_FILE_TRANSFER")] NotAccessibleByFileTransfer = 4,
                [OriginalName("SPECIAL_ENTRY")] SpecialEntry = 5,
            }
        }
    }
}
