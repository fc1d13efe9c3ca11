using System.Diagnostics;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Runtime.Tests;

/// <summary>
/// The service started as its user starts it: its own process, in a working directory of its own.
/// </summary>
internal sealed class ServiceProcess : IDisposable
{
    private readonly Process _process;
    private readonly StringBuilder _output = new();

    public string Directory { get; }

    private ServiceProcess(string directory, Process process)
    {
        Directory = directory;
        _process = process;
    }

    public static string NewDirectory() => System.IO.Directory.CreateTempSubdirectory("runtime-test-").FullName;

    /// <summary>
    /// Writes a service folder's settings through the service's own settings store. The store is
    /// one per process and its paths are relative to the working directory, so a fresh one is made
    /// in the folder and dropped afterwards; earlier tests' settings don't leak in.
    /// </summary>
    public static void WriteSettings(string directory, params (string Key, string Value)[] settings)
    {
        var instance = typeof(AppConfiguration).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        string previous = System.IO.Directory.GetCurrentDirectory();
        try
        {
            System.IO.Directory.SetCurrentDirectory(directory);
            instance.SetValue(null, null);
            foreach (var (key, value) in settings) AppConfiguration.GetInstance().SetStringSetting(key, value);
            AppConfiguration.GetInstance().SaveSettings();
        }
        finally
        {
            instance.SetValue(null, null);
            System.IO.Directory.SetCurrentDirectory(previous);
        }
    }

    /// <summary>
    /// The settings a device installed for the access server stand-in gets: its primary and
    /// secondary host and port, and RuntimeMode SERVICE so that the agent connects at start.
    /// </summary>
    public static void WriteAgentSettings(string directory, int port) =>
        WriteSettings(directory, (ObfuscatedStrings.GetString(1865678119), "127.0.0.1"), (ObfuscatedStrings.GetString(1865678091), "127.0.0.1"),
            (ObfuscatedStrings.GetString(1865651659), port.ToString()), ("RuntimeMode", Runtime.Internal.RuntimeMode.SERVICE));

    public static ServiceProcess Start(string directory, params string[] args)
    {
        var info = new ProcessStartInfo("dotnet") { WorkingDirectory = directory, RedirectStandardOutput = true, RedirectStandardError = true };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Runtime.dll"));
        foreach (string arg in args) info.ArgumentList.Add(arg);
        var service = new ServiceProcess(directory, Process.Start(info));
        service._process.OutputDataReceived += (_, e) => { lock (service._output) service._output.AppendLine(e.Data); };
        service._process.ErrorDataReceived += (_, e) => { lock (service._output) service._output.AppendLine(e.Data); };
        service._process.BeginOutputReadLine();
        service._process.BeginErrorReadLine();
        return service;
    }

    public string Output { get { lock (_output) return _output.ToString(); } }

    public bool HasExited => _process.HasExited;

    public int WaitForExit(int milliseconds = 30000)
    {
        Assert.True(_process.WaitForExit(milliseconds), "the service did not stop: " + Output);
        _process.WaitForExit();
        return _process.ExitCode;
    }

    /// <summary>
    /// Waits until the service answers a TLS handshake on the port.
    /// </summary>
    public void WaitForTls(int port, int seconds = 60)
    {
        var deadline = DateTime.UtcNow.AddSeconds(seconds);
        while (true)
        {
            Assert.False(_process.HasExited, "the service stopped: " + Output);
            try
            {
                using var client = new TcpClient("127.0.0.1", port);
                using var tls = new SslStream(client.GetStream(), false, (_, _, _, _) => true);
                tls.AuthenticateAsClient("localhost");
                return;
            }
            catch (Exception) when (DateTime.UtcNow < deadline)
            {
                Thread.Sleep(250);
            }
        }
    }

    /// <summary>
    /// Ctrl+C, as a user stops it.
    /// </summary>
    public void Interrupt() => Process.Start("kill", ["-INT", _process.Id.ToString()]).WaitForExit();

    public void Dispose()
    {
        if (!_process.HasExited) _process.Kill(true);
        _process.Dispose();
    }
}
