/*
 * Locates and reads an XML whitelist file that holds a version number and a list of IP entries.
 * The constructor fixes the path to whitelist.xml in a per-platform data directory and creates
 * that directory on first use. Load reads the file with retries, parses the version from the
 * platform-named section, and then adds IP entries to a shared list under a lock. GetEntries hands
 * out copies of that list. Failures in Load and Delete are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Versioning;
using System.Threading;
using System.Xml;
using BrandingResources;
using Serilog;

internal sealed class ConfigFileStore
{
    private readonly List<string> entries;
    private readonly object entriesLock = new();
    private string configPath;
    /// <summary>
    /// Stays null until a version has been read, and StoredValue reports 0 until then.
    /// </summary>
    private float? storedValue;
    private string dataDirectory = string.Empty;

    public ConfigFileStore()
    {
        ConfigPath = Path.Combine(GetDataDirectory(), "whitelist.xml");
        entries = new();
    }

    /// <summary>
    /// 白名单配置文件地址
    /// </summary>
    public string ConfigPath
    {
        get => configPath;
        set => configPath = value;
    }

    /// <summary>
    /// 白名单版本号
    /// </summary>
    public float StoredValue
    {
        get => storedValue ?? 0;
        set => storedValue = value;
    }

    /// <summary>
    /// 配置文件目录
    /// </summary>
    public string GetDataDirectory()
    {
        // The resolved directory is cached after the first successful call, so the existence check
        // and the creation run only once per instance.
        if (dataDirectory != string.Empty) return dataDirectory;
        var directory = Path.Combine(GetBaseDirectory(), string.Empty);
        if (!Directory.Exists(directory))
            Directory.CreateDirectory(directory);

        dataDirectory = directory;
        return dataDirectory;
    }

    public List<string> GetEntries()
    {
        lock (entriesLock)
        {
            // A copy is taken under the lock, so callers can walk it while Load adds entries.
            return new List<string>(entries);
        }
    }

    /// <summary>
    /// 加载白名单
    /// </summary>
    public void Load()
    {
        try
        {
            // When the file is missing, the version and entries keep whatever values they already
            // had.
            if (!File.Exists(ConfigPath)) return;
            var document = ReadDocument();
            // The version is read first. If its node is missing or is not a number, the exception
            // lands in the catch below and no entries are added.
            ReadVersion(document);
            lock (entriesLock)
            {
                // Entries are appended, not replaced, so a second Load keeps the earlier entries
                // and skips only exact duplicates.
                ReadEntries(document);
            }
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "加载白名单");
        }
    }

    /// <summary>
    /// 删除白名单文件
    /// </summary>
    public void Delete()
    {
        try
        {
            if (!File.Exists(ConfigPath)) return;
            File.Delete(ConfigPath);
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "删除白名单文件");
        }
    }

    private void ReadVersion(XmlDocument document)
    {
        var xpath = "/WhiteService/" + AppResources.QPlatformName + "/VersionNum";
        var nodes = document.SelectNodes(xpath);
        // Invariant culture makes a text such as "1.5" parse as one and a half whatever the
        // machine's locale is.
        StoredValue = float.Parse(nodes![0]!.InnerText, CultureInfo.InvariantCulture.NumberFormat);
    }

    private void ReadEntries(XmlDocument document)
    {
        ReadEntries(document, entries);
    }

    private void ReadEntries(XmlDocument document, List<string> target)
    {
        var xpath = "/WhiteService/" + AppResources.QPlatformName + "/IPList";
        var listNode = document.SelectSingleNode(xpath);
        if (listNode is null) return;
        foreach (XmlNode node in listNode.ChildNodes)
        {
            var text = node.InnerText;
            // Only child elements named IP are taken, and an address already in the list is not
            // added again.
            if (node.Name == "IP" && !entries.Contains(text))
                entries.Add(text);
        }
    }

    private XmlDocument ReadDocument()
    {
        // The file is opened with FileShare.None, which fails while another handle holds it open.
        // Up to four attempts are made, waiting 100, 200 and 300 ms after the first three
        // failures, before an IOException is thrown.
        for (var i = 0; i < 4; i++)
            try
            {
                using FileStream stream = File.Open(ConfigPath, FileMode.Open, FileAccess.Read, FileShare.None);
                // DTDs are refused and no resolver is set, so the parser neither expands declared
                // entities nor fetches external resources.
                var settings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Prohibit,
                    XmlResolver = null
                };
                using var reader = XmlReader.Create(stream, settings);
                var document = new XmlDocument();
                document.Load(reader);
                return document;
            }
            catch
            {
                if (i < 3) Thread.Sleep(100 * (i + 1));
            }

        throw new IOException("白名单配置文件加载失败");
    }

    private static string GetBaseDirectory()
    {
        // On Linux the base is ProductDataPath/etc and on Windows it is
        // CommonApplicationData/company/platform/etc. Any other system gets an empty base.
        if (OperatingSystem.IsLinux())
            return Path.Combine(GetLinuxDirectory(), "etc");
        if (OperatingSystem.IsWindows()) return Path.Combine(GetWindowsDirectory(), "etc");

        return string.Empty;
    }

    [SupportedOSPlatform("linux")]
    private static string GetLinuxDirectory()
    {
        return AppDataPaths.ProductDataPath;
    }

    [SupportedOSPlatform("windows")]
    private static string GetWindowsDirectory()
    {
        var companyDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            AppResources.CompanyName);
        return Path.Combine(companyDirectory, AppResources.QPlatformName);
    }
}
