/*
 * Starts the Windows runtime. It logs the executing version as four parts and registers a handler
 * for unhandled exceptions. The host runs only when an install location exists in the registry and
 * the local data store's primary file is present. Any exception during start-up or while running
 * is logged as fatal, and the method then returns.
 */
using Microsoft.Extensions.Hosting;
using Serilog;
using System;
using Microsoft.Win32;
using System.Runtime.Versioning;
using System.IO;

namespace Runtime
{
    [SupportedOSPlatform("windows")]
    public static class ProgramWin32
    {
        public static void Run(IHost app)
        {
            try
            {
                Version version = EnvironmentHelper.GetExecutingVersion();
                Serilog.Log.Logger.Information($"Starting ALDEREL RuntimeService {version.Major}.{version.Minor}.{version.Build}.{version.Revision}");

                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                // If either check fails, its reason has already been logged, and the method
                // returns without running the host.
                if (CheckRuntimeInstalled())
                    app.Run();
            }
            catch (Exception Ex)
            {
                Log.Logger.Fatal(Ex, "The Runtime suddenly stopped");
            }
        }

        private static bool CheckRuntimeInstalled()
        {
            // Registry.GetValue returns null when the key or the "InstallLocation" value is
            // missing, and both cases are treated as not installed.
            object runtimePath = Registry.GetValue(BrandingResources.AppResources.RuntimeRegistryKey, "InstallLocation", null);
            if (runtimePath == null)
            {
                Log.Logger.Error("Runtime not installed? Registry Location " + BrandingResources.AppResources.RuntimeRegistryKey + " not found!");
                return false;
            }

            object baseDirectory = LocalDataStore.GetInstance().GetBaseDirectory();
            // A missing base directory or a missing primary data file fails the check with the
            // message to uninstall the 32bit version first.
            if (baseDirectory == null || !File.Exists(LocalDataStore.GetInstance().GetPrimaryFilePath()))
            {
                Log.Logger.Error("Please uninstall the 32bit version of the Runtime first!");
                return false;
            }
            return true;
        }

        [System.Security.SecurityCritical]
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Logs without an exception when the thrown object is not an Exception.
            Log.Logger.Fatal(e.ExceptionObject as Exception, "The Runtime suddenly stopped");
        }
    }
}
