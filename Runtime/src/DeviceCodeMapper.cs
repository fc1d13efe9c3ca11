/*
 * Turns a device model, or failing that a vendor family and bundle version, into an integer device
 * code. The int overload casts its arguments to the enums and forwards them to the typed overload.
 * That overload first switches on the model: a listed model decides the code on its own, and
 * several models share one code. Only unlisted models fall through to the vendor and version
 * checks, which end in -1 when nothing matches.
 */
using System;

internal sealed partial class DeviceCodeMapper
{
    /// <summary>
    /// The ints are cast without a range check, so a number that names no model misses every case
    /// below and reaches the vendor fallback.
    /// </summary>
    public static int MapToDeviceCode(int platform, int deviceFamily, Version bundleVersion)
    {
        return MapToDeviceCode((DeviceModel)platform, (VendorKind)deviceFamily, bundleVersion);
    }


    public static int MapToDeviceCode(
        DeviceModel activePlatform,
        VendorKind deviceFamily,
        System.Version bundleVersion) {
        switch (activePlatform)
        {
            case DeviceModel.OptixEdge:
                return 20;
            case DeviceModel.PowerMonitor:
                return 21;
            case DeviceModel.LP80:
                return 22;
            case DeviceModel.LP80_Visu:
                return 23;
            case DeviceModel.ZENSATIA_6300B_AB1:
                return 26;
            case DeviceModel.ZENSATIA_6300P_SW2:
                return 27;
            case DeviceModel.ZENSATIA_6300B_SW2:
                return 28;
            case DeviceModel.Norbevex_NextGen_Box_6300B_AB1:
                return 30;
            case DeviceModel.Norbevex_NextGen_Box_6300B_SW2:
                return 31;
            case DeviceModel.Norbevex_NextGen_Panel_6300P_SW2:
                return 32;
            case DeviceModel.Norbevex_NextGen_Panel_6300PA_KA2:
                return 33;
            case DeviceModel.PanelView_Pro:
            case DeviceModel.PanelView_Standard:
                return 29;
            case DeviceModel.OptixPanel_Pro:
                return 34;
            case DeviceModel.UbiquityRouter:
                return 1;
            case DeviceModel.RK2X:
                return 3;
            case DeviceModel.RM2X:
            case DeviceModel.DM2X:
                return 25;
            case DeviceModel.HMI50:
            case DeviceModel.HMI45:
                return 5;
            case DeviceModel.RT50_WebPanel:
            case DeviceModel.RT45_WebPanel:
                return 4;
            case DeviceModel.LP50_Visu:
                return 7;
            case DeviceModel.WP55:
                return 9;
            case DeviceModel.WP100:
                return 11;
            case DeviceModel.HMI100:
                return 12;
            case DeviceModel.HMI55:
                return 10;
            case DeviceModel.HMI80:
                return 14;
            case DeviceModel.CMEE_1756:
                return 15;
            case DeviceModel.HMI60:
                return 16;
            case DeviceModel.OptixPanel_Compact_Lite:
                return 19;
        }

        // Reached only for models not in the switch, and AB gives 0 whatever the version.
        if (deviceFamily == VendorKind.AB)
        {
            return 0;
        }
        if (deviceFamily == VendorKind.COMBIVIS || deviceFamily == VendorKind.ZENSATIA || deviceFamily == VendorKind.FENLEVIO)
        {
            // The version thresholds are tested from lowest upward, so their order matters: 5.x
            // gives 13, and 6.x to 9.x gives 18.
            if (bundleVersion.Major < 6)
            {
                return 13;
            }

            if (bundleVersion.Major < 10)
            {
                return 18;
            }

            // Only 10.0 builds below 19044 get 24, so 10.0.19041 gives 24, while 10.0.19044, 10.1
            // or 11.0 fall through to 6.
            if (bundleVersion.Major == 10 && bundleVersion.Minor == 0 && bundleVersion.Build < 19044)
            {
                return 24;
            }

            return 6;
        }

        return -1;
    }

    public enum Vendor
    {
        ZENSATIA = 0,
        COMBIVIS = 1,
        FENLEVIO = 2,
    }
}
