using System.Collections.Generic;

namespace Runtime.FileExplorer;

/// <summary>
/// Which folders file transfer blocks (primary names) and which it allows inside them (secondary
/// names) on Windows, and the folder shortcuts it offers.
/// </summary>
public sealed class ShortcutProfile(IReadOnlyList<string> primaryNames, IReadOnlyList<string> secondaryNames,
    IReadOnlyList<string> shortcuts)
{
    private static string Folder(Environment.SpecialFolder folder) => Environment.GetFolderPath(folder);

    /// <summary>
    /// System folders are blocked; everything else is reachable.
    /// </summary>
    public static readonly ShortcutProfile DefaultProfile = new(
        [Folder(Environment.SpecialFolder.Windows), Folder(Environment.SpecialFolder.ProgramFiles),
            Folder(Environment.SpecialFolder.ProgramFilesX86)],
        [],
        [Folder(Environment.SpecialFolder.Desktop), Folder(Environment.SpecialFolder.MyDocuments)]);

    /// <summary>
    /// Panel view: the system drive is blocked except the documents folders.
    /// </summary>
    public static readonly ShortcutProfile DocumentsProfile = new(
        [Path.GetPathRoot(Folder(Environment.SpecialFolder.Windows))],
        [Folder(Environment.SpecialFolder.MyDocuments), Folder(Environment.SpecialFolder.CommonDocuments)],
        [Folder(Environment.SpecialFolder.MyDocuments), Folder(Environment.SpecialFolder.CommonDocuments)]);

    public IReadOnlyList<string> GetPrimaryNames() => primaryNames;
    public IReadOnlyList<string> GetSecondaryNames() => secondaryNames;
    public FolderShortcut GetFolderShortcut() => new(shortcuts);
}
