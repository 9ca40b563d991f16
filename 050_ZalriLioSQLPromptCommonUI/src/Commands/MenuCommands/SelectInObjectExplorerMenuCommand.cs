/*
 * Menu entry that is shown and enabled when licensing is enabled and an editor window is open. On
 * click it builds a SelectInObjectExplorerCommand over the Object Explorer and editor controller
 * and runs it.
 */
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;

public sealed class SelectInObjectExplorerMenuCommand : IMenuCommand
{
    private readonly ILicensingStatus _licensingStatus;
    private readonly IObjectExplorer _objectExplorer;
    private readonly IEditorWindowController _editorWindowController;

    public SelectInObjectExplorerMenuCommand(ILicensingStatus licensingStatus, IObjectExplorer objectExplorer, IEditorWindowController editorWindowController)
    {
        _licensingStatus = licensingStatus;
        _objectExplorer = objectExplorer;
        _editorWindowController = editorWindowController;
    }

    public string? Text => null;
    /// <summary>
    /// Visible and Enabled share the same condition, evaluated afresh each time.
    /// </summary>
    public bool Visible => _licensingStatus.IsEnabled && _editorWindowController.CurrentEditorWindow != null;
    public bool Enabled => _licensingStatus.IsEnabled && _editorWindowController.CurrentEditorWindow != null;
    public bool Checked => false;

    /// <summary>
    /// Both string arguments are empty; a new command is built on each click and is not kept
    /// afterwards.
    /// </summary>
    public void Execute() => new SelectInObjectExplorerCommand(_objectExplorer, string.Empty, string.Empty, _editorWindowController).Execute();
}
