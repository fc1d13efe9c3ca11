/*
 * Two immutable flags, one for file transfer and one for processes, set once through the
 * constructor.
 */
namespace Runtime.API.Data;

public class SecurityRestrictions
{
   private readonly bool _fileTransfer;
   private readonly bool _processes;

   public SecurityRestrictions(bool fileTransfer, bool processes)
   {
      _fileTransfer = fileTransfer;
      _processes = processes;
   }

   public bool FileTransfer => _fileTransfer;

   public bool Processes => _processes;
}
