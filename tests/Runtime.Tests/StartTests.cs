using System.Text.RegularExpressions;
using Xunit;

namespace Runtime.Tests;

/// <summary>
/// The service's start, run and stop, as the OS service manager runs it. The service's ports are
/// fixed, so these tests run one at a time.
/// </summary>
[Collection("service")]
public class StartTests
{
    private static string SettingsFile(string directory) =>
        Path.Combine(directory, ObfuscatedStrings.GetString(1865678053), ObfuscatedStrings.GetString(1865677846));

    private static string LogText(string directory) =>
        string.Concat(Directory.GetFiles(directory, "zensatia.tina-service.log.log.txt", SearchOption.AllDirectories)
            .Select(file => { using var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)); return reader.ReadToEnd(); }));

    [Fact]
    public void Starts_as_Main_does_serves_tls_and_stops_on_ctrl_c()
    {
        string directory = ServiceProcess.NewDirectory();
        using var service = ServiceProcess.Start(directory);

        service.WaitForTls(5161);
        service.WaitForTls(5931);
        Assert.Contains("Starting ALDEREL RuntimeService", LogText(directory));
        Assert.True(File.Exists(SettingsFile(directory)), "default settings file");

        service.Interrupt();
        Assert.Equal(0, service.WaitForExit());
    }

    [Fact]
    public void A_second_start_hands_its_arguments_over_and_starts_no_service()
    {
        string directory = ServiceProcess.NewDirectory();
        using var service = ServiceProcess.Start(directory);
        service.WaitForTls(5161);

        using var second = ServiceProcess.Start(directory, "--version");
        Assert.Equal(1, second.WaitForExit());
        Assert.Contains(VersionInfo.VersionText, second.Output);
        Assert.DoesNotContain("Starting ALDEREL RuntimeService", second.Output);
        Assert.False(service.HasExited);
    }

    [Fact]
    public void The_log_level_comes_from_the_settings_file()
    {
        string quiet = ServiceProcess.NewDirectory();
        string verbose = ServiceProcess.NewDirectory();
        // The settings are written by the service's own settings store, in the folder the service
        // will run from.
        ServiceProcess.WriteSettings(verbose, (ObfuscatedStrings.GetString(1865678534), "DEBUG"));

        foreach (string directory in new[] { quiet, verbose })
        {
            using var service = ServiceProcess.Start(directory);
            service.WaitForTls(5161);
            service.Interrupt();
            service.WaitForExit();
        }

        Assert.DoesNotContain("[DEBUG]", LogText(quiet));
        Assert.Contains("[DEBUG]", LogText(verbose));
    }

    [Fact]
    public void Two_starts_in_one_folder_keep_one_device_id()
    {
        using var server = new AccessServerProcess();
        string directory = ServiceProcess.NewDirectory();
        ServiceProcess.WriteAgentSettings(directory, server.Port);
        string deviceId;
        using (var first = ServiceProcess.Start(directory))
        {
            first.WaitForTls(5161);
            Assert.EndsWith("Data=", server.Expect("< RegisterDeviceAgentV6"));
            deviceId = Regex.Match(server.Expect("> DeviceRegistrationInfo"), "DeviceId=(\\w+)").Groups[1].Value;
            first.Interrupt();
            first.WaitForExit();
        }

        using var second = ServiceProcess.Start(directory);
        second.WaitForTls(5161);
        Assert.EndsWith("Data=" + deviceId, server.Expect("< RegisterDeviceAgentV6"));
    }
}
