/*
 * Menu entry for execute-to-cursor, shown and enabled only while licensing is enabled and an
 * editor window is open. On click it either restarts the debugger or builds a new
 * execute-to-cursor command for the current editor and runs it.
 */
using EnvDTE;
using ZalriLio.SQLPrompt.CommonUI.Commands.ScopeExecution;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;

public sealed class ExecuteToCursorMenuCommand : IMenuCommand
{
    private readonly IEditorWindowController _editorWindowController;
    private readonly ILicensingStatus _licensingStatus;
    private readonly IDteAddinServices _services;

    public ExecuteToCursorMenuCommand(IEditorWindowController editorWindowController, ILicensingStatus licensingStatus, IDteAddinServices services)
    {
        _editorWindowController = editorWindowController;
        _licensingStatus = licensingStatus;
        _services = services;
    }

    public string? Text => null;
    public bool Visible => IsAllowed();
    public bool Enabled => IsAllowed();
    public bool Checked => false;

    public void Execute()
    {
        // Any debugger mode other than design mode, such as running or break, sends the DTE
        // Debug.Restart command instead of starting a new execute-to-cursor run.
        if (_services.Application.Debugger.CurrentMode != dbgDebugMode.dbgDesignMode)
            _services.Application.ExecuteCommand("Debug.Restart", "");
        else
            new ExecuteToCursorCommand(EnvironmentSpecificCommandNames.ExecuteToCursor.Name(), string.Empty, _editorWindowController).Execute();
    }

    /// <summary>
    /// Recomputed on every read of Visible or Enabled; the editor check is skipped when licensing
    /// is off.
    /// </summary>
    private bool IsAllowed() => _licensingStatus.IsEnabled && _editorWindowController.CurrentEditorWindow != null;
}
