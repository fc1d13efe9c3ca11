/*
 * Keeps one process-wide set of string settings in memory, saves them to an XML file in a settings
 * directory, and reloads them when that file changes on disk. GetInstance builds the single
 * instance: the constructor fixes the file path and starts a watcher, then the file is loaded
 * once. Readers and writers of the settings dictionary share _appSettingsLock. SaveSettings writes
 * the dictionary, plus the Linux-only enabled and disabled entry lists, and pauses the watcher
 * around its own write. Changes made by others run OnFileChanged, which reloads, applies the log
 * level setting and calls the handlers registered through AddChangedHandler.
 */
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Versioning;
using System.Xml;

/// <summary>
/// Class is to be used by RuntimeService only to configure
/// others application settings as needed.
/// </summary>
internal sealed class AppConfiguration
{
    /// <summary>
    /// Guards only the first creation of _instance in GetInstance.
    /// </summary>
    private static readonly object _singletonLock = new object();
    /// <summary>
    /// Published with Volatile.Write only after LoadSettings has run, so any thread that sees it
    /// non-null sees a loaded instance.
    /// </summary>
    private static AppConfiguration _instance = null!;


    private string _configFilePath = string.Empty;
    /// <summary>
    /// Stays zero until a scale node is read from the file or SetScaleFactor is called;
    /// SaveSettings never writes it.
    /// </summary>
    private float _scaleFactor;
    /// <summary>
    /// Empty means not yet computed; see GetDataDirectory.
    /// </summary>
    private string _dataDirectory = string.Empty;
    /// <summary>
    /// Held by the getters, SetStringSetting, LoadSettings, SaveSettings and ImportFromFile while
    /// they use _appSettings, and across LoadSettings' clear-and-refill so readers see either the
    /// old or the new contents.
    /// </summary>
    private object _appSettingsLock = new();
    private Dictionary<string, string> _appSettings;
    /// <summary>
    /// Created only on Linux; on other platforms this and _disabledEntries stay null, so
    /// GetEnabledEntries and GetDisabledEntries return null there.
    /// </summary>
    private List<ConfigEntry> _enabledEntries = null!;
    private List<ConfigEntry> _disabledEntries = null!;
    private FileSystemWatcher _watcher;
    private SettingsChangedHandler? _settingsChanged;
    /// <summary>
    /// Compared by exact, case-sensitive equality in IsBlocked; null means nothing is blocked.
    /// </summary>
    public string[] blockedNames = null!;

    private AppConfiguration()
    {
        // The path is fixed here from the settings directory and a fixed name; SetConfigFilePath
        // can later point loads and saves elsewhere, but the watcher keeps watching this first
        // location.
        SetConfigFilePath(Path.Combine(GetSettingsDirectory(), ObfuscatedStrings.GetString(1865677846)));
        _appSettings = new Dictionary<string, string>();

        if (OperatingSystem.IsLinux())
        {
#pragma warning disable CA1416 // Validate platform compatibility
            _enabledEntries = new();
            _disabledEntries = new();
#pragma warning restore CA1416 // Validate platform compatibility
        }
        // Watches only the settings file itself, so changes to other files in the directory are
        // ignored. The directory is created first: a watcher on a missing directory throws.
        Directory.CreateDirectory(GetSettingsDirectory());
        _watcher = new FileSystemWatcher(GetSettingsDirectory(), ObfuscatedStrings.GetString(1865677846))
        {
            EnableRaisingEvents = true
        };
        // Only Changed is handled, so creating, deleting or renaming the file does not trigger a
        // reload.
        _watcher.Changed += OnFileChanged;
    }

    internal delegate void SettingsChangedHandler();
    internal struct ConfigEntry
    {
        public string Key;
        public string Value;
    };

    // Yes, these are threadsafely handled
    public static AppConfiguration GetInstance()
    {
        // The check without the lock lets every call after the first skip the lock; the second
        // check inside the lock stops two threads that both saw null from each building an
        // instance.
        if (_instance == null)
        {
            lock (_singletonLock)
            {
                if (_instance == null)
                {
                    // Built and loaded in a local, so a half-initialized object is never reachable
                    // through _instance.
                    AppConfiguration instance = new AppConfiguration();
                    instance.LoadSettings();
                    Volatile.Write(ref _instance, instance);
                }
            }
        }

        return _instance;
    }


    public string GetConfigFilePath()
    {
        return _configFilePath;
    }

    public void SetConfigFilePath(string path)
    {
        _configFilePath = path;
    }

    public float GetScaleFactor()
    {
        return _scaleFactor;
    }

    public void SetScaleFactor(float scaleFactor)
    {
        _scaleFactor = scaleFactor;
    }

    public bool IsBlocked(string name)
    {
        if (blockedNames != null)
        {
            foreach (string nameInList in blockedNames)
            {
                if (nameInList == name)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public string GetDataDirectory()
    {
        // On non-Windows systems osPath stays empty, so the cached value stays empty and this
        // block reruns on every call; the settings and cache directories then resolve relative to
        // the current working directory.
        if (_dataDirectory == string.Empty)
        {
            string osPath = string.Empty;

            if (OperatingSystem.IsWindows())
            {
                osPath = AppPaths.ApplicationDataPath;
            }

            // CreateDirectory also creates missing parent directories.
            if ((!string.IsNullOrEmpty(osPath)) && (!Directory.Exists(osPath)))
            {
                System.IO.Directory.CreateDirectory(osPath);
            }

            _dataDirectory = osPath;
        }
        return _dataDirectory;
    }

    public string GetSettingsDirectory()
    {
        return Path.Combine(GetDataDirectory(), ObfuscatedStrings.GetString(1865678053));
    }

    public string GetCacheDirectory()
    {
        return Path.Combine(GetDataDirectory(), ObfuscatedStrings.GetString(1865678064));
    }

    public string GetMachineId()
    {
        // Returns the result of EnvironmentHelper.GetBaseDirectory unchanged.
        return EnvironmentHelper.GetBaseDirectory();
    }

    public bool ContainsSetting(string key)
    {
        return _appSettings.ContainsKey(key);
    }

    public int GetIntSetting(string key, int valueDefault)
    {
        lock (_appSettingsLock)
        {
            // A missing key, or text that int.TryParse rejects such as "12a", falls back to
            // valueDefault; "42" returns 42.
            if (_appSettings.TryGetValue(key, out var settingsValue))
            {
                if (int.TryParse(settingsValue, out var intValue))
                {
                    return intValue;
                }
            }
        }
        return valueDefault;
    }

    public string GetStringSetting(string key, string valueDefault)
    {
        lock (_appSettingsLock)
        {
            if (_appSettings.TryGetValue(key, out var settingsValue))
            {
                return settingsValue;
            }
        }
        return valueDefault;
    }

    public T? GetSetting<T>(string key)
    {
        try
        {
            lock (_appSettingsLock)
            {
                if (_appSettings.TryGetValue(key, out var settingsValue))
                {
                    // Any exception from the converter, including for a type that has no string
                    // conversion, is caught below and yields default(T), e.g. 0 for int.
                    return (T?)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(settingsValue);
                }
            }
        }
        catch
        {
            // do nothing, method will return default
        }
        return default;
    }

    public T GetSetting<T>(string key, T valueDefault)
    {
        try
        {
            lock (_appSettingsLock)
            {
                if (_appSettings.TryGetValue(key, out var settingsValue))
                {
                    // A value that fails to convert gives valueDefault, the same result as a
                    // missing key.
                    return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(settingsValue)!;
                }
            }
        }
        catch
        {
            // do nothing, return valueDefault value
        }
        return valueDefault;
    }

    public byte[] GetBytesSetting(string key)
    {
        string settingsValue = GetStringSetting(key, string.Empty);
        // A missing key and a stored empty string both give an empty array.
        if (string.IsNullOrEmpty(settingsValue))
        {
            return Array.Empty<byte>();
        }
        else
        {
            // Text that is not valid Base64 makes Convert.FromBase64String throw FormatException,
            // which is not caught here.
            return Convert.FromBase64String(settingsValue);
        }
    }

    public void SetBytesSetting(string key, byte[] value)
    {
        // Stored as Base64 text so arbitrary bytes fit in an XML attribute; a null array makes
        // Convert.ToBase64String throw before anything is stored.
        SetStringSetting(key, Convert.ToBase64String(value));
    }

    public void SetStringSetting(string key, string value)
    {
        lock (_appSettingsLock)
        {
            // Passing null deletes the key instead of storing null; either way the change stays in
            // memory until SaveSettings runs.
            if (value == null)
            {
                _appSettings.Remove(key);
                return;
            }
            _appSettings[key] = value;
        }
    }

    public void LoadSettings()
    {
        try
        {
            // With no file, the current in-memory settings and scale factor are kept as they are.
            if (!File.Exists(GetConfigFilePath()))
            {
                return;
            }
            XmlDocument xmlDoc = ReadXMLFile();
            // Read before the lock; a scale value that float.Parse rejects throws here, so the
            // catch below logs it and the dictionary is left untouched.
            ReadScaleFactor(xmlDoc);

            lock (_appSettingsLock)
            {
                // Cleared first so keys removed from the file also disappear from memory; the lock
                // makes the clear and refill a single step for readers.
                _appSettings.Clear();
                ProcessAppSettings(xmlDoc);
                if (OperatingSystem.IsLinux())
                {
                    LoadEntries(xmlDoc);
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure, such as a file still locked after ReadXMLFile's retries or malformed
            // XML, is logged and swallowed.
            Serilog.Log.Logger.Error(ex, ObfuscatedStrings.GetString(1865678029));
        }
        return;
    }

    public void SaveSettings()
    {
        // Without the pause, this method's own write would raise Changed and make OnFileChanged
        // reload what was just saved.
        SuspendWatcher();
        try
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement persistentData = xmlDoc.CreateElement(ObfuscatedStrings.GetString(1865678053));
            xmlDoc.AppendChild(persistentData);
            // Element order in the file: the marker, then the settings section, then the Linux
            // entries section.
            AppendMarkerElement(xmlDoc, persistentData);

            lock (_appSettingsLock)
            {
                SaveAppSettings(xmlDoc, persistentData);
            }
            if (OperatingSystem.IsLinux())
            {
                // Runs outside _appSettingsLock; the entry lists are not guarded by it.
                SaveEntries(xmlDoc, persistentData);
            }

            XmlProcessingInstruction pi = xmlDoc.CreateProcessingInstruction(ObfuscatedStrings.GetString(1865678013), ObfuscatedStrings.GetString(1865677963));
            // Added last but placed before the root, so the processing instruction heads the
            // document.
            xmlDoc.InsertBefore(pi, xmlDoc.ChildNodes[0]);

            WriteSettingsFile(xmlDoc);
        }
        catch (Exception ex)
        {
            // Failures left after WriteSettingsFile's retries are logged, not thrown, so the
            // watcher is resumed below in every case.
            Serilog.Log.Logger.Error(ex, ObfuscatedStrings.GetString(1865678190));
        }
        ResumeWatcher();
    }

    public void LoadWithLegacyImport()
    {
        LoadSettings();

        // The import source sits beside the current settings file under a fixed name.
        string originalSettingsFile = Path.Combine(Path.GetDirectoryName(GetConfigFilePath())!, ObfuscatedStrings.GetString(1865678174));
        if (!File.Exists(originalSettingsFile))
        {
            return;
        }

        ImportFromFile(originalSettingsFile);
    }

    public void ImportFromFile(string originalSettingsFile)
    {
        try
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external resources named in the import file are not fetched while
            // it is parsed.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(originalSettingsFile);
            Dictionary<string, string> xmlDic = new Dictionary<string, string>();
            ProcessAppSettings(xmlDoc, xmlDic);

            // When the imported data has the first of these two keys but lacks the second, the
            // second is given the first's value; when both exist, neither changes.
            if (xmlDic.ContainsKey(ObfuscatedStrings.GetString(1865678119)))
            {
                if (!xmlDic.ContainsKey(ObfuscatedStrings.GetString(1865678091)))
                {
                    xmlDic[ObfuscatedStrings.GetString(1865678091)] = xmlDic[ObfuscatedStrings.GetString(1865678119)];
                }
            }

            lock (_appSettingsLock)
            {
                // Imported values overwrite current settings of the same name; keys only present
                // in memory are kept.
                foreach (var kvp in xmlDic)
                {
                    _appSettings[kvp.Key] = kvp.Value;
                }
            }
            // Reached only after a successful merge, so a file that fails to parse stays on disk
            // and is tried again by the next LoadWithLegacyImport.
            File.Delete(originalSettingsFile);
        }
        catch (Exception ex)
        {
            Serilog.Log.Logger.Error(ex, ObfuscatedStrings.GetString(1865678110));
        }
        finally
        {
            // The import file is deleted only once it has been imported; the current settings are
            // saved either way.
            SaveSettings();
        }
    }

    private void SuspendWatcher()
    {
        _watcher.EnableRaisingEvents = false;
    }

    private void ResumeWatcher()
    {
        _watcher.EnableRaisingEvents = true;
    }

    private void ReadScaleFactor(XmlDocument xmlDoc)
    {
        XmlNodeList scaleNodes = xmlDoc.SelectNodes(ObfuscatedStrings.GetString(1865678278))!;
        // SaveSettings writes no scale node, so a file it saved keeps the current factor.
        if (scaleNodes.Count == 0)
        {
            return;
        }

        // Only the first matching node counts; the invariant culture makes "1.5" read as 1.5
        // whatever the machine's locale.
        SetScaleFactor(float.Parse(scaleNodes[0]!.InnerText, CultureInfo.InvariantCulture.NumberFormat));
    }

    private void AppendMarkerElement(XmlDocument xmlDoc, XmlElement persistentData)
    {
        XmlElement markerElement = xmlDoc.CreateElement(ObfuscatedStrings.GetString(1865678248));
        markerElement.InnerText = ObfuscatedStrings.GetString(1865678266);
        persistentData.AppendChild(markerElement);
    }

    private void ProcessAppSettings(XmlDocument xmlDoc)
    {
        ProcessAppSettings(xmlDoc, _appSettings);
    }

    private void ProcessAppSettings(XmlDocument xmlDoc, Dictionary<string, string> settings)
    {
        // The path is built from the same element names SaveAppSettings writes.
        XmlNodeList prefixSettingNodes = xmlDoc.SelectNodes("/" + ObfuscatedStrings.GetString(1865678053) + "/" + ObfuscatedStrings.GetString(1865678456))!;
        foreach (XmlNode prefixSettingNode in prefixSettingNodes)
        {
            XmlNode persistentDataNode = prefixSettingNode;

            foreach (XmlNode childDeviceNode in persistentDataNode.ChildNodes)
            {
                // Non-element children such as comments or whitespace are skipped; a repeated key
                // keeps the last value seen.
                if (childDeviceNode is XmlElement && childDeviceNode.Name == ObfuscatedStrings.GetString(1865678235))
                {
                    // Both attributes are required; a missing one throws NullReferenceException,
                    // which LoadSettings or ImportFromFile catch and log.
                    string key = childDeviceNode.Attributes![ObfuscatedStrings.GetString(1865678231)]!.InnerText;
                    string value = childDeviceNode.Attributes[ObfuscatedStrings.GetString(1865678444)]!.InnerText;
                    settings[key] = value;
                }
            }
        }
    }

    private void SaveAppSettings(XmlDocument xmlDoc, XmlElement persistentData)
    {
        XmlElement persistentSettings = xmlDoc.CreateElement(ObfuscatedStrings.GetString(1865678456));
        persistentData.AppendChild(persistentSettings);
        // The caller holds _appSettingsLock, so the dictionary cannot change during this
        // enumeration.
        foreach (var key in _appSettings.Keys)
        {
            string name = key;
            XmlElement persistentSetting = xmlDoc.CreateElement(ObfuscatedStrings.GetString(1865678235));
            persistentSettings.AppendChild(persistentSetting);

            XmlAttribute persistentSettingName = xmlDoc.CreateAttribute(ObfuscatedStrings.GetString(1865678231));
            persistentSettingName.InnerText = name;
            persistentSetting.SetAttributeNode(persistentSettingName);
            XmlAttribute persistentSettingValue = xmlDoc.CreateAttribute(ObfuscatedStrings.GetString(1865678444));
            persistentSettingValue.InnerText = _appSettings[name];
            persistentSetting.SetAttributeNode(persistentSettingValue);
        }
    }

    private void WriteSettingsFile(XmlDocument xmlDoc)
    {
        const int MAX_RETRIES = 4;
        // Up to four attempts, with waits of 100, 200 and 300 ms between them (600 ms in all); the
        // fourth failure is rethrown to SaveSettings.
        for (int retries = 0; retries < MAX_RETRIES; retries++)
        {
            try
            {
                // Create truncates an existing file, FileShare.None keeps other readers and
                // writers out during the write, and WriteThrough asks the OS to write past its
                // cache.
                using (FileStream fileStream = new FileStream(
                    GetConfigFilePath(),
                    FileMode.Create,
                    FileAccess.Write,
                    FileShare.None,
                    bufferSize: 2048,
                    FileOptions.WriteThrough))
                {
                    xmlDoc.Save(fileStream);
                }
                break;
            }
            catch
            {
                if (retries < MAX_RETRIES - 1)
                {
                    int sleepTimeMilliseconds = 100 * (retries + 1);
                    System.Threading.Thread.Sleep(sleepTimeMilliseconds);
                }
                else
                {
                    throw;
                }
            }
        }
    }

    private XmlDocument ReadXMLFile()
    {
        XmlReaderSettings xmlReaderSettings = null!;

        // Same schedule as WriteSettingsFile: four attempts, waits of 100, 200 and 300 ms, then
        // the last exception is rethrown to LoadSettings.
        for (int retries = 0; retries < 4; retries++)
        {
            try
            {
                using (FileStream fileStream = File.Open(
                    GetConfigFilePath(),
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.Read))
                {
                    XmlReaderSettings safeSettings = new XmlReaderSettings();
                    // A file containing a DTD fails to load, which counts as a failed attempt and
                    // is retried like a locked file.
                    safeSettings.DtdProcessing = DtdProcessing.Prohibit;
                    safeSettings.XmlResolver = null; // Disable external entity resolution
                    xmlReaderSettings = safeSettings;

                    XmlReader reader = XmlReader.Create(fileStream, xmlReaderSettings);
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(reader);
                    return xmlDoc;
                }
            }
            catch
            {
                if (retries < 3)
                {
                    System.Threading.Thread.Sleep(100 * (retries + 1));
                }
                else
                {
                    throw;
                }
            }
        }
        return null!;
    }

    [SupportedOSPlatform("linux")]
    private void LoadEntries(XmlDocument xmlDoc)
    {
        // Both lists are rebuilt from nothing, so entries removed from the file disappear from
        // memory.
        _enabledEntries.Clear();
        _disabledEntries.Clear();
        // The path is built from the same element names SaveEntries writes.
        XmlNodeList prefixSettingNodes = xmlDoc.SelectNodes("/" + ObfuscatedStrings.GetString(1865678053) + "/" + ObfuscatedStrings.GetString(1865678572))!;
        foreach (XmlNode prefixSettingNode in prefixSettingNodes)
        {
            foreach (XmlNode childNode in prefixSettingNode.ChildNodes)
            {
                string key = childNode.Attributes![ObfuscatedStrings.GetString(1865678377)]!.InnerText;
                ConfigEntry entry = new ConfigEntry()
                {
                    Key = childNode.Attributes[ObfuscatedStrings.GetString(1865678393)]!.InnerText,
                    Value = childNode.Attributes[ObfuscatedStrings.GetString(1865678345)]!.InnerText
                };
                // The first attribute sorts each entry into one of the two lists; any other value
                // drops the entry.
                if (key == ObfuscatedStrings.GetString(1865678360))
                {
                    _enabledEntries.Add(entry);
                }
                else if (key == ObfuscatedStrings.GetString(1865678358))
                {
                    _disabledEntries.Add(entry);
                }
            }
        }
    }

    [SupportedOSPlatform("linux")]
    private void SaveEntries(XmlDocument xmlDoc, XmlElement persistentData)
    {
        // With both lists empty no section is written, and a later LoadEntries then finds nothing
        // and leaves both lists empty.
        if ((_disabledEntries.Count > 0) || (_enabledEntries.Count > 0))
        {
            XmlElement persistentSettings = xmlDoc.CreateElement(ObfuscatedStrings.GetString(1865678572));
            persistentData.AppendChild(persistentSettings);

            // Disabled entries are written before enabled ones; LoadEntries sorts by attribute, so
            // this order does not affect reading.
            SaveEntries(xmlDoc, persistentSettings, _disabledEntries, ObfuscatedStrings.GetString(1865678358));
            SaveEntries(xmlDoc, persistentSettings, _enabledEntries, ObfuscatedStrings.GetString(1865678360));
        }
    }

    [SupportedOSPlatform("linux")]
    private void SaveEntries(XmlDocument xmlDoc, XmlElement persistentSettingsElement, List<ConfigEntry> entries, string name)
    {
        foreach (var entry in entries)
        {
            XmlElement persistentEntry = xmlDoc.CreateElement(ObfuscatedStrings.GetString(1865678538));
            XmlAttribute persistentEntryName = xmlDoc.CreateAttribute(ObfuscatedStrings.GetString(1865678377));
            persistentEntryName.InnerText = name;
            persistentEntry.SetAttributeNode(persistentEntryName);
            XmlAttribute persistentEntryKey = xmlDoc.CreateAttribute(ObfuscatedStrings.GetString(1865678393));
            persistentEntryKey.InnerText = entry.Key;
            persistentEntry.SetAttributeNode(persistentEntryKey);
            XmlAttribute persistentEntryValue = xmlDoc.CreateAttribute(ObfuscatedStrings.GetString(1865678345));
            persistentEntryValue.InnerText = entry.Value;
            persistentEntry.SetAttributeNode(persistentEntryValue);
            persistentSettingsElement.AppendChild(persistentEntry);
        }
    }

    public List<ConfigEntry> GetEnabledEntries()
    {
        // Returns the list itself, so changes a caller makes to it are what SaveSettings later
        // writes.
        return _enabledEntries;
    }

    public List<ConfigEntry> GetDisabledEntries()
    {
        return _disabledEntries;
    }

    public void AddChangedHandler(SettingsChangedHandler handler)
    {
        // Lock-free add: combine with the delegate last read and swap the result in only if the
        // field still holds that delegate; if another thread changed it meanwhile, CompareExchange
        // returns the newer value and the loop retries with it.
        SettingsChangedHandler? current = _settingsChanged;
        SettingsChangedHandler? expected;
        do
        {
            expected = current;
            SettingsChangedHandler? combined = (SettingsChangedHandler?)Delegate.Combine(expected, handler);
            current = Interlocked.CompareExchange(ref _settingsChanged, combined, expected);
        }
        while (current != expected);
    }

    public void RemoveChangedHandler(SettingsChangedHandler handler)
    {
        SettingsChangedHandler? current = _settingsChanged;
        SettingsChangedHandler? expected;
        do
        {
            expected = current;
            // Removing a handler that was never added leaves the delegate unchanged, and the swap
            // still succeeds.
            SettingsChangedHandler? remaining = (SettingsChangedHandler?)Delegate.Remove(expected, handler);
            current = Interlocked.CompareExchange(ref _settingsChanged, remaining, expected);
        }
        while (current != expected);
    }

    void OnFileChanged(object source, FileSystemEventArgs e)
    {
        // Runs on a watcher thread, not the caller's; the log level is then reapplied from the
        // freshly loaded settings, with a fixed default when the key is absent.
        LoadSettings();
        string logLevel = GetStringSetting(ObfuscatedStrings.GetString(1865678534), ObfuscatedStrings.GetString(1865678551));
        ZENSATIA.Common.LoggerUtils.LoggingLevelSwitch.MinimumLevel = ZENSATIA.Common.LoggerUtils.ConvertLogLevel(logLevel);
        // Handlers run after the reload, so they read the new values.
        _settingsChanged?.Invoke();
    }
}
