/*
 * Installs or reverts an update staged in an Activation folder beside this executable. Install
 * copies files from Activation\Update into Activation, runs the Unpack path and then
 * PreInstallCheck.exe or Install.exe, writes two DWORD values under a Wow6432Node key built from
 * the caller's path and product name, and has RunUtil.exe record an activation ini. Uninstall runs
 * the same tools with revert arguments, removes those values, empties the Activation folder and
 * restarts the machine at once. Most steps end the sequence early, returning the first nonzero
 * code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;

internal sealed class SetupInstaller : FileCopier {
    /// <summary>
    /// /DeleteFile
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static int DeleteFile(string filePath) {
        try {
            // A missing file counts as success (0); only a failed delete returns 1.
            if (File.Exists(filePath)) {
                File.Delete(filePath);
            }
        }
        catch {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// /Update
    /// </summary>
    /// <param name="fullPath"></param>
    /// <param name="proname"></param>
    /// <returns></returns>
    internal static int Install(string fullPath, string proname) {
        // Exceptions from CopyUpdateFiles are not caught here and propagate out of Install.
        int result = 0;

        // アップロードファイルを解凍フォルダに格納
        CopyUpdateFiles();

        // 解凍先のパス取得
        string unpackPath = GetUnzipPath();
        // GetUnzipPath yields an empty string only if building the path throws.
        if (unpackPath == string.Empty) {
            return 1;
        }

        // インストールプログラム実行
        int ret = ExecProcess(unpackPath, @"/D=" + proname + @" /Update", -1);
        // This first run waits with no timeout; any nonzero exit code, including -1 from a failed
        // start, ends Install with that code.
        if (ret != 0) {
            return ret;
        }
        // The two-argument overload gives this run a ten-second limit; its argument comes from
        // StringDecoder.
        result = ExecProcess(unpackPath, StringDecoder.Decode(63616569));
        if (result != 0) {
            return result;
        }

        // インストールプログラム取得
        string instPath = GetInstallPath();
        if (instPath == string.Empty) {
            return 1;
        }
        // The installer runs with no arguments and no timeout.
        result = ExecProcess(instPath, string.Empty, -1);
        if (result != 0) {
            return result;
        }

        // レジストリにパス登録
        if (!RegisteryEntryPath(fullPath, proname)) {
            return 1;
        }

        // The ini name appends to the product name, e.g. proname "App" gives "Appactivation.ini".
        string activationIni = proname + "activation.ini";
        // Its exit code is ignored; only EditAppRunIni's result decides the outcome.
        CreateAutoDeleteFile(activationIni, unpackPath);
        result = EditAppRunIni(activationIni, unpackPath);
        if (result != 0) {
            return result;
        }

        return result;
    }

    /// <summary>
    /// /Revert
    /// </summary>
    /// <param name="fullPath">インストールパス</param>
    /// <param name="proname">インストール時使用プロダクト名</param>
    /// <returns></returns>
    internal static int Uninstall(string fullPath, string proname) {
        int result;

        // 解凍先のパス取得
        string unpackPath = GetUnzipPath();
        if (unpackPath == string.Empty) {
            return 1;
        }

        // Revert first runs the Unpack path with an empty /ModifiedFile= argument under the
        // ten-second limit.
        result = ExecProcess(unpackPath, @"/ModifiedFile=");
        if (result != 0) {
            return result;
        }
        result = ExecProcess(unpackPath, StringDecoder.Decode(63616765));
        if (result != 0) {
            return result;
        }
        // インストールプログラム取得
        string instPath = GetInstallPath();
        if (instPath == string.Empty) {
            return 1;
        }

        // インストールプログラムを実行する
        result = ExecProcess(instPath, StringDecoder.Decode(63616749), -1);
        if (result != 0) {
            return result;
        }

        // レジストリからパス削除
        if (!RevertRegisteryEntryPath(fullPath, proname)) {
            return 1;
        }

        // As in Install, the RunUtil result is ignored.
        CreateAutoDeleteFile(proname + "activation.ini", unpackPath);

        // 展開フォルダのファイル削除
        CopyAppRunIniForRevert();

        // 再起動
        Process.Start(@"shutdown", @"/r /t 0");

        // Process.Start does not wait for shutdown, so 0 is returned as soon as the restart is
        // requested.
        return 0;
    }


    /// <summary>
    /// レジストリファイル編集
    /// </summary>
    /// <param name="fullPath"></param>
    /// <param name="proname"></param>
    /// <returns></returns>
    private static bool RegisteryEntryPath(string fullPath, string proname) {
        bool result = false;
        try {
            {   // 登録
                // Registry.SetValue creates the key if missing; e.g. fullPath "Dir\Sub" and
                // proname "X" target HKLM\SOFTWARE\Wow6432Node\Dir\Sub\X\.
                string keyPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\" + fullPath + @"\" + proname + @"\";
                string valueName = @"RelationPath";
                object value = 1;
                RegistryValueKind kind = RegistryValueKind.DWord;
                Microsoft.Win32.Registry.SetValue(keyPath, valueName, value, kind);
            }
            {   // 登録
                string keyPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\" + fullPath + @"\" + proname + @"\";
                string valueName = @"RelationPath:Update";
                object value = 2;
                RegistryValueKind kind = RegistryValueKind.DWord;
                Microsoft.Win32.Registry.SetValue(keyPath, valueName, value, kind);
            }
            result = true;
        }
        catch {
            // Any write failure, such as lacking rights on HKLM, returns false, which Install
            // turns into exit code 1.
            return result;
        }
        return true;
    }

    /// <summary>
    /// レジストリファイル編集
    /// </summary>
    /// <param name="fullPath"></param>
    /// <param name="proname"></param>
    /// <returns></returns>
    private static bool RevertRegisteryEntryPath(string fullPath, string proname) {
        bool result = false; // 初期値はfalse
        try {
            string keyPath = @"SOFTWARE\Wow6432Node\" + fullPath + @"\" + proname + @"\";
            // OpenSubKey returns null when the key is absent; the next call then throws and the
            // catch reports false.
            var key = Registry.LocalMachine.OpenSubKey(keyPath, true);
            // 編集
            if (key.GetValueNames().Contains("RelationPath"))
            {
                key.DeleteValue("RelationPath");
            }
            // Each value is deleted only if present, so a key already missing one value still
            // succeeds.
            if (key.GetValueNames().Contains("RelationPath:Update"))
            {
                key.DeleteValue("RelationPath:Update");
            }
            key.Close();
        }
        catch {
            return result;
        }
        return true;
    }

    /// <summary>
    /// iniを書き換えて削除ファイルを編集
    /// </summary>
    /// <param name="iniName"></param>
    /// <param name="fileName"></param>
    private static int EditAppRunIni(string iniName, string fileName) {
        string cmdLine = string.Empty;
        int osver = Environment.OSVersion.Version.Major;
        // Major version 6 or higher passes the ini name as /iniName with /AddInstalledFile; older
        // versions pass it as /ProName with /AppRun.
        if (osver >= 6) {
            cmdLine = cmdLine + @" /iniName=" + iniName + @" /fileName=" + fileName + @" /AddInstalledFile";
        }
        else {
            cmdLine = cmdLine + @" /fileName=" + fileName + @" /ProName=" + iniName + @" /AppRun";
        }
        // RunUtil.exe is named without a directory and gets the ten-second limit of the
        // two-argument ExecProcess.
        return ExecProcess(@"RunUtil.exe", cmdLine);
    }

    /// <summary>
    /// 戻す際にインストールファイルを消す
    /// </summary>
    private static void CopyAppRunIniForRevert() {
        // Directory.GetFiles lists only top-level files of Activation, so subfolders such as
        // Update stay in place.
        var files = new List<string>(Directory.GetFiles(GetUpdateFullPath()));
        var failedFiles = new List<string>();
        files.ForEach(file => {
            try {
                File.Delete(file);
            }
            catch {
                failedFiles.Add(file);
            }
        });
        // Files that could not be deleted, e.g. ones in use, are renamed to normal_<name> in the
        // same folder; a failed rename is skipped silently.
        failedFiles.ForEach(file => {
            try {
                string toPath = Path.Combine(Path.GetDirectoryName(file), @"normal_" + Path.GetFileName(file));
                File.Move(file, toPath);
            }
            catch {
            }
        });
    }

    /// <summary>
    /// インストール用プロセス実行
    /// </summary>
    /// <param name="execfilepath"></param>
    /// <param name="cmdline"></param>
    /// <returns></returns>
    private static int ExecProcess(string execfilepath, string cmdline) {
        return ExecProcess(execfilepath, cmdline, 10000);
    }

    /// <summary>
    /// インストール用プロセス実行
    /// </summary>
    /// <param name="execfilepath"></param>
    /// <param name="cmdline"></param>
    /// <param name="waittime"></param>
    /// <returns></returns>
    private static int ExecProcess(string execfilepath, string cmdline, int waittime) {
        try {
            // With shell execution off and no window, execfilepath must name an executable file
            // rather than a document.
            Process proc = new Process { StartInfo = { FileName = execfilepath, Arguments = cmdline, CreateNoWindow = true, UseShellExecute = false } };

            proc.Start();
            // waittime -1 waits indefinitely; 10000 waits at most ten seconds.
            proc.WaitForExit(waittime);
            // If the process is still running, ExitCode throws and the catch returns -1, so a step
            // slower than its limit counts as failed.
            return proc.ExitCode;
        }
        catch {
            // 異常終了コード
            return -1;
        }
    }

    /// <summary>
    /// 解凍先のパスを取得する
    /// </summary>
    /// <returns></returns>
    private static string GetUnzipPath() {
        try {
            return Path.Combine(GetUpdateFullPath(), @"Unpack");
        } catch {
            return string.Empty;
        }
    }

    /// <summary>
    /// インストールプログラム取得
    /// </summary>
    /// <returns></returns>
    private static string GetInstallPath() {
        try {
            string tmpPath = Path.Combine(GetUpdateFullPath(), @"PreInstallCheck.exe");
            // PreInstallCheck.exe is preferred when present; otherwise Install.exe is returned
            // without checking it exists, so a missing file shows up later as ExecProcess's -1.
            if (File.Exists(tmpPath)) {
                return tmpPath;
            }
            string retPath = Path.Combine(GetUpdateFullPath(), @"Install.exe");
            return retPath;
        } catch {
            return string.Empty;
        }
    }

    /// <summary>
    /// アップロードファイルを解凍フォルダに格納
    /// </summary>
    private static void CopyUpdateFiles() {
        string updateRoot = GetUpdateRoot();
        string updateFullPath = GetUpdateFullPath();

        // A missing Update folder means nothing is copied; same-named files already in Activation
        // are overwritten.
        if (Directory.Exists(updateRoot)) {
            var files = Directory.GetFiles(updateRoot);
            foreach (var file in files) {
                string copyToPath = Path.Combine(updateFullPath, Path.GetFileName(file));
                File.Copy(file, copyToPath, true);
            }
        }
    }

    /// <summary>
    /// アップロードファイルを自動削除設定ファイルを作る
    /// </summary>
    /// <param name="iniFileName"></param>
    /// <param name="bakPath"></param>
    private static int CreateAutoDeleteFile(string iniFileName, string bakPath) {
        string parameters = string.Empty;
        int osver = Environment.OSVersion.Version.Major;
        
        // On version 6 or higher RunUtil receives the ini name; older versions receive bakPath,
        // the Unpack path, instead.
        if (osver >= 6) {
            parameters = parameters + @" /Sourcefile=" + iniFileName + @" /Update";
        } else {
            parameters = parameters + @" /FileName=" + bakPath + @" /Update";
        }
        return ExecProcess(@"RunUtil.exe", parameters);
    }

    /// <summary>
    /// アップデートのルートパスを取得する
    /// </summary>
    /// <returns></returns>
    private static string GetUpdateFullPath() {
        // AppContext.BaseDirectory ends with a separator, so GetDirectoryName returns the
        // executable's folder itself, e.g. C:\App\ gives C:\App and then C:\App\Activation.
        return Path.Combine(Path.GetDirectoryName(AppContext.BaseDirectory), @"Activation");
    }

    /// <summary>
    /// アップデート用に使用するアップロードファイルの格納先フォルダパス
    /// </summary>
    /// <returns></returns>
    private static string GetUpdateRoot() {
        // Source folder that CopyUpdateFiles copies from: Activation\Update.
        return Path.Combine(GetUpdateFullPath(), @"Update");
    }
}
