using Google.Protobuf;

namespace Runtime.GrpcServices;

public class ProtobufUtils
{
  /// <summary>
  /// Convert byte array to protobuf string
  /// </summary>
  /// <param name="data"></param>
  /// <returns></returns>
  public static ByteString ConvertToByteString(byte[]? data)
  {
    if (data != null)
    {
      return ByteString.CopyFrom(data);
    }

    return ByteString.Empty;
  }
}
