namespace Runtime.FileExplorer.Model;

// Result bases of the file-explorer operations: each operation answers with a Success or an Error
// subclass of its base.

public abstract class CanCreateFileResult;
public abstract class CheckFileExistenceResult;
public abstract class CreateFolderResult;
public abstract class DeleteFileResult;
public abstract class ExecuteProgramResult;
public abstract class FileInformationResult;
public abstract class FolderInformationResult;
public abstract class ReadFileContentChunkResult;
public abstract class RenameFileResult;
public abstract class WriteFileContentChunkResult;

public class CanCreateFileSuccess : CanCreateFileResult;

/// <summary>
/// The file exists; Size is its length in bytes.
/// </summary>
public class CheckFileExistenceSuccess(long size) : CheckFileExistenceResult
{
    public long Size { get; init; } = size;
}

public class CheckFileExistenceError(CheckFileExistenceErrorCode errorCode = CheckFileExistenceErrorCode.GenericError)
    : CheckFileExistenceResult
{
    public CheckFileExistenceErrorCode ErrorCode { get; init; } = errorCode;
}

public class CreateFolderSuccess : CreateFolderResult;

public class CreateFolderError(CreateFolderErrorCode errorCode = CreateFolderErrorCode.GenericError) : CreateFolderResult
{
    public CreateFolderErrorCode ErrorCode { get; init; } = errorCode;
}

public class DeleteFileSuccess : DeleteFileResult;

public class DeleteFileError(DeleteFileErrorCode errorCode = DeleteFileErrorCode.GenericError) : DeleteFileResult
{
    public DeleteFileErrorCode ErrorCode { get; init; } = errorCode;
}

public class ExecuteProgramSuccess : ExecuteProgramResult;

public class ExecuteProgramError(ExecuteProgramErrorCode errorCode = ExecuteProgramErrorCode.GenericError) : ExecuteProgramResult
{
    public ExecuteProgramErrorCode ErrorCode { get; init; } = errorCode;
}

public class RenameFileSuccess : RenameFileResult;
