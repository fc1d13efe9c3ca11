namespace Runtime.Info;

/// <summary>
/// Enumeration for runtime host hardware types.
/// It is encouraged to add a new value after the last value without changing the existing values in the enum.
/// </summary>
public enum RuntimeHostTypeEnum
{
    /// <summary>
    /// HMI ibex or FCMP 3.x
    /// </summary>
    GenericPlatform = 0,

    /// <summary>
    /// MP2500/3000, HMI2.5 or VCP-2.5
    /// </summary>
    HMI25 = 1,

    /// <summary>
    /// AT 900/910/1200/1500, HMI3.0 or VCP-3.0
    /// </summary>
    HMI30 = 2,

    /// <summary>
    /// Ubiquity Router (EM9) *Note, not a Frontier HMI
    /// </summary>
    UbiquityRouter = 3,

    /// <summary>
    /// R271i DIN rail device
    /// </summary>
    R271iMX6 = 4,

    /// <summary>
    /// MP4000, AT1900/3000, IP 2100/2600/2900, HMI4.0 or VCP-4.0
    /// </summary>
    HMI40 = 5,

    /// <summary>
    /// Based on and looks like HMI 4.0 but has different internal design that
    /// better supports Linux i.e updates are now split into 3 partitions instead of 2.
    /// </summary>
    LBM40 = 6,

    /// <summary>
    /// AT 1500 / Panel PC915
    /// </summary>
    HMI50 = 7,

    /// <summary>
    /// RT50 VCP-3 or VCP-4
    /// </summary>
    RT50_WebPanel = 8,

    /// <summary>
    /// HMI5.5, FP1200 or PPC1200
    /// </summary>
    HMI55 = 9,

    /// <summary>
    /// WP55 VCP-3 or VCP-4
    /// </summary>
    WP55 = 10,

    /// <summary>
    /// HMI 10.0
    /// </summary>
    HMI100 = 11,

    /// <summary>
    /// Web panel 10
    /// </summary>
    WP100 = 0xC,

    /// <summary>
    /// HMI 8.0 includes Panel PC800, Panel PC 900, FP800, FP900
    /// </summary>
    HMI80 = 0xD,

    /// <summary>
    /// Values are sent as plain numbers, so a new host type takes the next free value after the
    /// last one. Existing values must never be renumbered, because a panel and its peer would then
    /// disagree about which hardware is meant. This entry has no summary, so nothing here states
    /// which device it names.
    /// </summary>
    CMEE_1756 = 0xE,

    /// <summary>
    /// HMI6.0, FP1200 or PPC1200
    /// </summary>
    HMI60 = 0xF,

    /// <summary>
    /// LP50 VCP-3 or VCP-4
    /// </summary>
    LP50_Visu = 16,

    /// <summary>
    /// HMI4.5, FP100J or PPC100
    /// </summary>
    HMI45 = 17,

    /// <summary>
    /// RT45 VCP-3 or VCP-4
    /// </summary>
    RT45_WebPanel = 18,

    /// <summary>
    /// Loosely used to refer to any Optix Panel that has a touch screen
    /// Previously these were only available as 'lite' but are expected to be
    /// offered as an actual '28' and '39'
    /// </summary>
    OptixPanel_Compact_Lite = 19,

    /// <summary>
    /// OptixEdge (ObEA5)
    /// </summary>
    OptixEdge = 20,

    /// <summary>
    /// Any model of power monitoring device
    /// </summary>
    PowerMonitor = 21,

    /// <summary>
    /// LP50 VCP-5
    /// </summary>
    LP80 = 22,

    /// <summary>
    /// LP80 VCP-5
    /// </summary>
    LP80_Visu = 23,

    /// <summary>
    /// ZENSATIA 6300 B-AB1 OCP
    /// </summary>
    ZENSATIA_6300B_AB1 = 24,

    /// <summary>
    /// ZENSATIA 6300P SW2 OCP
    /// </summary>
    ZENSATIA_6300P_SW2 = 25,

    /// <summary>
    /// ZENSATIA 6300B SW2-1OCP
    /// </summary>
    ZENSATIA_6300B_SW2 = 26,

    /// <summary>
    /// PanelView Plus 6/7/Performance series
    /// </summary>
    PanelView = 27,

    /// <summary>
    /// Norbevex NextGen 6300B AB1 OCP
    /// </summary>
    Norbevex_NextGen_Box_6300B_AB1 = 28,

    /// <summary>
    /// Norbevex NextGen Box 6300B SW2 HMI
    /// </summary>
    Norbevex_NextGen_Box_6300B_SW2 = 29,

    /// <summary>
    /// Norbevex NextGen Panel 6300P SW2 HMI
    /// </summary>
    Norbevex_NextGen_Panel_6300P_SW2 = 30,

    /// <summary>
    /// Norbevex NextGen Panel 6300PA KA2 HMI
    /// </summary>
    Norbevex_NextGen_Panel_6300PA_KA2 = 31,
}
