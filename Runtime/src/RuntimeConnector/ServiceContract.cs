#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace RuntimeConnector
{
  /// <summary>
  /// Interface exported by the server.
  /// </summary>
  public static partial class ServiceContract
  {
    /// <summary>
    /// Every method descriptor below reads this field while it is being initialised. Static
    /// initialisers in one file run in text order, so it must stay above the method fields; if it
    /// were moved below them, each descriptor would capture null as its service name. Client and
    /// server have to resolve the same string, or calls will not match any registered service.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly string __ServiceName = ObfuscatedStrings.GetString(1865612613);

    /// <summary>
    /// All marshallers share __Helper_SerializeMessage, because serialising only needs the IMessage
    /// interface. Deserialising needs a concrete parser, so each message type has its own
    /// deserializer.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::Google.Protobuf.WellKnownTypes.Empty> __Marshaller_grpc_Empty = grpc::Marshallers.Create(__Helper_SerializeMessage, MarshallerHolder.Instance.DeserializeEmpty);
    /// <summary>
    /// These marshaller fields must also stay above the method fields that use them, for the same
    /// initialisation-order reason that applies to __ServiceName.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::RuntimeConnector.Notification> __Marshaller_grpc_Notification = grpc::Marshallers.Create(__Helper_SerializeMessage, MarshallerHolder.Instance.DeserializeNotification);
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::RuntimeConnector.ConnectToServerReply> __Marshaller_grpc_ConnectToServerReply = grpc::Marshallers.Create(__Helper_SerializeMessage, MarshallerHolder.Instance.DeserializeConnectToServerReply);
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::RuntimeConnector.DisconnectFromServerReply> __Marshaller_grpc_DisconnectFromServerReply = grpc::Marshallers.Create(__Helper_SerializeMessage, MarshallerHolder.Instance.DeserializeDisconnectFromServerReply);
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::RuntimeConnector.StatusReply> __Marshaller_grpc_StatusReply = grpc::Marshallers.Create(__Helper_SerializeMessage, MarshallerHolder.Instance.DeserializeStatusReply);
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::RuntimeConnector.AnonymousReply> __Marshaller_grpc_AnonymousReply = grpc::Marshallers.Create(__Helper_SerializeMessage, MarshallerHolder.Instance.DeserializeAnonymousReply);
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::RuntimeConnector.AssistanceRequestInfo> __Marshaller_grpc_AssistanceRequestInfo = grpc::Marshallers.Create(__Helper_SerializeMessage, MarshallerHolder.Instance.DeserializeAssistanceRequestInfo);
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::RuntimeConnector.OpenAssistanceRequestReply> __Marshaller_grpc_OpenAssistanceRequestReply = grpc::Marshallers.Create(__Helper_SerializeMessage, MarshallerHolder.Instance.DeserializeOpenAssistanceRequestReply);
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::RuntimeConnector.CloseAssistanceRequestReply> __Marshaller_grpc_CloseAssistanceRequestReply = grpc::Marshallers.Create(__Helper_SerializeMessage, MarshallerHolder.Instance.DeserializeCloseAssistanceRequestReply);
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::RuntimeConnector.ApproveIncomingRemoteConnectionRequest> __Marshaller_grpc_ApproveIncomingRemoteConnectionRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, MarshallerHolder.Instance.DeserializeApproveIncomingRemoteConnectionRequest);
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::RuntimeConnector.ApproveIncomingRemoteConnectionReply> __Marshaller_grpc_ApproveIncomingRemoteConnectionReply = grpc::Marshallers.Create(__Helper_SerializeMessage, MarshallerHolder.Instance.DeserializeApproveIncomingRemoteConnectionReply);
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::RuntimeConnector.DenyIncomingRemoteConnectionRequest> __Marshaller_grpc_DenyIncomingRemoteConnectionRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, MarshallerHolder.Instance.DeserializeDenyIncomingRemoteConnectionRequest);
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::RuntimeConnector.DenyIncomingRemoteConnectionReply> __Marshaller_grpc_DenyIncomingRemoteConnectionReply = grpc::Marshallers.Create(__Helper_SerializeMessage, MarshallerHolder.Instance.DeserializeDenyIncomingRemoteConnectionReply);
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::RuntimeConnector.ApplicationLog> __Marshaller_grpc_ApplicationLog = grpc::Marshallers.Create(__Helper_SerializeMessage, MarshallerHolder.Instance.DeserializeApplicationLog);
    /// <summary>
    /// ChatMessage is used in both directions of the duplex Chat call, so this one marshaller
    /// serves as both its request and its response marshaller.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::RuntimeConnector.ChatMessage> __Marshaller_grpc_ChatMessage = grpc::Marshallers.Create(__Helper_SerializeMessage, MarshallerHolder.Instance.DeserializeChatMessage);

    /// <summary>
    /// Server streaming: the client sends one Empty request, and the server writes any number of
    /// Notification messages until the handler finishes or the call is cancelled.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.Notification> __Method_NotificationSubscribe = new grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.Notification>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        ObfuscatedStrings.GetString(1865661677),
        __Marshaller_grpc_Empty,
        __Marshaller_grpc_Notification);

    /// <summary>
    /// Each unary method sends exactly one request and receives exactly one reply. The method name
    /// string must be unique within the service and must match on both ends.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.ConnectToServerReply> __Method_ConnectToServer = new grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.ConnectToServerReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        ObfuscatedStrings.GetString(1865612606),
        __Marshaller_grpc_Empty,
        __Marshaller_grpc_ConnectToServerReply);

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.DisconnectFromServerReply> __Method_DisconnectFromServer = new grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.DisconnectFromServerReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        ObfuscatedStrings.GetString(1865612544),
        __Marshaller_grpc_Empty,
        __Marshaller_grpc_DisconnectFromServerReply);

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.StatusReply> __Method_GetStatus = new grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.StatusReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        ObfuscatedStrings.GetString(1865612781),
        __Marshaller_grpc_Empty,
        __Marshaller_grpc_StatusReply);

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.AnonymousReply> __Method_GetAnonymousID = new grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.AnonymousReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        ObfuscatedStrings.GetString(1865612797),
        __Marshaller_grpc_Empty,
        __Marshaller_grpc_AnonymousReply);

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::RuntimeConnector.AssistanceRequestInfo, global::RuntimeConnector.OpenAssistanceRequestReply> __Method_OpenAssistanceRequest = new grpc::Method<global::RuntimeConnector.AssistanceRequestInfo, global::RuntimeConnector.OpenAssistanceRequestReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        ObfuscatedStrings.GetString(1865612736),
        __Marshaller_grpc_AssistanceRequestInfo,
        __Marshaller_grpc_OpenAssistanceRequestReply);

    /// <summary>
    /// Unlike opening a request, closing one takes an Empty request. The call names no particular
    /// request, so the server decides which open request it closes.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.CloseAssistanceRequestReply> __Method_CloseAssistanceRequest = new grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.CloseAssistanceRequestReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        ObfuscatedStrings.GetString(1865612716),
        __Marshaller_grpc_Empty,
        __Marshaller_grpc_CloseAssistanceRequestReply);

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::RuntimeConnector.ApproveIncomingRemoteConnectionRequest, global::RuntimeConnector.ApproveIncomingRemoteConnectionReply> __Method_ApproveIncomingRemoteConnection = new grpc::Method<global::RuntimeConnector.ApproveIncomingRemoteConnectionRequest, global::RuntimeConnector.ApproveIncomingRemoteConnectionReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        ObfuscatedStrings.GetString(1865612687),
        __Marshaller_grpc_ApproveIncomingRemoteConnectionRequest,
        __Marshaller_grpc_ApproveIncomingRemoteConnectionReply);

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::RuntimeConnector.DenyIncomingRemoteConnectionRequest, global::RuntimeConnector.DenyIncomingRemoteConnectionReply> __Method_DenyIncomingRemoteConnection = new grpc::Method<global::RuntimeConnector.DenyIncomingRemoteConnectionRequest, global::RuntimeConnector.DenyIncomingRemoteConnectionReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        ObfuscatedStrings.GetString(1865612897),
        __Marshaller_grpc_DenyIncomingRemoteConnectionRequest,
        __Marshaller_grpc_DenyIncomingRemoteConnectionReply);

    /// <summary>
    /// Server streaming in the same form as NotificationSubscribe, but it carries ApplicationLog
    /// messages.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.ApplicationLog> __Method_GetApplicationLogs = new grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.ApplicationLog>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        ObfuscatedStrings.GetString(1865612870),
        __Marshaller_grpc_Empty,
        __Marshaller_grpc_ApplicationLog);

    /// <summary>
    /// Duplex streaming: both sides read and write ChatMessage streams independently until each
    /// side completes its own stream.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::RuntimeConnector.ChatMessage, global::RuntimeConnector.ChatMessage> __Method_Chat = new grpc::Method<global::RuntimeConnector.ChatMessage, global::RuntimeConnector.ChatMessage>(
        grpc::MethodType.DuplexStreaming,
        __ServiceName,
        ObfuscatedStrings.GetString(1865612845),
        __Marshaller_grpc_ChatMessage,
        __Marshaller_grpc_ChatMessage);

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    private static class BufferMessageCache<T0>
    {
      /// <summary>
      /// A static field in a generic class is computed once for each closed type argument. The
      /// reflection check therefore runs on the first use for each message type, and every later
      /// deserialisation of that type reads the cached flag.
      /// </summary>
      public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T0));
    }

    [global::System.Serializable]
    private sealed partial class MarshallerHolder
    {
      /// <summary>
      /// The single shared instance whose Deserialize members are bound into every marshaller field
      /// above. Each marshaller pairs the shared serializer with one of these type-specific
      /// deserializers.
      /// </summary>
      public static readonly MarshallerHolder Instance = new MarshallerHolder();
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
    {
      // Protobuf messages that implement IBufferMessage can be written straight into the
      // transport's buffer writer. This avoids building an intermediate byte array for each
      // outgoing message.
      if (message is global::Google.Protobuf.IBufferMessage)
      {
        // The payload length has to be set before anything is written through GetBufferWriter. The
        // size comes from CalculateSize on the same message instance, so the message must not
        // change between this call and WriteTo, or the declared length and the written bytes will
        // differ.
        context.SetPayloadLength(message.CalculateSize());
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        // Complete with no argument closes a payload that was written through the buffer writer.
        // The overload that takes an array is only for the fallback path below, so only one of the
        // two may run for any message.
        context.Complete();
        return;
      }
      // Fallback for messages without buffer support. The whole message is copied into a new
      // array, and that array is handed over as the complete payload.
      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T: global::Google.Protobuf.IMessage<T>
    {
      // The choice of path depends on the message type T and not on the incoming data, so every
      // payload of one type takes the same branch.
      if (BufferMessageCache<T>.IsBufferMessage)
      {
        // Parses directly from the transport's read-only sequence without copying, which is
        // possible only for parsers of buffer-capable messages.
        return parser.ParseFrom(context.PayloadAsReadOnlySequence());
      }
      // Copies the payload into a new array before parsing. This costs one allocation for each
      // message on types without buffer support.
      return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Index 0 assumes this service is the first one declared in the file descriptor. Adding a
      // service above it in the schema would make this property return a different service.
      get { return RuntimeConnectorReflection.Descriptor.Services[0]; }
    }

    /// <summary>Base class for server-side implementations of ServiceContract</summary>
    [grpc::BindServiceMethod(typeof(global::RuntimeConnector.ServiceContract), "BindService")]
    public abstract class ServiceContractBase
    {
      /// <summary>
      /// Request notification streaming.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="responseStream">Used for sending responses back to the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>A task indicating completion of the handler.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task NotificationSubscribe(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::IServerStreamWriter<global::RuntimeConnector.Notification> responseStream, grpc::ServerCallContext context)
      {
        // By default a handler fails the call with Unimplemented, and the client sees that status
        // code. A server must override every method it intends to serve.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Connect to the server
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::RuntimeConnector.ConnectToServerReply> ConnectToServer(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::ServerCallContext context)
      {
        // Unary handlers that are not overridden also fail with Unimplemented, with an empty
        // status detail.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Disconnect from the server
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::RuntimeConnector.DisconnectFromServerReply> DisconnectFromServer(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// GetStatus has no summary of its own, but its contract is the same as the other unary
      /// handlers: an Empty request and one StatusReply.
      /// </summary>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::RuntimeConnector.StatusReply> GetStatus(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::ServerCallContext context)
      {
        // The unimplemented default throws synchronously instead of returning a faulted task. The
        // call still ends with the Unimplemented status.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Get the Anonymous ID
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::RuntimeConnector.AnonymousReply> GetAnonymousID(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Open an assistance request
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::RuntimeConnector.OpenAssistanceRequestReply> OpenAssistanceRequest(global::RuntimeConnector.AssistanceRequestInfo request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Close an open assistance request
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::RuntimeConnector.CloseAssistanceRequestReply> CloseAssistanceRequest(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Access partner starts to access the incoming connection
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::RuntimeConnector.ApproveIncomingRemoteConnectionReply> ApproveIncomingRemoteConnection(global::RuntimeConnector.ApproveIncomingRemoteConnectionRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Access partner denies the incoming connection
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::RuntimeConnector.DenyIncomingRemoteConnectionReply> DenyIncomingRemoteConnection(global::RuntimeConnector.DenyIncomingRemoteConnectionRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Get logs from the application
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="responseStream">Used for sending responses back to the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>A task indicating completion of the handler.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task GetApplicationLogs(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::IServerStreamWriter<global::RuntimeConnector.ApplicationLog> responseStream, grpc::ServerCallContext context)
      {
        // A streaming handler that is not overridden throws before writing anything, so the
        // client's stream ends with Unimplemented and no messages.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Chat receives no single request object. Incoming messages arrive only through
      /// requestStream, and replies go through responseStream.
      /// </summary>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task Chat(grpc::IAsyncStreamReader<global::RuntimeConnector.ChatMessage> requestStream, grpc::IServerStreamWriter<global::RuntimeConnector.ChatMessage> responseStream, grpc::ServerCallContext context)
      {
        // If Chat is not overridden, the duplex call fails with Unimplemented before either stream
        // is used.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for ServiceContract</summary>
    public partial class ServiceContractClient : grpc::ClientBase<ServiceContractClient>
    {
      /// <summary>
      /// Request notification streaming.
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncServerStreamingCall<global::RuntimeConnector.Notification> NotificationSubscribe(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // The headers, deadline and token are bundled into CallOptions and forwarded to the
        // overload below. A null deadline means the call has no deadline, and the default token
        // never cancels.
        return NotificationSubscribe(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Request notification streaming.
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncServerStreamingCall<global::RuntimeConnector.Notification> NotificationSubscribe(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::CallOptions options)
      {
        // The null argument is the host, which leaves the choice of target to the channel behind
        // CallInvoker. The returned call object owns the response stream and should be disposed
        // once reading stops.
        return CallInvoker.AsyncServerStreamingCall(__Method_NotificationSubscribe, null, options, request);
      }
      /// <summary>
      /// Connect to the server
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.ConnectToServerReply ConnectToServer(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Blocking variant. It holds the calling thread until the reply or an error arrives, and
        // failures come back as RpcException.
        return ConnectToServer(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Connect to the server
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.ConnectToServerReply ConnectToServer(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::CallOptions options)
      {
        // BlockingUnaryCall waits for the server's single reply, which makes it a poor fit for UI
        // threads.
        return CallInvoker.BlockingUnaryCall(__Method_ConnectToServer, null, options, request);
      }
      /// <summary>
      /// Connect to the server
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.ConnectToServerReply> ConnectToServerAsync(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Async variant of ConnectToServer. It returns at once with a call object whose response
        // task completes when the reply arrives.
        return ConnectToServerAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Connect to the server
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.ConnectToServerReply> ConnectToServerAsync(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::CallOptions options)
      {
        // The returned AsyncUnaryCall also exposes response headers and status, and disposing it
        // cancels a call that has not finished.
        return CallInvoker.AsyncUnaryCall(__Method_ConnectToServer, null, options, request);
      }
      /// <summary>
      /// Disconnect from the server
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.DisconnectFromServerReply DisconnectFromServer(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return DisconnectFromServer(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Disconnect from the server
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.DisconnectFromServerReply DisconnectFromServer(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::CallOptions options)
      {
        // Same blocking pattern as ConnectToServer, using the DisconnectFromServer descriptor.
        return CallInvoker.BlockingUnaryCall(__Method_DisconnectFromServer, null, options, request);
      }
      /// <summary>
      /// Disconnect from the server
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.DisconnectFromServerReply> DisconnectFromServerAsync(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return DisconnectFromServerAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Disconnect from the server
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.DisconnectFromServerReply> DisconnectFromServerAsync(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_DisconnectFromServer, null, options, request);
      }
      /// <summary>
      /// GetStatus has no summary of its own. It follows the same four-overload pattern as the
      /// other unary calls: blocking and async, each with separate arguments or with CallOptions.
      /// </summary>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.StatusReply GetStatus(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetStatus(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.StatusReply GetStatus(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::CallOptions options)
      {
        // Blocking status query that sends an Empty request.
        return CallInvoker.BlockingUnaryCall(__Method_GetStatus, null, options, request);
      }
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.StatusReply> GetStatusAsync(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetStatusAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.StatusReply> GetStatusAsync(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::CallOptions options)
      {
        // Async status query. Nothing is read until the response task is awaited.
        return CallInvoker.AsyncUnaryCall(__Method_GetStatus, null, options, request);
      }
      /// <summary>
      /// Get the Anonymous ID
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.AnonymousReply GetAnonymousID(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetAnonymousID(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Get the Anonymous ID
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.AnonymousReply GetAnonymousID(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::CallOptions options)
      {
        // Blocking call that returns the AnonymousReply. The request carries no data, so every
        // call asks the same question.
        return CallInvoker.BlockingUnaryCall(__Method_GetAnonymousID, null, options, request);
      }
      /// <summary>
      /// Get the Anonymous ID
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.AnonymousReply> GetAnonymousIDAsync(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetAnonymousIDAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Get the Anonymous ID
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.AnonymousReply> GetAnonymousIDAsync(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetAnonymousID, null, options, request);
      }
      /// <summary>
      /// Open an assistance request
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.OpenAssistanceRequestReply OpenAssistanceRequest(global::RuntimeConnector.AssistanceRequestInfo request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return OpenAssistanceRequest(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Open an assistance request
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.OpenAssistanceRequestReply OpenAssistanceRequest(global::RuntimeConnector.AssistanceRequestInfo request, grpc::CallOptions options)
      {
        // The AssistanceRequestInfo passed in here is the only data the server gets for opening a
        // request.
        return CallInvoker.BlockingUnaryCall(__Method_OpenAssistanceRequest, null, options, request);
      }
      /// <summary>
      /// Open an assistance request
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.OpenAssistanceRequestReply> OpenAssistanceRequestAsync(global::RuntimeConnector.AssistanceRequestInfo request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return OpenAssistanceRequestAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Open an assistance request
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.OpenAssistanceRequestReply> OpenAssistanceRequestAsync(global::RuntimeConnector.AssistanceRequestInfo request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_OpenAssistanceRequest, null, options, request);
      }
      /// <summary>
      /// Close an open assistance request
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.CloseAssistanceRequestReply CloseAssistanceRequest(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return CloseAssistanceRequest(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Close an open assistance request
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.CloseAssistanceRequestReply CloseAssistanceRequest(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::CallOptions options)
      {
        // Close sends Empty, so the caller cannot say which request to close through this call.
        return CallInvoker.BlockingUnaryCall(__Method_CloseAssistanceRequest, null, options, request);
      }
      /// <summary>
      /// Close an open assistance request
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.CloseAssistanceRequestReply> CloseAssistanceRequestAsync(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return CloseAssistanceRequestAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Close an open assistance request
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.CloseAssistanceRequestReply> CloseAssistanceRequestAsync(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_CloseAssistanceRequest, null, options, request);
      }
      /// <summary>
      /// Access partner starts to access the incoming connection
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.ApproveIncomingRemoteConnectionReply ApproveIncomingRemoteConnection(global::RuntimeConnector.ApproveIncomingRemoteConnectionRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ApproveIncomingRemoteConnection(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Access partner starts to access the incoming connection
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.ApproveIncomingRemoteConnectionReply ApproveIncomingRemoteConnection(global::RuntimeConnector.ApproveIncomingRemoteConnectionRequest request, grpc::CallOptions options)
      {
        // The approve and deny calls each take their own request type, so the two actions cannot
        // be confused on the wire even when the requests hold similar data.
        return CallInvoker.BlockingUnaryCall(__Method_ApproveIncomingRemoteConnection, null, options, request);
      }
      /// <summary>
      /// Access partner starts to access the incoming connection
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.ApproveIncomingRemoteConnectionReply> ApproveIncomingRemoteConnectionAsync(global::RuntimeConnector.ApproveIncomingRemoteConnectionRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ApproveIncomingRemoteConnectionAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Access partner starts to access the incoming connection
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.ApproveIncomingRemoteConnectionReply> ApproveIncomingRemoteConnectionAsync(global::RuntimeConnector.ApproveIncomingRemoteConnectionRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_ApproveIncomingRemoteConnection, null, options, request);
      }
      /// <summary>
      /// Access partner denies the incoming connection
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.DenyIncomingRemoteConnectionReply DenyIncomingRemoteConnection(global::RuntimeConnector.DenyIncomingRemoteConnectionRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return DenyIncomingRemoteConnection(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Access partner denies the incoming connection
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual global::RuntimeConnector.DenyIncomingRemoteConnectionReply DenyIncomingRemoteConnection(global::RuntimeConnector.DenyIncomingRemoteConnectionRequest request, grpc::CallOptions options)
      {
        // Blocking deny call, with the same error behaviour as the other unary calls.
        return CallInvoker.BlockingUnaryCall(__Method_DenyIncomingRemoteConnection, null, options, request);
      }
      /// <summary>
      /// Access partner denies the incoming connection
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.DenyIncomingRemoteConnectionReply> DenyIncomingRemoteConnectionAsync(global::RuntimeConnector.DenyIncomingRemoteConnectionRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return DenyIncomingRemoteConnectionAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Access partner denies the incoming connection
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::RuntimeConnector.DenyIncomingRemoteConnectionReply> DenyIncomingRemoteConnectionAsync(global::RuntimeConnector.DenyIncomingRemoteConnectionRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_DenyIncomingRemoteConnection, null, options, request);
      }
      /// <summary>
      /// Get logs from the application
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncServerStreamingCall<global::RuntimeConnector.ApplicationLog> GetApplicationLogs(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetApplicationLogs(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Get logs from the application
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncServerStreamingCall<global::RuntimeConnector.ApplicationLog> GetApplicationLogs(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::CallOptions options)
      {
        // Server streaming call for logs. The caller reads ResponseStream until MoveNext returns
        // false or the call fails or is cancelled.
        return CallInvoker.AsyncServerStreamingCall(__Method_GetApplicationLogs, null, options, request);
      }
      /// <summary>
      /// Chat has no request parameter, because in duplex streaming the messages are written
      /// through the returned call's RequestStream.
      /// </summary>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncDuplexStreamingCall<global::RuntimeConnector.ChatMessage, global::RuntimeConnector.ChatMessage> Chat(grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Forwards to the CallOptions overload in the same way as the other convenience overloads.
        return Chat(new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncDuplexStreamingCall<global::RuntimeConnector.ChatMessage, global::RuntimeConnector.ChatMessage> Chat(grpc::CallOptions options)
      {
        // The caller writes through RequestStream and should call CompleteAsync when done sending.
        // It reads replies from ResponseStream separately. The two streams are independent, so
        // reading does not wait for writing to finish.
        return CallInvoker.AsyncDuplexStreamingCall(__Method_Chat, null, options);
      }
      /// <summary>Creates a new client for ServiceContract</summary>
      /// <param name="configuration">The client configuration.</param>
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
      protected override ServiceContractClient NewInstance(ClientBaseConfiguration configuration)
      {
        // ClientBase calls this to create a copy of the client with changed configuration, for
        // example from WithHost. Subclasses must override it, or such copies come back as this
        // base type.
        return new ServiceContractClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public static grpc::ServerServiceDefinition BindService(ServiceContractBase serviceImpl)
    {
      // Every descriptor is paired with the matching virtual handler. The names must be distinct,
      // and any method left out here cannot be reached even if the implementation overrides it.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_NotificationSubscribe, serviceImpl.NotificationSubscribe)
          .AddMethod(__Method_ConnectToServer, serviceImpl.ConnectToServer)
          .AddMethod(__Method_DisconnectFromServer, serviceImpl.DisconnectFromServer)
          .AddMethod(__Method_GetStatus, serviceImpl.GetStatus)
          .AddMethod(__Method_GetAnonymousID, serviceImpl.GetAnonymousID)
          .AddMethod(__Method_OpenAssistanceRequest, serviceImpl.OpenAssistanceRequest)
          .AddMethod(__Method_CloseAssistanceRequest, serviceImpl.CloseAssistanceRequest)
          .AddMethod(__Method_ApproveIncomingRemoteConnection, serviceImpl.ApproveIncomingRemoteConnection)
          .AddMethod(__Method_DenyIncomingRemoteConnection, serviceImpl.DenyIncomingRemoteConnection)
          .AddMethod(__Method_GetApplicationLogs, serviceImpl.GetApplicationLogs)
          .AddMethod(__Method_Chat, serviceImpl.Chat).Build();
    }

    /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.
    /// Note: this method is part of an experimental API that can change or be removed without any prior notice.</summary>
    /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public static void BindService(grpc::ServiceBinderBase serviceBinder, ServiceContractBase serviceImpl)
    {
      // A null serviceImpl is accepted here. Each method is then registered with a null handler,
      // which lets a binder collect the descriptors without an implementation.
      serviceBinder.AddMethod(__Method_NotificationSubscribe, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.Notification>(serviceImpl.NotificationSubscribe));
      // The delegate type has to match the MethodType in the descriptor: UnaryServerMethod for
      // unary, ServerStreamingServerMethod for server streaming, and DuplexStreamingServerMethod
      // for duplex.
      serviceBinder.AddMethod(__Method_ConnectToServer, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.ConnectToServerReply>(serviceImpl.ConnectToServer));
      serviceBinder.AddMethod(__Method_DisconnectFromServer, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.DisconnectFromServerReply>(serviceImpl.DisconnectFromServer));
      serviceBinder.AddMethod(__Method_GetStatus, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.StatusReply>(serviceImpl.GetStatus));
      serviceBinder.AddMethod(__Method_GetAnonymousID, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.AnonymousReply>(serviceImpl.GetAnonymousID));
      serviceBinder.AddMethod(__Method_OpenAssistanceRequest, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::RuntimeConnector.AssistanceRequestInfo, global::RuntimeConnector.OpenAssistanceRequestReply>(serviceImpl.OpenAssistanceRequest));
      serviceBinder.AddMethod(__Method_CloseAssistanceRequest, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.CloseAssistanceRequestReply>(serviceImpl.CloseAssistanceRequest));
      serviceBinder.AddMethod(__Method_ApproveIncomingRemoteConnection, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::RuntimeConnector.ApproveIncomingRemoteConnectionRequest, global::RuntimeConnector.ApproveIncomingRemoteConnectionReply>(serviceImpl.ApproveIncomingRemoteConnection));
      serviceBinder.AddMethod(__Method_DenyIncomingRemoteConnection, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::RuntimeConnector.DenyIncomingRemoteConnectionRequest, global::RuntimeConnector.DenyIncomingRemoteConnectionReply>(serviceImpl.DenyIncomingRemoteConnection));
      // GetApplicationLogs is bound as server streaming, the same as NotificationSubscribe.
      serviceBinder.AddMethod(__Method_GetApplicationLogs, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::RuntimeConnector.ApplicationLog>(serviceImpl.GetApplicationLogs));
      // Chat is the only duplex method, and this line and the builder's list in the other
      // BindService must stay in step when methods are added.
      serviceBinder.AddMethod(__Method_Chat, serviceImpl == null ? null : new grpc::DuplexStreamingServerMethod<global::RuntimeConnector.ChatMessage, global::RuntimeConnector.ChatMessage>(serviceImpl.Chat));
    }

  }
}
#endregion
