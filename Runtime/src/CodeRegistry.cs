/// <summary>
/// Registre des codes de licence.
/// </summary>
internal sealed class CodeRegistry
{
    /// <summary>
    /// Shared mutable list of kinds that IsPending checks. GetPendingCodes hands out this same
    /// instance and RemovePending deletes from it, so a removal lasts for the rest of the process
    /// and changes every later IsPending and CanProcess result. It holds the Basic and Service
    /// kinds and every Api kind except ApiBasic.
    /// </summary>
    private static readonly List<LicenseKind> PremiumPackages =
    [
        LicenseKind.Basic,
        LicenseKind.BasicPlus,
        LicenseKind.BasicPro,
        LicenseKind.ServiceBasic,
        LicenseKind.ServiceFull,
        LicenseKind.ServiceExtended,
        LicenseKind.ApiErp,
        LicenseKind.ApiFull,
        LicenseKind.ApiLimited,
        LicenseKind.ApiPremium,
        LicenseKind.ApiBusiness,
        LicenseKind.ApiEnterprise,
        LicenseKind.ApiUnlimited,
        LicenseKind.ApiCustom
    ];

    /// <summary>
    /// Read only by GetLimit. Kinds not keyed here, such as ApiUnlimited, ApiCustom or
    /// ServiceBasic, get -1. ApiBasic has a value here although it is not in the pending list.
    /// </summary>
    private static readonly Dictionary<LicenseKind, int> PackagePrices = new()
    {
        [LicenseKind.Basic] = 2,
        [LicenseKind.BasicPlus] = 5,
        [LicenseKind.BasicPro] = 15,
        [LicenseKind.ApiBasic] = 1,
        [LicenseKind.ApiErp] = 1,
        [LicenseKind.ApiFull] = 2,
        [LicenseKind.ApiLimited] = 5,
        [LicenseKind.ApiPremium] = 10,
        [LicenseKind.ApiBusiness] = 25,
        [LicenseKind.ApiEnterprise] = 50
    };

    public static bool IsRestricted(int code)
    {
        // Every int overload casts without a range check. A value with no named member, for
        // example 999, still becomes a LicenseKind, matches none of the comparisons, and gives
        // false.
        return IsRestricted((LicenseKind)code);
    }

    public static bool IsRestricted(LicenseKind kind)
    {
        // True for Legacy1–Legacy7, Legacy100, Legacy101, ITTeam and Mentor.
        return IsPriority(kind) || IsGroupI(kind);
    }

    public static bool IsFlagged(int code)
    {
        return IsFlagged((LicenseKind)code);
    }

    public static bool IsFlagged(LicenseKind kind)
    {
        // This set overlaps IsRestricted: Legacy2, Legacy3, Legacy6, Legacy7 and ITTeam are both
        // flagged and restricted.
        return kind == LicenseKind.Legacy3 || kind == LicenseKind.Legacy2
            || kind == LicenseKind.Legacy6 || kind == LicenseKind.Legacy7
            || kind == LicenseKind.ITTeam;
    }

    public static bool IsSuspended(int code)
    {
        return IsSuspended((LicenseKind)code);
    }

    public static bool IsSuspended(LicenseKind kind)
    {
        // True for Secondary, Primary, Tertiary, FamilyAndFriends, ApiBasic, the GroupC kinds,
        // ApiCustom and PackageBasic.
        return IsGroupD(kind) || IsGroupJ(kind);
    }

    public static bool IsClosed(int code)
    {
        return IsClosed((LicenseKind)code);
    }

    /// <summary>
    /// Vérifie si le code figure parmi les paquets en attente.
    /// </summary>
    public static bool IsPending(int code)
    {
        // Reads the current list, so kinds taken out by RemovePending no longer count as pending.
        return PremiumPackages.Contains((LicenseKind)code);
    }

    public static bool IsClosed(LicenseKind kind)
    {
        // PackageBasic is not closed here, because IsGroupN leaves it out; IsSuspended covers it
        // instead.
        return IsGroupL(kind) || IsGroupN(kind) || IsGroupM(kind)
            || kind == LicenseKind.Serial || kind == LicenseKind.Minimal;
    }

    public static string GetDescription(LicenseKind kind)
    {
        // Each kind named below has its own lookup key. The Legacy kinds, Special, ITTeam, Mentor
        // and the device kinds all reach the default branch and share one text.
        switch (kind)
        {
            case LicenseKind.None:
                return ObfuscatedStrings.GetString(1865677161);
            case LicenseKind.Secondary:
                return ObfuscatedStrings.GetString(1865677044);
            case LicenseKind.Primary:
                return ObfuscatedStrings.GetString(1865676971);
            case LicenseKind.Tertiary:
                return ObfuscatedStrings.GetString(1865676937);
            case LicenseKind.Basic:
                return ObfuscatedStrings.GetString(1865677150);
            case LicenseKind.BasicPlus:
                return ObfuscatedStrings.GetString(1865677116);
            case LicenseKind.BasicPro:
                return ObfuscatedStrings.GetString(1865677074);
            case LicenseKind.Serial:
                return ObfuscatedStrings.GetString(1865677303);
            case LicenseKind.Minimal:
                return ObfuscatedStrings.GetString(1865677415);
            case LicenseKind.ServiceBasic:
                return ObfuscatedStrings.GetString(1865677429);
            case LicenseKind.ServiceFull:
                return ObfuscatedStrings.GetString(1865677401);
            case LicenseKind.ServiceExtended:
                return ObfuscatedStrings.GetString(1865677357);
            case LicenseKind.ApiBasic:
                return ObfuscatedStrings.GetString(1865677360);
            case LicenseKind.ApiErp:
                return ObfuscatedStrings.GetString(1865677338);
            case LicenseKind.ApiFull:
                return ObfuscatedStrings.GetString(1865677553);
            case LicenseKind.ApiLimited:
                return ObfuscatedStrings.GetString(1865677481);
            case LicenseKind.ApiPremium:
                return ObfuscatedStrings.GetString(1865677441);
            case LicenseKind.ApiBusiness:
                return ObfuscatedStrings.GetString(1865677689);
            case LicenseKind.ApiEnterprise:
                return ObfuscatedStrings.GetString(1865677648);
            case LicenseKind.ApiUnlimited:
                return ObfuscatedStrings.GetString(1865677582);
            case LicenseKind.ApiCustom:
                return ObfuscatedStrings.GetString(1865677796);
            case LicenseKind.FamilyAndFriends:
                return ObfuscatedStrings.GetString(1865677176);
            case LicenseKind.PackageBasic:
                return ObfuscatedStrings.GetString(1865677129);
            case LicenseKind.PackageSingle:
                return ObfuscatedStrings.GetString(1865677254);
            case LicenseKind.PackageDouble:
                return ObfuscatedStrings.GetString(1865677231);
            case LicenseKind.PackageStandard:
                return ObfuscatedStrings.GetString(1865677239);
            case LicenseKind.PackageCustom:
                return ObfuscatedStrings.GetString(1865677215);
            default:
                return ObfuscatedStrings.GetString(1865677774);
        }
    }

    public static List<LicenseKind> GetPendingCodes()
    {
        // Returns the static field itself, not a copy, so a caller that edits the result changes
        // IsPending for everyone.
        return PremiumPackages;
    }

    /// <summary>
    /// Retourne la limite associée au type de licence, ou -1 si aucune.
    /// </summary>
    public static int GetLimit(LicenseKind kind)
    {
        // -1 is the "no entry" result. A caller must test for a negative value before using it as
        // a limit: BasicPro gives 15, ApiUnlimited gives -1.
        if (PackagePrices.TryGetValue(kind, out var limit))
        {
            return limit;
        }

        return -1;
    }

    public static bool CanProcess(int? code, DateTimeOffset? startDate, int? durationDays)
    {
        // A null code, or any code outside GroupD, is rejected before any date is looked at.
        if (!code.HasValue || !IsGroupD(code.Value))
        {
            return false;
        }

        // Only the GroupD kinds still in the pending list need a start date: the GroupC kinds and
        // ApiCustom. GroupA kinds and ApiBasic skip this block and reach the final true.
        if (IsPending(code.Value))
        {
            if (startDate.HasValue)
            {
                // A start date still in the future is accepted without checking the duration.
                if (startDate.Value > DateTimeOffset.Now)
                {
                    return true;
                }

                // With a start date already reached, the window check decides. ApiCustom is not in
                // GroupC, so for it this always gives false.
                return IsWithinWindow(code, startDate, durationDays);
            }

            // A pending kind with no start date is refused.
            return false;
        }

        // Reached by GroupD kinds that are not pending, for example Primary, ApiBasic, or a kind
        // removed with RemovePending.
        return true;
    }

    public static bool IsWithinWindow(int? code, DateTimeOffset? startDate, int? durationDays)
    {
        // Now is read once, so the start and end comparisons use the same instant.
        var currentDate = DateTimeOffset.Now;
        if (code.HasValue)
        {
            // Needs all three values, a GroupC kind, and a start that has already been reached. A
            // future start falls through to false here; CanProcess accepts that case before
            // calling this method.
            if (startDate.HasValue && durationDays.HasValue && IsGroupC(code.Value) && startDate.Value <= currentDate)
            {
                // The end is exclusive. With a start 2 days ago and a duration of 3, the end is 1
                // day ahead, so the result is true. With a duration of 2, the end equals now and
                // the result is false. A negative duration always gives false.
                return startDate.Value.AddDays(durationDays.Value) > currentDate;
            }
        }

        return false;
    }

    public static void RemovePending(LicenseKind kind)
    {
        // Removes the first match. For a kind that is not in the list nothing changes, and the
        // bool from List.Remove is ignored.
        PremiumPackages.Remove(kind);
    }

    public static bool IsPriority(int code)
    {
        return IsPriority((LicenseKind)code);
    }

    public static bool IsGroupA(int code)
    {
        return IsGroupA((LicenseKind)code);
    }

    public static bool IsGroupB(int code)
    {
        return IsGroupB((LicenseKind)code);
    }

    public static bool IsGroupC(int code)
    {
        return IsGroupC((LicenseKind)code);
    }

    public static bool IsGroupD(int code)
    {
        return IsGroupD((LicenseKind)code);
    }

    public static bool IsGroupE(int code)
    {
        return IsGroupE((LicenseKind)code);
    }

    public static bool IsGroupF(int code)
    {
        return IsGroupF((LicenseKind)code);
    }

    public static bool IsPriority(LicenseKind kind)
    {
        // None and Special are not in this set.
        return kind == LicenseKind.Legacy1 || kind == LicenseKind.Legacy2 || kind == LicenseKind.Legacy3
            || kind == LicenseKind.Legacy4 || kind == LicenseKind.Legacy5 || kind == LicenseKind.Legacy6
            || kind == LicenseKind.Legacy7 || kind == LicenseKind.Legacy100 || kind == LicenseKind.Legacy101;
    }

    public static bool IsGroupA(LicenseKind kind)
    {
        return kind == LicenseKind.Secondary || kind == LicenseKind.Primary
            || kind == LicenseKind.Tertiary || kind == LicenseKind.FamilyAndFriends;
    }

    public static bool IsGroupB(LicenseKind kind)
    {
        return kind == LicenseKind.ApiBasic;
    }

    public static bool IsGroupC(LicenseKind kind)
    {
        // ApiBasic and ApiCustom are left out. They join this set only through IsGroupQ.
        return kind == LicenseKind.ApiErp || kind == LicenseKind.ApiFull
            || kind == LicenseKind.ApiLimited || kind == LicenseKind.ApiPremium
            || kind == LicenseKind.ApiBusiness || kind == LicenseKind.ApiEnterprise
            || kind == LicenseKind.ApiUnlimited;
    }

    public static bool IsGroupG(LicenseKind kind)
    {
        return kind == LicenseKind.ApiCustom;
    }

    public static bool IsGroupH(LicenseKind kind)
    {
        return kind == LicenseKind.ApiUnlimited;
    }

    public static bool IsGroupD(LicenseKind kind)
    {
        // The union of GroupA with ApiBasic, the GroupC kinds and ApiCustom. It is the entry gate
        // of CanProcess.
        return IsGroupA(kind) || IsGroupQ(kind);
    }

    public static bool IsGroupF(LicenseKind kind)
    {
        // In effect Legacy1 through Legacy7. IsPriority already leaves out None, so that
        // comparison never changes the result.
        return IsPriority(kind)
            && kind != LicenseKind.Legacy101
            && kind != LicenseKind.Legacy100
            && kind != LicenseKind.None;
    }

    public static bool IsSpecialFour(LicenseKind kind)
    {
        // Only these two kinds can ever count as expired in IsExpired.
        return kind == LicenseKind.Legacy5 || kind == LicenseKind.Legacy4;
    }

    public static bool IsGroupE(LicenseKind kind)
    {
        return IsPriority(kind) || IsGroupD(kind);
    }

    /// <summary>
    /// Vérifie si la licence a expiré, l'expiration étant calculée à 90 jours de la date de souscription à défaut de date prédéfinie.
    /// </summary>
    /// <param name="kind">Type de licence.</param>
    /// <param name="expirationDate">Date d'expiration prédéfinie.</param>
    /// <param name="subscriptionDate">Date de souscription.</param>
    public static bool IsExpired(LicenseKind kind, DateTimeOffset? expirationDate, DateTimeOffset? subscriptionDate)
    {
        // An explicit expiration date wins. Otherwise the expiration is the subscription date plus
        // 90 days, so a subscription 100 days ago expired 10 days ago. If both dates are null, the
        // result is null and the license is not expired.
        var calculatedExpiration = expirationDate ?? subscriptionDate?.AddDays(90d);
        // Any kind other than Legacy4 or Legacy5 is never expired, whatever the dates. The
        // expiration must be strictly before now.
        return IsSpecialFour(kind)
            && calculatedExpiration.HasValue
            && DateTimeOffset.Compare(calculatedExpiration.Value, DateTimeOffset.Now) < 0;
    }

    public static bool ValidateRequest(
        int expectedOwnerId,
        int expectedSlot,
        int? ownerId,
        int? slot,
        int? licenseCode,
        DateTimeOffset? expirationDate,
        DateTimeOffset? subscriptionDate)
    {
        // The owner must be present and equal the expected one, and a license code must be given.
        if (!licenseCode.HasValue || !ownerId.HasValue || ownerId.Value != expectedOwnerId)
        {
            return false;
        }

        // Only Legacy1 through Legacy7 pass this step.
        if (!IsGroupF(licenseCode.Value))
        {
            return false;
        }

        // A slot that is null or 0 matches anything. Any other slot must equal expectedSlot. With
        // expectedSlot 3, the values null, 0 and 3 pass and 2 fails. With expectedSlot 0, every
        // nonzero slot fails.
        if (slot.GetValueOrDefault(0) != 0 && slot.GetValueOrDefault(0) != expectedSlot)
        {
            return false;
        }

        // Since the code is already Legacy1–7, only Legacy4 and Legacy5 can be rejected at this
        // last step.
        return !IsExpired((LicenseKind)licenseCode.Value, expirationDate, subscriptionDate);
    }

    public static bool IsGroupI(int code)
    {
        return IsGroupI((LicenseKind)code);
    }

    public static bool IsGroupJ(int code)
    {
        return IsGroupJ((LicenseKind)code);
    }

    public static bool IsGroupI(LicenseKind kind)
    {
        return kind == LicenseKind.ITTeam || kind == LicenseKind.Mentor;
    }

    public static bool IsGroupJ(LicenseKind kind)
    {
        return kind == LicenseKind.PackageBasic;
    }

    public static bool IsGroupK(LicenseKind kind)
    {
        // True for ITTeam, Mentor and PackageBasic.
        return IsGroupI(kind) || IsGroupJ(kind);
    }

    public static bool IsGroupL(int code)
    {
        return IsGroupL((LicenseKind)code);
    }

    public static bool IsGroupL(LicenseKind kind)
    {
        return kind == LicenseKind.Basic || kind == LicenseKind.BasicPlus || kind == LicenseKind.BasicPro;
    }

    public static bool IsGroupM(int code)
    {
        return IsGroupM((LicenseKind)code);
    }

    public static bool IsGroupM(LicenseKind kind)
    {
        return kind == LicenseKind.ServiceBasic || kind == LicenseKind.ServiceFull || kind == LicenseKind.ServiceExtended;
    }

    public static bool IsGroupN(int code)
    {
        return IsGroupN((LicenseKind)code);
    }

    public static bool IsGroupN(LicenseKind kind)
    {
        // PackageBasic is left out; IsGroupJ holds it alone.
        return kind == LicenseKind.PackageSingle || kind == LicenseKind.PackageDouble
            || kind == LicenseKind.PackageStandard || kind == LicenseKind.PackageCustom;
    }

    public static bool IsGroupO(LicenseKind kind)
    {
        return kind == LicenseKind.Minimal;
    }

    public static bool IsGroupG(int code)
    {
        return IsGroupG((LicenseKind)code);
    }

    public static bool IsGroupP(int code)
    {
        // Delegates to IsGroupG, so the result is true only for ApiCustom.
        return IsGroupG((LicenseKind)code);
    }

    public static bool IsGroupQ(int code)
    {
        return IsGroupQ((LicenseKind)code);
    }

    public static bool IsGroupQ(LicenseKind kind)
    {
        // ApiBasic, the GroupC kinds and ApiCustom.
        return IsGroupB(kind) || IsGroupC(kind) || IsGroupG(kind);
    }
}
