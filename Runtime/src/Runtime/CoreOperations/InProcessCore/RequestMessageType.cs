namespace Runtime.CoreOperations.InProcessCore;

/// <summary>
/// Selects the processor the in-process core server hands a request to.
/// </summary>
public enum RequestMessageType
{
    KillProcess,
    GenerateLocalhostCertificate,
    GenerateLocalConnectionCertificate,
    GetFolderContent,
    SendFiles_GetFolderInformation,
    SendFiles_GetFileInformation,
    RenameFile,
    DeleteFile,
    ReceiveFiles_CreateFolder,
    ReceiveFiles_CheckFileExistence,
    ReceiveFiles_CanCreateFile,
    ReceiveFiles_SetFileInformation,
    GetSystemTemporaryDirectory,
    ExecuteProgram,
    ExecuteCAD,
    StartRemoteDesktop,
    StopRemoteDesktop,
    ScheduleRestart,
    StartSECService,
    RebootSystem
}
