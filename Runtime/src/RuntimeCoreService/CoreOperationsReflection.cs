using pbr = global::Google.Protobuf.Reflection;
using FieldType = global::Google.Protobuf.Reflection.FieldDescriptorProto.Types.Type;
using Label = global::Google.Protobuf.Reflection.FieldDescriptorProto.Types.Label;

namespace RuntimeCoreService
{
  /// <summary>
  /// Descriptor of protos/kept/core_operations.proto. Its messages' C# is part of the source
  /// (the other files of this folder), so protoc does not emit this file's code; the descriptor is
  /// built here and must follow that proto (core_operations_contract.proto imports it).
  /// </summary>
  public static class CoreOperationsReflection
  {
    public static pbr::FileDescriptor Descriptor { get; } = Build();

    static pbr::FileDescriptor Build()
    {
      const string P = ".RuntimeCoreService.";
      var remoteDesktopRequest = new pbr::DescriptorProto
      {
        Name = "RemoteDesktopRequest",
        OneofDecl = { new pbr::OneofDescriptorProto { Name = "remoteDesktopRequest" } },
        Field =
        {
          Field("startRemoteDesktopRequest", 1, FieldType.Message, P + "StartRemoteDesktopRequest", oneof: 0),
          Field("stopRemoteDesktopRequest", 2, FieldType.Message, P + "StopRemoteDesktopRequest", oneof: 0),
          Field("executeCADCommand", 3, FieldType.Message, P + "ExecuteCADCommand", oneof: 0),
          Field("restartRemoteDesktopRequest", 4, FieldType.Message, P + "RestartRemoteDesktopRequest", oneof: 0),
        }
      };
      var activeSessionsNotification = new pbr::DescriptorProto
      {
        Name = "ActiveSessionsNotification",
        Field = { Field("activeDesktopSessions", 1, FieldType.Message, P + "ActiveDesktopSession", Label.Repeated), Field("currentSessionID", 2, FieldType.Int32) }
      };
      var folderInformationResponse = new pbr::DescriptorProto
      {
        Name = "FolderInformationResponse",
        EnumType = { EnumOf(typeof(FolderInformationResponse.Types.Result)) },
        Field =
        {
          Field("result", 1, FieldType.Enum, P + "FolderInformationResponse.Result"),
          Field("path", 2, FieldType.String),
          Field("lastAccessTime", 3, FieldType.Message, ".google.protobuf.Timestamp"),
          Field("lastWriteTime", 4, FieldType.Message, ".google.protobuf.Timestamp"),
          Field("creationTime", 5, FieldType.Message, ".google.protobuf.Timestamp"),
          Field("subFileNames", 6, FieldType.String, label: Label.Repeated),
          Field("subFolderNames", 7, FieldType.String, label: Label.Repeated),
        }
      };
      var canCreateFileRequest = new pbr::DescriptorProto
      {
        Name = "CanCreateFileRequest",
        Field = { Field("path", 1, FieldType.String), Field("name", 2, FieldType.String), Field("overwrite", 3, FieldType.Bool), Field("resume", 4, FieldType.Bool) }
      };
      var file = new pbr::FileDescriptorProto
      {
        Name = "kept/core_operations.proto", Package = "RuntimeCoreService", Syntax = "proto3",
        Dependency = { "google/protobuf/timestamp.proto", "core_types.proto" },
        MessageType = { remoteDesktopRequest, activeSessionsNotification, folderInformationResponse, canCreateFileRequest }
      };
      return pbr::FileDescriptor.FromGeneratedCode(global::Google.Protobuf.MessageExtensions.ToByteArray(file),
        new[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, CoreTypesReflection.Descriptor },
        new pbr::GeneratedClrTypeInfo(null, null, new[]
        {
          new pbr::GeneratedClrTypeInfo(typeof(RemoteDesktopRequest), RemoteDesktopRequest.Parser, new[] { "StartRemoteDesktopRequest", "StopRemoteDesktopRequest", "ExecuteCADCommand", "RestartRemoteDesktopRequest" }, new[] { "RemoteDesktopRequest" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(ActiveSessionsNotification), ActiveSessionsNotification.Parser, new[] { "ActiveDesktopSessions", "CurrentSessionID" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(FolderInformationResponse), FolderInformationResponse.Parser, new[] { "Result", "Path", "LastAccessTime", "LastWriteTime", "CreationTime", "SubFileNames", "SubFolderNames" }, null, new[] { typeof(FolderInformationResponse.Types.Result) }, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(CanCreateFileRequest), CanCreateFileRequest.Parser, new[] { "Path", "Name", "Overwrite", "Resume" }, null, null, null, null),
        }));
    }

    static pbr::FieldDescriptorProto Field(string name, int number, FieldType type, string typeName = null, Label label = Label.Optional, int oneof = -1)
    {
      var field = new pbr::FieldDescriptorProto { Name = name, Number = number, Type = type, Label = label };
      if (typeName != null) field.TypeName = typeName;
      if (oneof >= 0) field.OneofIndex = oneof;
      return field;
    }

    static pbr::EnumDescriptorProto EnumOf(global::System.Type type)
    {
      var proto = new pbr::EnumDescriptorProto { Name = type.Name };
      foreach (var value in type.GetFields(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Static))
        proto.Value.Add(new pbr::EnumValueDescriptorProto { Name = ((pbr::OriginalNameAttribute)global::System.Attribute.GetCustomAttribute(value, typeof(pbr::OriginalNameAttribute))).Name, Number = (int)value.GetValue(null) });
      return proto;
    }
  }
}
