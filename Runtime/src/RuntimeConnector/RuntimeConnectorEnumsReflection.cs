using System.Reflection;
using pbr = global::Google.Protobuf.Reflection;

namespace RuntimeConnector
{
  /// <summary>
  /// Descriptor of protos/kept/runtime_connector_enums.proto, which runtime_connector.proto
  /// imports. The enums' C# is part of the source (the other files of this folder), so protoc
  /// does not emit this class; it is built here from those enums and their OriginalName values.
  /// </summary>
  public static class RuntimeConnectorEnumsReflection
  {
    public static pbr::FileDescriptor Descriptor { get; } = Build();

    static pbr::FileDescriptor Build()
    {
      var enums = new[] { typeof(AnonymousResult), typeof(AssistanceRequestMode), typeof(OpenAssistanceRequestResult), typeof(CloseAssistanceRequestResult), typeof(IncomingRemoteConnectionApprovalResult), typeof(ServerConnection) };
      var file = new pbr::FileDescriptorProto { Name = "kept/runtime_connector_enums.proto", Package = "grpc", Syntax = "proto3", Options = new pbr::FileOptions { CsharpNamespace = "RuntimeConnector" } };
      foreach (var type in enums)
      {
        var proto = new pbr::EnumDescriptorProto { Name = type.Name };
        foreach (var value in type.GetFields(BindingFlags.Public | BindingFlags.Static))
          proto.Value.Add(new pbr::EnumValueDescriptorProto { Name = value.GetCustomAttribute<pbr::OriginalNameAttribute>().Name, Number = (int)value.GetValue(null) });
        file.EnumType.Add(proto);
      }
      return pbr::FileDescriptor.FromGeneratedCode(global::Google.Protobuf.MessageExtensions.ToByteArray(file), new pbr::FileDescriptor[0], new pbr::GeneratedClrTypeInfo(enums, null, null));
    }
  }
}
