/*
 * Turns a numeric license type into a display name, or, for upgrades, turns an OEM id and system
 * family into one. Each name is fetched from a string table by a fixed numeric id. Upgrade
 * handling takes priority over the license type. Any value that no case matches falls through to
 * id 1865677702, which both switches share.
 */
using BrandingResources;

namespace ZENSATIA.Common
{
    public static class LicenseTypeNameProvider
    {
        /// <summary>
        /// Returns the display name of a license type
        /// </summary>
        public static string GetDeviceLicenseTypeName(int licenseType, bool isUpgrade = false, int OEMID = 0, int systemFamily = 0)
        {
            // When isUpgrade is true, licenseType is ignored and only OEMID and systemFamily
            // choose the name.
            if (isUpgrade)
            {
                return GetLicenseUpgradeName(OEMID, systemFamily);
            }

            switch (licenseType)
            {
                case 3:
                    return ObfuscatedStrings.GetString(1865677784);
                case 2:
                    return ObfuscatedStrings.GetString(1865677780);
                // Types 5 and 4 append AppResources.Demo to their looked-up base name.
                case 5:
                    return ObfuscatedStrings.GetString(1865677730) + AppResources.Demo;
                case 4:
                    return ObfuscatedStrings.GetString(1865677757) + AppResources.Demo;
                case 6:
                    return ObfuscatedStrings.GetString(1865677706);
                // Any other type, for example 0, 1 or 7, gets the fallback name that the upgrade
                // lookup also uses.
                default:
                    return ObfuscatedStrings.GetString(1865677702);
            }
        }

        private static string GetLicenseUpgradeName(int OEMID, int systemFamily)
        {
            // Family 0 splits further on OEMID 0 or 1, and family 1049 ignores OEMID; for example,
            // family 5 with OEMID 1 yields the fallback name.
            switch (systemFamily)
            {
                case 0:
                    switch (OEMID)
                    {
                        case 0:
                            return ObfuscatedStrings.GetString(1865675835);
                        case 1:
                            return ObfuscatedStrings.GetString(1865675845);
                        default:
                            return ObfuscatedStrings.GetString(1865677702);
                    }
                case 1049:
                    return ObfuscatedStrings.GetString(1865675880);
                default:
                    return ObfuscatedStrings.GetString(1865677702);
            }
        }
    }
}
