/// <summary>
/// The enums used by MapToDeviceCode and SystemHelper.DetectOsType.
/// </summary>
internal sealed partial class DeviceCodeMapper
{
    /// <summary>
    /// Device families for MapToDeviceCode. The first three keep the numbers of Vendor; AB comes
    /// after them.
    /// </summary>
    public enum VendorKind
    {
        ZENSATIA = 0,
        COMBIVIS = 1,
        FENLEVIO = 2,
        AB = 3,
    }

    /// <summary>
    /// The kind of Linux host, told by SystemHelper.DetectOsType from the host name.
    /// </summary>
    public enum ProcessStatusKind
    {
        Unknown,
        EdgeBox,
        EdgeGateway,
        NativeExecutor,
        Virtual,
    }
}
