/*
 * Menu entry for renaming a scripted object, shown and enabled only while licensing is enabled and
 * an editor window is open. Each click builds a new RenameScriptedObjectCommand for the current
 * editor and runs it.
 */
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Options.UI;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;

public sealed class RenameScriptedObjectMenuCommand : IMenuCommand
{
    private readonly ILicensingStatus _licensingStatus;
    /// <summary>
    /// The same controller is shared with every command built in Execute, so each rename acts on
    /// whatever editor window is current at click time.
    /// </summary>
    private readonly IEditorWindowController _editorWindowController;
    private readonly IUIOptionsSaver _uiOptionsSaver;

    public RenameScriptedObjectMenuCommand(
        ILicensingStatus licensingStatus,
        IEditorWindowController editorWindowController,
        IUIOptionsSaver uiOptionsSaver)
    {
        _licensingStatus = licensingStatus;
        _editorWindowController = editorWindowController;
        _uiOptionsSaver = uiOptionsSaver;
    }

    public string? Text => null;
    public bool Visible => IsAllowed();
    public bool Enabled => IsAllowed();
    public bool Checked => false;

    public void Execute()
    {
        // Built on each click from the environment-specific RenameScriptedObject name, with an
        // empty second argument. The built command saves the suggestions option itself.
        var command = new RenameScriptedObjectCommand(
            EnvironmentSpecificCommandNames.RenameScriptedObject.Name(), 
            string.Empty,
            _editorWindowController);

        command.Execute();
    }

    /// <summary>
    /// Read afresh on every Visible or Enabled access; when licensing is off, the editor window is
    /// not checked.
    /// </summary>
    private bool IsAllowed() => _licensingStatus.IsEnabled && _editorWindowController.CurrentEditorWindow != null;
}
