using pbr = global::Google.Protobuf.Reflection;
using FieldType = global::Google.Protobuf.Reflection.FieldDescriptorProto.Types.Type;

namespace Torvaza.Ftra.Copc.V1
{
  /// <summary>
  /// Descriptor of protos/kept/copc.proto. Two of its messages have their C# in the source
  /// (CopcService.cs), so protoc does not emit this file's code; the descriptor is built here and
  /// must follow that proto (copc_service.proto imports it).
  /// </summary>
  public static class CopcReflection
  {
    public static pbr::FileDescriptor Descriptor { get; } = Build();

    static pbr::FileDescriptor Build()
    {
      var file = new pbr::FileDescriptorProto
      {
        Name = "kept/copc.proto", Package = "torvaza.ftra.copc.v1", Syntax = "proto3",
        Dependency = { "copc_enums.proto" },
        Options = new pbr::FileOptions { CsharpNamespace = "Torvaza.Ftra.Copc.V1" },
        MessageType =
        {
          new pbr::DescriptorProto { Name = "GetEnrollmentStateRequest" },
          new pbr::DescriptorProto
          {
            Name = "GetEnrollmentStateResponse",
            Field = { Field("enrollment_state", 1, FieldType.Enum, ".torvaza.ftra.copc.v1.EnrollmentState"), Field("tenant_id", 2, FieldType.Bytes), Field("device_id", 3, FieldType.Bytes), Field("domain_id", 4, FieldType.Bytes) }
          },
          new pbr::DescriptorProto { Name = "GetSingleUseJWTRequest", Field = { Field("application_name", 1, FieldType.String) } },
        }
      };
      return pbr::FileDescriptor.FromGeneratedCode(global::Google.Protobuf.MessageExtensions.ToByteArray(file), new[] { CopcEnumsReflection.Descriptor }, new pbr::GeneratedClrTypeInfo(null, null, new[]
      {
        new pbr::GeneratedClrTypeInfo(typeof(GetEnrollmentStateRequest), GetEnrollmentStateRequest.Parser, null, null, null, null, null),
        new pbr::GeneratedClrTypeInfo(typeof(GetEnrollmentStateResponse), GetEnrollmentStateResponse.Parser, new[] { "EnrollmentState", "TenantId", "DeviceId", "DomainId" }, null, null, null, null),
        new pbr::GeneratedClrTypeInfo(typeof(GetSingleUseJWTRequest), GetSingleUseJWTRequest.Parser, new[] { "ApplicationName" }, null, null, null, null),
      }));
    }

    static pbr::FieldDescriptorProto Field(string name, int number, FieldType type, string typeName = null)
    {
      var field = new pbr::FieldDescriptorProto { Name = name, Number = number, Type = type, Label = pbr::FieldDescriptorProto.Types.Label.Optional };
      if (typeName != null) field.TypeName = typeName;
      return field;
    }
  }
}
