/*
 * Starts the runtime UI in the user's session and shuts down running copies of it. Shutdown first
 * launches the UI executable with an exit argument. Each process gets up to 5000 ms to exit before
 * it is killed, then 5000 ms more before an exception is thrown.
 */
using System.Diagnostics;
using ZENSATIA.Common.ServiceOperations;
using BrandingResources;

namespace ZENSATIA.Common;

public class RuntimeUIProcessHelper
{
    // maximum amount of time to wait for process exit in milliseconds
    private readonly int MaxAllowedTerminationTime = 5000;

    public RuntimeUIProcessHelper(){}
    
    public static void StartGUI()
    {
        // The UI executable is expected in the application's base directory.
        string runtimeUIFullPath = Path.Combine(AppContext.BaseDirectory, AppResources.RuntimeUIFileName);
        
        // for Linux systems
        if (OperatingSystem.IsLinux())
        {
            FileSystemOperationsHelper.RunApplicationAsUser(runtimeUIFullPath);
        }
        
        // for Windows systems
        if (OperatingSystem.IsWindows())
        {
            // On Windows the UI opens not minimized, in the session reported as active.
            WindowsServiceHelper.StartProcessInUserSession(
                runtimeUIFullPath, 
                isMinimize:false, 
                (int)WindowsServiceHelper.GetActiveSession());
        }
    }

    public void StopAllGUIs()
    {
        string runtimeUIProcessFullPath = Path.Combine(AppContext.BaseDirectory, AppResources.RuntimeUIFileName);
        // GetProcessesByName expects the name without extension, so the extension is stripped from
        // the file name.
        string runtimeUIProcessName = Path.GetFileNameWithoutExtension(AppResources.RuntimeUIFileName);
        
        Process[] processes = Process.GetProcessesByName(runtimeUIProcessName);
        // Runs once per matching process, so two running UIs on Linux lead to two exit launches.
        foreach (Process proccess in processes)
        {
            // for Linux systems
            if (OperatingSystem.IsLinux())
            {
                // On Linux the exit argument is appended to the path string rather than passed
                // separately.
                FileSystemOperationsHelper.RunApplicationAsUser(runtimeUIProcessFullPath + " --exit");
            }
        
            // for Windows systems
            if (OperatingSystem.IsWindows())
            {
                // On Windows the exit launch goes into the session of the process being stopped.
                WindowsServiceHelper.StartProcessInUserSession(
                    runtimeUIProcessFullPath, 
                    "--exit", 
                    false,
                    proccess.SessionId);
            }

            if (!WaitForProcessExit(proccess))
            {
                // terminate process if not exits within the time limit
                proccess.Kill();

                // A second wait gives the kill its own 5000 ms before the whole shutdown aborts
                // with an exception.
                if (!WaitForProcessExit(proccess))
                    throw new RuntimeUITerminationFailedException();
            }
        }
    }
    
    /// <summary>
    /// Any exception from WaitForExit is counted as not exited, which sends the caller down the
    /// kill path.
    /// </summary>
    private bool WaitForProcessExit(Process proccess)
    {
        bool isProcessExited;
        try
        {
            isProcessExited = proccess.WaitForExit(MaxAllowedTerminationTime);
        }
        catch
        {
            isProcessExited = false;
        }

        return isProcessExited;
    }
}
