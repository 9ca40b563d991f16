/*
 * Menu entry for scripting an object as ALTER, shown and enabled only while licensing is enabled
 * and an editor window is open. Each click builds a new ScriptAsAlterCommand from the query window
 * factory, the DTE command executor and the editor controller, then runs it.
 */
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;

public sealed class ScriptAsAlterMenuCommand : IMenuCommand
{
    private readonly ILicensingStatus _licensingStatus;
    private readonly IEditorWindowController _editorWindowController;
    private readonly IQueryWindowFactory _queryWindowFactory;
    private readonly IDTECommandExecutor _commandExecutor;
                    
    public ScriptAsAlterMenuCommand(
        ILicensingStatus licensingStatus,
        IEditorWindowController editorWindowController, 
        IQueryWindowFactory queryWindowFactory,
        IDTECommandExecutor commandExecutor)
    {
        _licensingStatus = licensingStatus;
        _editorWindowController = editorWindowController;
        _queryWindowFactory = queryWindowFactory;
        _commandExecutor = commandExecutor;
    }

    public string? Text => null;
    public bool Visible => IsAllowed();
    public bool Enabled => IsAllowed();
    public bool Checked => false;

    /// <summary>
    /// The name comes from the environment-specific command names, and the second argument is an
    /// empty string; nothing from the built command is kept after Execute returns.
    /// </summary>
    public void Execute() => 
        new ScriptAsAlterCommand(
            EnvironmentSpecificCommandNames.ScriptAsAlter.Name(), 
            string.Empty,
            _queryWindowFactory, 
            _commandExecutor, 
            _editorWindowController
        ).Execute();

    private bool IsAllowed() => _licensingStatus.IsEnabled && _editorWindowController.CurrentEditorWindow != null;
}
