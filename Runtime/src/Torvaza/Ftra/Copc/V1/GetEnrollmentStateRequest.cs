using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace Torvaza.Ftra.Copc.V1
{
  /// <summary>
  /// Get Enrollment State request (empty): message 0 of kept/copc.proto, written here because that
  /// file's code is not generated (see CopcReflection).
  /// </summary>
  public sealed class GetEnrollmentStateRequest : pb::IMessage<GetEnrollmentStateRequest>, pb::IBufferMessage
  {
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<GetEnrollmentStateRequest> Parser { get; } = new pb::MessageParser<GetEnrollmentStateRequest>(() => new GetEnrollmentStateRequest());
    public static pbr::MessageDescriptor Descriptor => CopcReflection.Descriptor.MessageTypes[0];
    pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

    public GetEnrollmentStateRequest() { }
    public GetEnrollmentStateRequest(GetEnrollmentStateRequest other) => _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    public GetEnrollmentStateRequest Clone() => new GetEnrollmentStateRequest(this);

    public override bool Equals(object other) => Equals(other as GetEnrollmentStateRequest);
    public bool Equals(GetEnrollmentStateRequest other) => other is not null && (ReferenceEquals(other, this) || Equals(_unknownFields, other._unknownFields));
    public override int GetHashCode() => _unknownFields?.GetHashCode() ?? 1;
    public override string ToString() => pb::JsonFormatter.ToDiagnosticString(this);

    public void WriteTo(pb::CodedOutputStream output) => output.WriteRawMessage(this);
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) => _unknownFields?.WriteTo(ref output);
    public int CalculateSize() => _unknownFields?.CalculateSize() ?? 0;

    public void MergeFrom(GetEnrollmentStateRequest other)
    {
      if (other != null) _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) => input.ReadRawMessage(this);

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
    {
      while (input.ReadTag() != 0)
        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
    }
  }
}
