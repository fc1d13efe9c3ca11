/*
 * Polls the UEC installation state every two seconds on a timer and raises PropertyChanged when
 * the computed status changes. GetStatus reduces the installation to one of four UecStatus cases,
 * Status exposes the last one read, and Dispose stops the timer.
 */
using System.ComponentModel;
using System.Runtime.Versioning;
using System.Timers;
using Microsoft.Win32;
using Timer = System.Timers.Timer;

namespace Runtime.API.Notifications;

public class UecRegistryWatcher : INotifyPropertyChanged, IDisposable
{
    private event PropertyChangedEventHandler? EventHandler;
    private readonly Timer _timer;
    private UecStatus _status;
    private bool _disposed;

    [SupportedOSPlatform("windows")]
    public UecRegistryWatcher()
    {
        _status = GetStatus();

        _timer = new Timer { Interval = 2000 };
        _timer.Start();
        _timer.Elapsed += Tick;
    }

    public UecStatus Status => _status;

    public event PropertyChangedEventHandler? PropertyChanged
    {
        add => EventHandler += value;
        remove => EventHandler -= value;
    }

    [SupportedOSPlatform("windows")]
    private static UecStatus GetStatus()
    {
        // Checked first, so IsInstalled and the version are read only where the installation can
        // be used.
        if (!UecInstallation.CanBeUsed)
        {
            return new UecStatus.NotSupported();
        }

        if (!UecInstallation.IsInstalled)
        {
            return new UecStatus.NotInstalled();
        }

        var version = UecInstallation.InstalledVersion;
        // Versions below 2 are upgradable: 1 gives Upgradable(1), while 2 or higher gives
        // LatestVersion.
        if (version < 2)
        {
            return new UecStatus.Upgradable(version);
        }

        return new UecStatus.LatestVersion(version);
    }

    [SupportedOSPlatform("windows")]
    private void Tick(object? sender, ElapsedEventArgs args)
    {
        // Runs on a thread-pool thread, so subscribers are notified off the constructing thread.
        // Nothing is raised while the status stays equal.
        if (_status != GetStatus())
        {
            _status = GetStatus();
            EventHandler?.Invoke(this, new PropertyChangedEventArgs(ObfuscatedStrings.GetString(1865653552)));
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        if (disposing)
        {
            _timer.Stop();
            _timer.Dispose();
        }

        _disposed = true;
    }
}
