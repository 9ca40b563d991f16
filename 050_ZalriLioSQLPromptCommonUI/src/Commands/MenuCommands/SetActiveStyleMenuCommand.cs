/*
 * Menu entry whose visibility follows licensing and an open editor window, while Enabled is always
 * true, Checked is always false and Execute does nothing, so a click has no effect of its own.
 */
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;

public sealed class SetActiveStyleMenuCommand : IMenuCommand
{
    private readonly ILicensingStatus _licensingStatus;
    private readonly IEditorWindowController _editorWindowController;

    public SetActiveStyleMenuCommand(ILicensingStatus licensingStatus, IEditorWindowController editorWindowController)
    {
        _licensingStatus = licensingStatus;
        _editorWindowController = editorWindowController;
    }
    
    public string? Text => null;
    public bool Visible => _licensingStatus.IsEnabled && _editorWindowController.CurrentEditorWindow != null;
    public bool Enabled => true;
    public bool Checked => false;
    public void Execute(){}
}
