/// <summary>
/// Définit les types de licences disponibles.
/// </summary>
public enum LicenseKind
{
    /// <summary>
    /// The default enum value. It is in no CodeRegistry set, and GetDescription has its own case
    /// for it.
    /// </summary>
    None = 0,

    Legacy1 = 1,

    Legacy2 = 2,

    Legacy3 = 3,

    Legacy4 = 4,

    Legacy5 = 5,

    Legacy6 = 6,

    Legacy7 = 7,

    Legacy100 = 100,

    Legacy101 = 101,

    /// <summary>
    /// Matched by no CodeRegistry predicate, so it gets the default description.
    /// </summary>
    Special = 1000,

    Secondary = 1001,

    Primary = 1002,

    Tertiary = 1003,

    Basic = 1004,

    Serial = 1005,

    Minimal = 1006,

    BasicPlus = 1007,

    BasicPro = 1008,

    ServiceBasic = 1009,

    ServiceFull = 1010,

    ServiceExtended = 1011,

    ApiBasic = 1012,

    /// <summary>
    /// Its value is out of declaration order. CodeRegistry compares by member, so order does not
    /// matter, and casting 1018 gives ApiErp.
    /// </summary>
    ApiErp = 1018,

    ApiFull = 1013,

    ApiLimited = 1014,

    ApiPremium = 1015,

    ApiUnlimited = 1016,

    ApiCustom = 1017,

    ApiBusiness = 1019,

    ApiEnterprise = 1020,

    FamilyAndFriends = 1100,

    /// <summary>
    /// Member of IsGroupI and of the flagged set.
    /// </summary>
    ITTeam = 1500,

    Mentor = 1501,

    /// <summary>
    /// The only member of IsGroupJ, which counts as suspended rather than closed.
    /// </summary>
    PackageBasic = 1601,

    PackageSingle = 1602,

    PackageDouble = 1603,

    PackageStandard = 1604,

    PackageCustom = 1605,

    /// <summary>
    /// Device licence types; LicenseValidator allows inter-module communication only for these.
    /// </summary>
    Litesuite200_Android = 2001,

    Litesuite200HD_Android = 2002,

    Litesuite400HD = 2003,

    Rdlog400Lite = 2004
}
