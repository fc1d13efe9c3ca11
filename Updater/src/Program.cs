/// <summary>
/// Maps a command-line verb to a copy, delete, install or revert routine and returns that routine's
/// result as the process exit code.
/// </summary>
internal sealed class Program {
    private static int Main(string[] args) {
        // No verb at all exits with -1, as does an unrecognised verb below.
        if (args.Length == 0) {
            return -1;
        }

        // Left at -2 when a known verb has the wrong argument count.
        int retval = -2;

        switch (args[0]) {
            case "CopyFile":
                if (args.Length == 3) {
                    retval = FileCopier.CopyFile(args[1], args[2]);
                }
                break;
            case "DeleteFile":
                if (args.Length == 2) {
                    retval = SetupInstaller.DeleteFile(args[1]);
                }
                break;
            case "UpdateProgram":
                if (args.Length == 3) {
                    retval = SetupInstaller.Install(args[1], args[2]);
                }
                break;
            case "RevertProgram":
                if (args.Length == 3) {
                    retval = SetupInstaller.Uninstall(args[1], args[2]);
                }
                break;
            default:
                return -1;
        }
        return retval;
    }
}
