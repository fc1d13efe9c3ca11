using grpc = global::Grpc.Core;
using pb = global::Google.Protobuf;

namespace RuntimeConnector
{
  /// <summary>
  /// The parts of the service stub that ServiceContract.cs lacks: one deserializer per message
  /// type for the marshallers, and the client's constructors.
  /// </summary>
  public static partial class ServiceContract
  {
    private sealed partial class MarshallerHolder
    {
      public pb::WellKnownTypes.Empty DeserializeEmpty(grpc::DeserializationContext c) => __Helper_DeserializeMessage(c, pb::WellKnownTypes.Empty.Parser);
      public Notification DeserializeNotification(grpc::DeserializationContext c) => __Helper_DeserializeMessage(c, Notification.Parser);
      public ConnectToServerReply DeserializeConnectToServerReply(grpc::DeserializationContext c) => __Helper_DeserializeMessage(c, ConnectToServerReply.Parser);
      public DisconnectFromServerReply DeserializeDisconnectFromServerReply(grpc::DeserializationContext c) => __Helper_DeserializeMessage(c, DisconnectFromServerReply.Parser);
      public StatusReply DeserializeStatusReply(grpc::DeserializationContext c) => __Helper_DeserializeMessage(c, StatusReply.Parser);
      public AnonymousReply DeserializeAnonymousReply(grpc::DeserializationContext c) => __Helper_DeserializeMessage(c, AnonymousReply.Parser);
      public AssistanceRequestInfo DeserializeAssistanceRequestInfo(grpc::DeserializationContext c) => __Helper_DeserializeMessage(c, AssistanceRequestInfo.Parser);
      public OpenAssistanceRequestReply DeserializeOpenAssistanceRequestReply(grpc::DeserializationContext c) => __Helper_DeserializeMessage(c, OpenAssistanceRequestReply.Parser);
      public CloseAssistanceRequestReply DeserializeCloseAssistanceRequestReply(grpc::DeserializationContext c) => __Helper_DeserializeMessage(c, CloseAssistanceRequestReply.Parser);
      public ApproveIncomingRemoteConnectionRequest DeserializeApproveIncomingRemoteConnectionRequest(grpc::DeserializationContext c) => __Helper_DeserializeMessage(c, ApproveIncomingRemoteConnectionRequest.Parser);
      public ApproveIncomingRemoteConnectionReply DeserializeApproveIncomingRemoteConnectionReply(grpc::DeserializationContext c) => __Helper_DeserializeMessage(c, ApproveIncomingRemoteConnectionReply.Parser);
      public DenyIncomingRemoteConnectionRequest DeserializeDenyIncomingRemoteConnectionRequest(grpc::DeserializationContext c) => __Helper_DeserializeMessage(c, DenyIncomingRemoteConnectionRequest.Parser);
      public DenyIncomingRemoteConnectionReply DeserializeDenyIncomingRemoteConnectionReply(grpc::DeserializationContext c) => __Helper_DeserializeMessage(c, DenyIncomingRemoteConnectionReply.Parser);
      public ApplicationLog DeserializeApplicationLog(grpc::DeserializationContext c) => __Helper_DeserializeMessage(c, ApplicationLog.Parser);
      public ChatMessage DeserializeChatMessage(grpc::DeserializationContext c) => __Helper_DeserializeMessage(c, ChatMessage.Parser);
    }

    public partial class ServiceContractClient
    {
      public ServiceContractClient(grpc::ChannelBase channel) : base(channel) { }
      public ServiceContractClient(grpc::CallInvoker callInvoker) : base(callInvoker) { }
      protected ServiceContractClient() : base() { }
      protected ServiceContractClient(ClientBaseConfiguration configuration) : base(configuration) { }
    }
  }
}
