/// <summary>
/// Reads one field of the device's tag store; null when the field is absent.
/// </summary>
internal interface IPayloadCodec : IDisposable
{
    byte[] Encode(CodecInput input);
}

/// <summary>
/// The tag store's fields, by field id.
/// </summary>
internal enum CodecInput
{
    mach,
    os,
    cpu,
    deviceCategory,
    deviceType,
    machOEM
}

/// <summary>
/// The device's product variant as the tag store reports it.
/// </summary>
internal enum LicenseKind2 : byte
{
    Invalid = 0,
    Basic_x32_64,
    Pro_x32_64,
    ProR_x32_64,
    Basic_ARM,
    Pro_ARM,
    ProR_ARM
}
