/// <summary>
/// The folder the dialog starts at and whether it offers a New Folder button.
/// </summary>
internal sealed partial class FolderBrowseDialog
{
    /// <summary>
    /// Shell special folders the dialog can be rooted at (their shell folder ids).
    /// </summary>
    public enum FolderId
    {
        Desktop = 0x0000,
        Programs = 0x0002,
        MyDocuments = 0x0005,
        Favorites = 0x0006,
        StartMenu = 0x000b,
        MyComputer = 0x0011,
        NetworkNeighborhood = 0x0012,
        Windows = 0x0024,
        System = 0x0025,
        ProgramFiles = 0x0026
    }

    private FolderId rootFolder = FolderId.Desktop;

    /// <summary>
    /// The new dialog style shows a New Folder button unless the "no new folder button" bit
    /// (0x200) is set.
    /// </summary>
    public bool ShowNewFolderButton
    {
        get { return (userOptions & 0x200) == 0; }
        set { SetOption(0x200, !value); }
    }
}
