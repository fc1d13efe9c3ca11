using Google.Protobuf;

namespace Runtime.GrpcServices;

public static class ProtobufUtils
{
  /// <summary>
  /// Convert byte array to protobuf string
  /// </summary>
  /// <param name="data"></param>
  /// <returns></returns>
  public static ByteString ConvertToByteString(this byte[]? data)
  {
    if (data != null)
    {
      return ByteString.CopyFrom(data);
    }

    return ByteString.Empty;
  }
}
