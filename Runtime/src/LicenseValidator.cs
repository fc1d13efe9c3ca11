using ZENSATIA.Common;
using Serilog;
using System.Collections.Generic;

internal static class LicenseValidator
{
    public static bool ValidateLicense(
        LicenseKind licenseType,
        bool isLicenseReader,
        List<LicenseState> existedLicenseHubs,
        LicenseState newLicense,
        HostEntry proxyInfo,
        int remoteModuleId,
        int remoteFunctionalityId)
    {
        if (!IsHubFunctionalitySupported(licenseType, isLicenseReader))
        {
            string licenseTypeName = 
                licenseType == LicenseKind.None ? Resources.UNRECOGNIZED : LicenseTypeNameProvider.GetDeviceLicenseTypeName((int)licenseType, false, 0, 0);
            Log.Logger.Warning(Resources.INTER_MODULE_COMMUNICATION_UNLOCKINGER_ERROR +
                licenseTypeName + Resources.LICENSE + BrandingResources.AppResources.LicenseNamingConvention.ToLower());
            return false;
        }

        if (!newLicense.HasValidLicense())
        {
            Log.Logger.Error(Resources.INTER_MODULE_COMMUNICATION_NEW_LICENSE_IS_NULL_ERROR);
            return false;
        }

        if (!newLicense.IsSupported() && !ValidateNewRdlog400LiteSerialLicense(proxyInfo))
        {
            Log.Logger.Error(Resources.INTER_MODULE_COMMUNICATION_EXISTED_LICENSE_HUBS_NULL_ERROR);
            return false;
        }

        if (!newLicense.IsSupported() && !newLicense.AnyValidEntry())
        {
            if (!proxyInfo.IsValid)
            {
                Log.Logger.Error(Resources.INTER_MODULE_COMMUNICATION_PROXY_INFO_NULL_ERROR);
                return false;
            }
            if (proxyInfo.ResolvedHost != NetworkInterfaces.GetInterfaceId(newLicense.Info))
            {
                Log.Logger.Error(Resources.INTER_MODULE_COMMUNICATION_PROXY_INFO_MISMATCH_ERROR);
                return false;
            }
        }

        foreach (LicenseState existedLicenseHub in existedLicenseHubs)
        {
            if (existedLicenseHub.HasValidLicense())
            {
                continue;
            }

            Log.Logger.Error(Resources.INTER_MODULE_COMMUNICATION_NEW_LICENSE_ALREADY_EXISTS_ERROR.Replace("{licenseNumber}", existedLicenseHub.Info.LicenseNumber));
            return false;
        }

        if (remoteModuleId <= 0)
        {
            Log.Logger.Error($"{Resources.INTER_MODULE_COMMUNICATION_INVALID_REMOTE_MODULE_ID_ERROR} {remoteModuleId}");
            return false;
        }

        if (remoteFunctionalityId <= 0)
        {
            Log.Logger.Error($"{Resources.INTER_MODULE_COMMUNICATION_INVALID_REMOTE_FUNCTIONALITY_ID_ERROR} {remoteFunctionalityId}");
            return false;
        }

        return true;
    }

    public static List<byte[]> ParseMacAddresses(string[] MACAddresses)
    {
        List<byte[]> result = new List<byte[]>();

        foreach (string MACAddress in MACAddresses)
        {
            byte[] MACAddressAsBytes = ParseMacAddress(MACAddress);
            if (MACAddressAsBytes.Length == MAC_LENGTH)
            {
                result.Add(MACAddressAsBytes);
            }
        }

        return result;
    }

    public static byte[] ParseMacAddress(string hexString)
    {
        string validateResult = NormalizeMacAddress(hexString);
        if (string.IsNullOrEmpty(validateResult))
        {
            return new byte[0];
        }

        validateResult = validateResult.Replace("-", string.Empty);

        return EnvironmentHelper.FromHexString(validateResult);
    }

    public static List<byte[]> ExtractMacAddresses(List<CompositeKey> IPList)
    {
        List<byte[]> by = new List<byte[]>();

        foreach (CompositeKey item in IPList)
        {
            by.Add(IpAddressUtils.ToBytes(IpAddressUtils.ToIPv4Value(item.Primary)));
        }

        return by;
    }

    public static string NormalizeMacAddress(string hexString)
    {
        string[] bytes = hexString.Split(new char[] { '-' });

        if (bytes.Length != MAC_LENGTH)
        {
            if (hexString.Length == MAC_LENGTH * 2)
            {
                bytes = new string[MAC_LENGTH];
                for (int i = 0; i < MAC_LENGTH; i++)
                {
                    bytes[i] = hexString.Substring(i * 2, 2);
                }
            }
            else
            {
                return null;
            }
        }

        foreach (string item in bytes)
        {
            if (!IsNonEmptyHex(item))
            {
                return null;
            }
        }

        return hexString.ToUpper();
    }

    public static bool IsNonEmptyHex(string input)
    {
        string value = input;

        if (string.IsNullOrEmpty(value))
        {
            return false;
        }

        string s = input;

        return IsHexDigits(s);
    }

    public static bool IsHexDigits(string value)
    {
        if (value.Length > 2)
        {
            return false;
        }

        value = value.ToLower();

        foreach (char c in value)
        {
            if (char.IsDigit(c))
            {
                continue;
            }

            if (c < 'a' || c > 'f')
            {
                return false;
            }
        }

        return true;
    }

    private static bool ValidateNewRdlog400LiteSerialLicense(HostEntry hostEntry)
    {
        if (!hostEntry.IsValid)
        {
            return true;
        }

        if (!IpAddressUtils.IsValidIPv4(hostEntry.Address))
        {
            return false;
        }

        if (hostEntry.Port > 65535)
        {
            return false;
        }

        if (string.IsNullOrEmpty(hostEntry.ResolvedHost))
        {
            return true;
        }

        if (string.IsNullOrEmpty(NormalizeMacAddress(hostEntry.Hash)))
        {
            return false;
        }

        return true;
    }

    private static bool IsHubFunctionalitySupported(LicenseKind licenseType, bool isLicenseReader)
    {
        bool isLitesuite200 = licenseType == LicenseKind.Litesuite200_Android;
        bool isLitesuite200hd = licenseType == LicenseKind.Litesuite200HD_Android;
        bool isLitesuite400hd = licenseType == LicenseKind.Litesuite400HD;
        bool isRdlog400Lite = licenseType == LicenseKind.Rdlog400Lite;

        return
            isLitesuite200 || isLitesuite200hd || isLitesuite400hd || isRdlog400Lite;
    }

    private const int MAC_LENGTH = 6;
}
