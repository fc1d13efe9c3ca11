using System;
using System.Collections.Generic;

// Bodies of a supervisor's remote-control requests to the device and of the device's answers
// (InteractiveFileExplorer). Each request names the supervisor in the frame header and is answered
// to it; a request with no reply code of its own is answered under its own code. Result is
// "Success" or the name of the core's error code (e.g. NotAccessibleByFileTransfer), or "Failed"
// for a core call that answers only true or false.
//
//   RequestFolderContent     FilePathRequest(Path)             -> ReplyFolderContentV2 FolderContentReply
//   DirectoryContentRequest  FilePathRequest(Path, IsFolder)   -> DirectoryContentReplyV2 FileInfoMessage
//   SendFile                 FilePathRequest(Path, Offset)     -> SendFileReply FileChunk, one per chunk
//   SendFileNotify           (none): stops the file being sent
//   SendFileV2               FileChunk, the supervisor's file  -> SendFileV2 FileChunk (Result, Path), one per chunk
//   SetFileMetadata          FileInfoMessage (Path and times)  -> (none)
//   CreateFolderRequest      FileNameRequest(Path, Name, Overwrite) -> CreateFolderReply FileResultReply
//   ResolveFolderPathRequest FileNameRequest(Path, Name)       -> ResolveFolderPathReply FileResultReply (Size)
//   FileCopyRequest          FileNameRequest(all)              -> FileCopyReply FileResultReply
//   RenameFile               FileRenameRequest                 -> RenameFile FileResultReply
//   DeleteFile               FilePathRequest(Path, IsFolder)   -> DeleteFile FileResultReply
//   SystemTemporaryDirectoryRequest (none)                     -> SystemTemporaryDirectoryReply FileResultReply (Path)
//   KillProcess              ProgramRequest(Id = process id)   -> KillProcessReply FileResultReply
//   ExecuteCommand           ProgramRequest(Path, Arguments, Id = session) -> ExecuteCommandReply FileResultReply
//   RequestScreenRefreshV2   ProgramRequest(Id = session): starts the remote desktop -> ReplyScreenRefreshV2 FileResultReply
//   Disconnect               (none): stops the remote desktop  -> DisconnectReply FileResultReply
//   Reboot                   (none): reboots the device        -> RebootReply FileResultReply, Success once the core has taken it

[MessageContract]
internal struct FilePathRequest
{
    [Order(0)] public string Path;
    [Order(1)] public bool IsFolder;
    [Order(2)] public long Offset;
}

/// <summary>A name in a folder: a folder to create, a file to look for or to be written.</summary>
[MessageContract]
internal struct FileNameRequest
{
    [Order(0)] public string Path;
    [Order(1)] public string Name;
    [Order(2)] public bool Overwrite;
    [Order(3)] public bool Resume;
}

[MessageContract]
internal struct FileRenameRequest
{
    [Order(0)] public string OldPath;
    [Order(1)] public string NewPath;
    [Order(2)] public bool IsFolder;
}

[MessageContract]
internal struct ProgramRequest
{
    [Order(0)] public string Path;
    [Order(1)] public string Arguments;
    [Order(2)] public int Id;
}

/// <summary>One entry of a folder: its name (not its path), size (0 for a folder) and local write time.</summary>
[MessageContract]
internal struct FolderEntry
{
    [Order(0)] public string Name;
    [Order(1)] public bool IsFolder;
    [Order(2)] public long Size;
    [Order(3)] public DateTime Modified;
}

[MessageContract]
internal struct FolderContentReply
{
    [Order(0)] public string Path;
    [Order(1)] public List<FolderEntry> Entries;
}

/// <summary>A file's or folder's information (the names inside only for a folder).</summary>
[MessageContract]
internal struct FileInfoMessage
{
    [Order(0)] public string Result;
    [Order(1)] public string Path;
    [Order(2)] public DateTime LastAccessTime;
    [Order(3)] public DateTime LastWriteTime;
    [Order(4)] public DateTime CreationTime;
    [Order(5)] public List<string> SubFileNames;
    [Order(6)] public List<string> SubFolderNames;
}

[MessageContract]
internal struct FileResultReply
{
    [Order(0)] public string Result;
    [Order(1)] public string Path;
    [Order(2)] public long Size;
}

/// <summary>
/// A piece of a file: Actions lists Create, Append and Close (comma separated) as the core's
/// FileContentChunk does; Sequence counts the pieces of one file from 0.
/// </summary>
[MessageContract]
internal struct FileChunk
{
    [Order(0)] public string Result;
    [Order(1)] public string Path;
    [Order(2)] public long TotalSize;
    [Order(3)] public string Actions;
    [Order(4)] public byte[] Data;
    [Order(5)] public int Sequence;
}
