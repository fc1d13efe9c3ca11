/*
 * Lazily creates one shared settings object over AppConfiguration and turns its string and integer
 * entries into group lists, an access mode and timing values. Group lists are stored as one
 * ';'-joined string and read back by splitting and dropping empty entries. Every Save method
 * writes its entry and then calls SaveSettings before returning the stored string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ConnectionSettings3
{
    private readonly AppConfiguration m_Registry;
    private static readonly object _lock = new();
    /// <summary>
    /// Set at most once under _lock; the second null check inside the lock stops two racing first
    /// callers from each constructing an instance.
    /// </summary>
    private static ConnectionSettings3 _instance;

    private ConnectionSettings3()
    {
        m_Registry = AppConfiguration.GetInstance();
    }

    public static ConnectionSettings3 GetInstance()
    {
        if (_instance == null)
        {
            lock (_lock)
            {
                if (_instance == null)
                    _instance = new ConnectionSettings3();
            }
        }

        return _instance;
    }

    public List<string> GetPathList()
    {
        List<string> ret = new List<string>();
        string targetgroupString = m_Registry.GetStringSetting(RegistryKeys.InstallGroupSummary, string.Empty);
        
        // On Linux an existing Linux-specific entry replaces the general one entirely; a Linux
        // host without that entry still reads InstallGroupSummary.
        if (OperatingSystem.IsLinux())
        {
            if (m_Registry.ContainsSetting(RegistryKeys.InstallGroupSummaryLinux))
            {
                targetgroupString = GetTargetGroup_Linux();
            }
        }
        
        string[] splittedGroups = targetgroupString.Split(';');
        foreach (string group in splittedGroups)
        {
            if (!String.IsNullOrEmpty(group))
            {
                ret.Add(group);
            }
        }
        return ret;
    }
    
    [System.Runtime.Versioning.SupportedOSPlatform("linux")]
    private string GetTargetGroup_Linux()
    {
        string ret = String.Empty;
        // Each entry, including empty ones, is passed through NetworkInterfaces.ToGuidString and
        // followed by ';'. For "a;b" the result is ToGuidString("a") + ";" + ToGuidString("b") +
        // ";", and GetPathList drops the empty piece after the final separator.
        m_Registry.GetStringSetting(RegistryKeys.InstallGroupSummaryLinux, string.Empty).Split(';').ToList()
            .ForEach(x => ret = ret + NetworkInterfaces.ToGuidString(x) + ';');
        return ret;
    }

    public List<string> GetIgnoredList()
    {
        List<string> ret = new List<string>();
        string value = m_Registry.GetStringSetting(RegistryKeys.InstallGroupSelectionCustom, string.Empty);
        string[] splittedGroups = value.Split(';');

        foreach (string group in splittedGroups)
        {
            if (!String.IsNullOrEmpty(group))
            {
                ret.Add(group);
            }
        }

        return ret;
    }

    public AccessMode GetAccessMode()
    {
        string value = m_Registry.GetStringSetting(RegistryKeys.InstallRequestAssistantModeSelection, string.Empty);
        // Matching is exact and case-sensitive, so a missing entry (read as empty), "any" or any
        // other text yields Undefined.
        if (value == "Any")
        {
            return AccessMode.Any;
        }
        else if (value == "Custom")
        {
            return AccessMode.Custom;
        }

        return AccessMode.Undefined;
    }

    public int GetIntervalMs()
    {
        int value = m_Registry.GetIntSetting(RegistryKeys.InstallPromptForApprovalTime, 1000);
        return value;
    }

    public int GetTimeoutMs()
    {
        // The stored value is in seconds, so the default 60 gives 60000; an entry above 2147483
        // overflows int and wraps in an unchecked context.
        int value = m_Registry.GetIntSetting(RegistryKeys.InstallConfirmedConnectionTimeout, 60) * 1000;
        return value;
    }

    public string SavePathList(IEnumerable<string> targetGroups)
    {
        string targetgroupString = string.Join(';', targetGroups);
        // Saved under the key GetPathList reads, so on Linux an existing Linux key is updated.
        m_Registry.SetStringSetting(OperatingSystem.IsLinux() && m_Registry.ContainsSetting(RegistryKeys.InstallGroupSummaryLinux) ? RegistryKeys.InstallGroupSummaryLinux : RegistryKeys.InstallGroupSummary, targetgroupString);
        m_Registry.SaveSettings();
        return targetgroupString;
    }
    
    public string SaveIgnoredList(List<string> targetGroups)
    {
        // An empty list stores an empty string, which GetIgnoredList reads back as an empty list.
        string targetgroupString = string.Join(';', targetGroups);
        m_Registry.SetStringSetting(RegistryKeys.InstallGroupSelectionCustom, targetgroupString);
        m_Registry.SaveSettings();
        return targetgroupString;
    }

    public string SaveAccessMode(AccessMode mode)
    {
        // Undefined is never stored and is saved as Any instead; mode.ToString() yields exactly
        // the "Any" or "Custom" text that GetAccessMode matches.
        if (mode == AccessMode.Undefined)
        {
            mode = AccessMode.Any;
        }

        var modeString = mode.ToString();
        m_Registry.SetStringSetting(RegistryKeys.InstallRequestAssistantModeSelection, modeString);
        m_Registry.SaveSettings();
        return modeString;
    }

    internal enum AccessMode
    {
        /// <summary>
        /// Undefined is 0, so a default AccessMode value reads as Undefined.
        /// </summary>
        Undefined = 0,
        Any = 1,
        Custom = 2
    }
}
