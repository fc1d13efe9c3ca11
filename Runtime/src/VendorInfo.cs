/// <summary>
/// Wraps one DeviceCodeMapper.Vendor value, fixed at construction, and exposes it as per-vendor
/// equality checks, as its underlying integer code and as its enum member name.
/// </summary>
internal sealed class VendorInfo
{
    private DeviceCodeMapper.Vendor _vendor;

    public VendorInfo(DeviceCodeMapper.Vendor vendor)
    {
        _vendor = vendor;
    }

    public bool IsZensatia()
    {
        return _vendor == DeviceCodeMapper.Vendor.ZENSATIA;
    }

    public bool IsObretix()
    {
        return _vendor == DeviceCodeMapper.Vendor.COMBIVIS;
    }

    public bool IsFenlevio()
    {
        return _vendor == DeviceCodeMapper.Vendor.FENLEVIO;
    }

    public int GetVendorCode()
    {
        return (int)_vendor;
    }

    public override string ToString()
    {
        return _vendor.ToString();
    }
}
