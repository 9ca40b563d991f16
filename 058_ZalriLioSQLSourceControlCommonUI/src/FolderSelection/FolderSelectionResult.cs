namespace ZalriLio.SQLSourceControl.CommonUI.FolderSelection;

/// <summary>
/// The outcome of checking a chosen folder.
/// </summary>
internal class FolderSelectionResult
{
    public FolderSelectionResult(FolderSelectionState state)
    {
        State = state;
    }

    public FolderSelectionState State { get; }
}
