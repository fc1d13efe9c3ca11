/*
 * Starts the Linux runtime as a single instance. IsClone takes an exclusive lock on a lock file. A
 * second start hands its arguments to the running instance and ends there. The first instance sets
 * up logging, registers a handler for unhandled exceptions, moves data files from older locations,
 * writes a default configuration if none exists, and then runs the host until it stops. OnShutdown
 * deletes the lock file.
 */
using ZENSATIA.Common;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Serilog.Events;
using System;
using System.IO;
using System.Runtime.Versioning;
using Microsoft.AspNetCore.Builder;
using Serilog;

namespace Runtime
{
    [SupportedOSPlatform("linux")]
    public static class ProgramLinux
    {
        /// <summary>
        /// Holds the open, locked lock file for the whole process. Once it is set, later IsClone
        /// calls return false without touching the file.
        /// </summary>
        private static FileStream LockFile;
        private static IHost _host;

        /// <summary>
        /// Returns true only when the lock file cannot be opened or locked because of an I/O error,
        /// and false when this process holds the lock.
        /// </summary>
        private static bool IsClone()
        {
            if (LockFile == null)
            {
                try
                {
                    // The file is emptied only once the lock is held, so a second start leaves the
                    // running instance's PID in place. The stream is never disposed, so the lock is
                    // held for the life of the process.
                    Directory.CreateDirectory(Path.GetDirectoryName(AppPaths.LockFilePath));
                    LockFile = new FileStream(AppPaths.LockFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                    // Locks the first 10 bytes. If another process already holds that range, this
                    // throws IOException, which marks this start as a clone.
                    LockFile.Lock(0, 10);
                    LockFile.SetLength(0);
                    StreamWriter StreamWriter = new StreamWriter(LockFile) { AutoFlush = true };
                    // Writes this process's ID into the emptied file. AutoFlush pushes it to disk
                    // at once, since the writer is never flushed or closed.
                    StreamWriter.WriteLine(System.Diagnostics.Process.GetCurrentProcess().Id);
                    return false;
                }
                // Only an I/O failure, such as the lock held by the running instance, marks a clone;
                // any other failure to open the lock file stops the start with its own error.
                catch (IOException)
                {
                    return true;
                }
            }
            return false;
        }

        public static int Run(string[] args, IHost app)
        {
            // The clone does not start a host. Its exit code is whatever forwarding the arguments
            // to the running instance returns.
            if (IsClone())
                return CommandLineArgumentHandlerLinux.Instance.ForwardCommands(args);

            try
            {
                IServiceHost serviceHost = app.Services.GetRequiredService<IServiceHost>() ?? throw new InvalidOperationException("Unable to get required KestrelSettings instance.");
                // With a Linux data directory, log messages are also echoed to the console, and
                // the start message is tagged " (Secure Mode)".
                if (serviceHost.HasLinuxDataDir)
                {
                    ILoggerManager LoggerManager = app.Services.GetRequiredService<ILoggerManager>();
                    LoggerManager.RegisterSink(new PostLogEventSink((message) => Console.WriteLine(message)));
                }

                Serilog.Log.Logger.Information("Starting ALDEREL RuntimeService " + VersionInfo.VersionText + (serviceHost.HasLinuxDataDir ? " (Secure Mode)" : string.Empty));

                // The handler is registered before migration and the host run, so crashes in those
                // steps are still logged as fatal.
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

                // Migration runs before the check for an existing configuration. A config file
                // moved from its old location therefore counts as present and is not replaced by
                // defaults.
                Migrate();

                // A default configuration is saved only when none exists at the current path, so
                // existing settings are never overwritten here.
                if (!File.Exists(AppConfiguration.GetInstance().GetConfigFilePath()))
                    AppConfiguration.GetInstance().SaveSettings();

                _host = app;
                // Blocks until the host shuts down.
                app.Run();
            }
            catch (Exception Ex)
            {
                Log.Logger.Fatal(Ex, "The Runtime suddenly stopped");
            }
            // Returns 0 both after a normal stop and after a fatal error is logged.
            return 0;
        }
        /// <summary>
        /// Deletes the lock file so that the next start finds none.
        /// </summary>
        public static void OnShutdown()
        {
            File.Delete(AppPaths.LockFilePath);
        }

        // This Method has the task to migrate the data from the old to the new locations.
        private static void Migrate()
        {
            string currentStatePath = StateFileStore.GetInstance().GetStateFilePath();
            // The legacy path is the current path with the "/ZENSATIA Alderel" segment removed.
            string currentStatePathLegacy = currentStatePath.Replace("/ZENSATIA Alderel", string.Empty);
            string currentDataPath = EncryptedCertificateStore.GetInstance().GetFilePath();
            string currentDataPathLegacy = currentDataPath.Replace("/ZENSATIA Alderel", string.Empty);
            string currentCCDPath = AppConfiguration.GetInstance().GetConfigFilePath();
            // Only an exact match of the whole fixed path is replaced. For any other configuration
            // path the "legacy" path equals the current one, and the configuration move never
            // runs, because one file cannot both exist and be missing.
            string currentCCDPathLegacy = currentCCDPath.Replace(@"/home/appuser/.config/Valvotia/Alderel.CAN-Trace-Writer/Cconfig.ccd", @"/home/appuser/ZENSATIA Alderel/Config.ccd");
            
            try
            {
                // State file
                if (File.Exists(currentStatePathLegacy) && File.Exists(currentStatePath) == false)
                {
                    Log.Logger.Information("appsettings.json not found in new default Location, but in old Location");
                    // A file is moved only when it exists at the old location and is missing at
                    // the new one, so a file already at the new location is never overwritten.
                    string newPath = Path.GetDirectoryName(currentStatePath);
                    if (Directory.Exists(newPath) == false)
                        Directory.CreateDirectory(newPath);

                    // All three moves share one try block. If one move fails, the moves after it
                    // are skipped for this start and are tried again on the next start.
                    File.Move(currentStatePathLegacy, currentStatePath);
                    Log.Logger.Information("appsettings.json successfully moved to the new location");
                }

                // System Data Path
                if (File.Exists(currentDataPathLegacy) && File.Exists(currentDataPath) == false)
                {
                    Log.Logger.Information("System Data Path not found in new default Location, but in old Location");
                    string newPath = Path.GetDirectoryName(currentDataPath);
                    if (Directory.Exists(newPath) == false)
                        Directory.CreateDirectory(newPath);

                    File.Move(currentDataPathLegacy, currentDataPath);
                    Log.Logger.Information("System Data successfully moved to the new location");
                }

                // Configuration file
                if (File.Exists(currentCCDPathLegacy) && File.Exists(currentCCDPath) == false)
                {
                    Log.Logger.Information("Config.ccd not found in new default Location, but in old Location");
                    string newPath = Path.GetDirectoryName(currentCCDPath);
                    if (Directory.Exists(newPath) == false)
                        Directory.CreateDirectory(newPath);

                    File.Move(currentCCDPathLegacy, currentCCDPath);
                    Log.Logger.Information("Config.ccd successfully moved to the new location");
                }
            }
            catch (Exception EX)
            {
                // Migration errors are logged and do not stop the start.
                Log.Logger.Error(EX, "Migration failed: ");
            }
        }

        [System.Security.SecurityCritical]
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may not be an Exception, in which case the entry is logged without
            // an exception attached.
            Log.Logger.Fatal(e.ExceptionObject as Exception, "The Runtime suddenly stopped");
        }
    }
}
