/*
 * Reads the device's identity once, when the object is constructed, through a codec chosen for the
 * host platform, and exposes it only through getters. LoadIdentity first resets most fields to
 * their "not set" values. It then asks the codec for six items in turn and accepts each one only
 * when the returned byte array has the exact expected length. A missing or misshaped item leaves
 * its field at the reset value. The vendor item is text matched against a fixed set of names;
 * unmatched text is logged and yields NotSet.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Serilog;
using GaltatiaRuntimeService.NativeInterface;

internal sealed class DeviceIdentity
{
    /// <summary>
    /// NotSet is both the value before reading and the result of a vendor name that is unreadable
    /// or not recognised.
    /// </summary>
    public enum Vendor
    {
        NotSet,
        SITI,
        ZENSATIA,
        ALDARIO,
        PELDELIO,
        DORSADEX,
        OEM,
        ALLEN_ALVOTRA,
        ABB
    }
    /// <summary>
    /// Edition codes come in two bands, 1–3 for Win32 and 17–19 for WinCE, and each band starts at
    /// the matching PlatformCode value.
    /// </summary>
    public enum EditionCode
    {
        NotSet = -1,
        InvalidCode,
        BasicWin32,
        ProWin32,
        AdvanceWin32,
        BasicWinCE = 17,
        ProWinCE,
        AdvanceWinCE
    }
    public enum PlatformCode
    {
        NotSet = -1,
        InvalidCode,
        Win32,
        WinCE = 17
    }
    private DeviceModel productFamily;

    private LicenseKind2 productVariant;

    /// <summary>
    /// LoadIdentity does not reset this field, so it stays at 0 (InvalidCode) rather than NotSet
    /// when the device gives no one-byte value; platformCode behaves the same way.
    /// </summary>
    private EditionCode editionCode;

    private PlatformCode platformCode;

    private byte[] uniqueId;

    private Vendor vendor;

    public DeviceIdentity()
    {
        LoadIdentity();
    }
    public DeviceModel GetProductFamily()
    {
        return productFamily;
    }

    private void SetProductFamily(DeviceModel value)
    {
        productFamily = value;
    }

    public LicenseKind2 GetProductVariant()
    {
        return productVariant;
    }

    private void SetProductVariant(LicenseKind2 value)
    {
        productVariant = value;
    }

    public EditionCode GetEditionCode()
    {
        return editionCode;
    }

    private void SetEditionCode(EditionCode value)
    {
        editionCode = value;
    }

    public PlatformCode GetPlatformCode()
    {
        return platformCode;
    }

    private void SetPlatformCode(PlatformCode value)
    {
        platformCode = value;
    }

    public byte[] GetUniqueId()
    {
        return uniqueId;
    }

    private void SetUniqueId(byte[] value)
    {
        uniqueId = value;
    }

    public Vendor GetVendor()
    {
        return vendor;
    }

    private void SetVendor(Vendor value)
    {
        vendor = value;
    }

    private void LoadIdentity()
    {
        SetVendor(Vendor.NotSet);
        SetProductFamily(DeviceModel.Undefined);
        SetProductVariant(LicenseKind2.Invalid);
        SetUniqueId(null);
        using (IPayloadCodec codec = CreateCodec())
        {
            byte[] array = codec.Encode(CodecInput.mach);
            if (array != null && array.Length == 2)
            {
                // The two bytes are read as an unsigned 16-bit value in machine byte order, so
                // bytes 0x34, 0x12 give 0x1234 on a little-endian host. The value is cast whether
                // or not DeviceModel defines it.
                SetProductFamily((DeviceModel)BitConverter.ToUInt16(array, 0));
            }

            array = codec.Encode(CodecInput.os);
            if (array != null && array.Length == 1)
            {
                SetProductVariant((LicenseKind2)array[0]);
            }

            array = codec.Encode(CodecInput.cpu);
            if (array != null && array.Length == 16)
            {
                // Copying into a fresh 16-byte array keeps the stored identity separate from the
                // buffer the codec returned.
                SetUniqueId(new byte[16]);
                array.CopyTo(GetUniqueId(), 0);
            }

            array = codec.Encode(CodecInput.deviceCategory);
            if (array != null && array.Length == 1)
            {
                SetEditionCode((EditionCode)array[0]);
            }

            array = codec.Encode(CodecInput.deviceType);
            if (array != null && array.Length == 1)
            {
                SetPlatformCode((PlatformCode)array[0]);
            }

            array = codec.Encode(CodecInput.machOEM);
            if (array != null && array.Length > 0)
            {
                SetVendor(ParseVendor(array));
            }
        }
    }

    /// <summary>
    /// Windows hosts read through TagDeviceSession and all other hosts through FileStorageReader;
    /// the caller disposes either one through its using block.
    /// </summary>
    private static IPayloadCodec CreateCodec()
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return new TagDeviceSession();
        }

        return new FileStorageReader();
    }

    private Vendor ParseVendor(byte[] data)
    {
        try
        {
            // Trailing NUL characters are trimmed so that a zero-padded fixed-size field compares
            // equal to the bare name. The == comparisons below are ordinal and case-sensitive, and
            // the first match wins.
            string text = Encoding.UTF8.GetString(data).TrimEnd('\0');
            if (text == ObfuscatedStrings.GetString(1865632538))
            {
                return Vendor.OEM;
            }

            if (text == ObfuscatedStrings.GetString(1865632528))
            {
                return Vendor.ABB;
            }

            if (text == ObfuscatedStrings.GetString(1865632610))
            {
                return Vendor.ZENSATIA;
            }

            if (text == ObfuscatedStrings.GetString(1865632560))
            {
                return Vendor.DORSADEX;
            }

            if (text == ObfuscatedStrings.GetString(1865632624))
            {
                return Vendor.ALDARIO;
            }

            if (text == ObfuscatedStrings.GetString(1865632389))
            {
                return Vendor.SITI;
            }

            if (text == ObfuscatedStrings.GetString(1865632556))
            {
                return Vendor.ALLEN_ALVOTRA;
            }

            if (text == ObfuscatedStrings.GetString(1865632600))
            {
                return Vendor.PELDELIO;
            }

            // Unmatched text is thrown only so that the catch below logs it together with the
            // exception; the method then returns NotSet instead of passing an exception to
            // LoadIdentity.
            throw new Exception(ObfuscatedStrings.GetString(1865632738) + text + ObfuscatedStrings.GetString(1865658238));
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, ObfuscatedStrings.GetString(1865632708));
        }

        return Vendor.NotSet;
    }
}
