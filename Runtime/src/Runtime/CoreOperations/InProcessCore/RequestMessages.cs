using Runtime.CoreOperations.InProcessCore.MessageRequests;
using Runtime.CoreOperations.InProcessCore.Requests;

namespace Runtime.CoreOperations.InProcessCore;

// One message class per request type: it ties the type value, the payload and the response type together.

public class KillProcessRequestMessage(KillProcessMessageRequest request)
    : InProcessCoreRequestMessage<KillProcessMessageResponse>(RequestMessageType.KillProcess, request);

public class GenerateLocalhostCertificateRequestMessage()
    : InProcessCoreRequestMessage<GenerateCertificateResponse>(RequestMessageType.GenerateLocalhostCertificate, new EmptyMessageRequest());

public class GenerateLocalConnectionCertificateRequestMessage()
    : InProcessCoreRequestMessage<GenerateCertificateResponse>(RequestMessageType.GenerateLocalConnectionCertificate, new EmptyMessageRequest());

public class GetFolderContentRequestMessage(GetFolderContentMessageRequest request)
    : InProcessCoreRequestMessage<GetFolderContentMessageResponse>(RequestMessageType.GetFolderContent, request);

public class GetFolderInformationRequestMessage(GetFolderInformationMessageRequest request)
    : InProcessCoreRequestMessage<GetFolderInformationMessageResponse>(RequestMessageType.SendFiles_GetFolderInformation, request);

public class GetFileInformationRequestMessage(GetFileInformationMessageRequest request)
    : InProcessCoreRequestMessage<GetFileInformationMessageResponse>(RequestMessageType.SendFiles_GetFileInformation, request);

public class RenameFileRequestMessage(RenameFileMessageRequest request)
    : InProcessCoreRequestMessage<RenameFileMessageResponse>(RequestMessageType.RenameFile, request);

public class DeleteFileRequestMessage(DeleteFileMessageRequest request)
    : InProcessCoreRequestMessage<DeleteFileMessageResponse>(RequestMessageType.DeleteFile, request);

public class CreateFolderRequestMessage(CreateFolderMessageRequest request)
    : InProcessCoreRequestMessage<CreateFolderMessageResponse>(RequestMessageType.ReceiveFiles_CreateFolder, request);

public class CheckFileExistenceRequestMessage(CheckFileExistenceMessageRequest request)
    : InProcessCoreRequestMessage<CheckFileExistenceMessageResponse>(RequestMessageType.ReceiveFiles_CheckFileExistence, request);

public class CanCreateFileRequestMessage(CanCreateFileMessageRequest request)
    : InProcessCoreRequestMessage<CanCreateFileMessageResponse>(RequestMessageType.ReceiveFiles_CanCreateFile, request);

public class SetFileInformationRequestMessage(SetFileInformationMessageRequest request)
    : InProcessCoreRequestMessage<EmptyMessageResponse>(RequestMessageType.ReceiveFiles_SetFileInformation, request);

public class GetSystemTemporaryDirectoryRequestMessage()
    : InProcessCoreRequestMessage<GetSystemTemporaryDirectoryMessageResponse>(RequestMessageType.GetSystemTemporaryDirectory, new EmptyMessageRequest());

public class ExecuteProgramRequestMessage(ExecuteProgramMessageRequest request)
    : InProcessCoreRequestMessage<ExecuteProgramMessageResponse>(RequestMessageType.ExecuteProgram, request);

public class ExecuteCADRequestMessage()
    : InProcessCoreRequestMessage<EmptyMessageResponse>(RequestMessageType.ExecuteCAD, new EmptyMessageRequest());

public class StartRemoteDesktopRequestMessage(StartRemoteDesktopRequest request)
    : InProcessCoreRequestMessage<StartRemoteDesktopResponse>(RequestMessageType.StartRemoteDesktop, request);

public class StopRemoteDesktopRequestMessage()
    : InProcessCoreRequestMessage<StopRemoteDesktopResponse>(RequestMessageType.StopRemoteDesktop, new EmptyMessageRequest());

public class ScheduleRestartRequestMessage()
    : InProcessCoreRequestMessage<ScheduleRestartMessageResponse>(RequestMessageType.ScheduleRestart, new EmptyMessageRequest());

public class StartSECServiceRequestMessage()
    : InProcessCoreRequestMessage<StartSECServiceMessageResponse>(RequestMessageType.StartSECService, new EmptyMessageRequest());

public class RebootSystemRequestMessage()
    : InProcessCoreRequestMessage<EmptyMessageResponse>(RequestMessageType.RebootSystem, new EmptyMessageRequest());
