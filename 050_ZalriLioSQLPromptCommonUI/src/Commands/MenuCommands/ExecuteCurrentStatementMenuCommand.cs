/*
 * A menu entry that runs the current statement in the active editor window. While the host
 * debugger is not in design mode, it stops debugging instead. It is shown and enabled only when
 * licensed and an editor window is open.
 */
using ZalriLio.SQLPrompt.CommonUI.Commands.ScopeExecution;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands
{
    public sealed class ExecuteCurrentStatementMenuCommand : IMenuCommand
    {
        private readonly IEditorWindowController _editorWindowController;
        private readonly ILicensingStatus _licensingStatus;
        private readonly IDteAddinServices _services;

        public ExecuteCurrentStatementMenuCommand(
            IEditorWindowController editorWindowController,
            ILicensingStatus licensingStatus,
            IDteAddinServices services)
        {
            _editorWindowController = editorWindowController;
            _licensingStatus = licensingStatus;
            _services = services;
        }

        public string Text => null;

        public bool Visible => _licensingStatus.IsEnabled && _editorWindowController.CurrentEditorWindow != null;

        public bool Enabled => _licensingStatus.IsEnabled && _editorWindowController.CurrentEditorWindow != null;

        public bool Checked => false;

        public void Execute()
        {
            // Any debugger mode other than design mode, such as break or run, sends
            // Debug.StopDebugging. The same click then ends the debug session and executes
            // nothing. Only in design mode is a new statement command built and run.
            if (_services.Application.Debugger.CurrentMode != EnvDTE.dbgDebugMode.dbgDesignMode)
            {
                _services.Application.ExecuteCommand("Debug.StopDebugging");
            }
            else 
            { 
                // A new command instance is built on each click, with an empty string as its
                // second argument and no licence or window check of its own.
                new ExecuteCurrentStatementCommand(
                    EnvironmentSpecificCommandNames.ExecuteCurrentStatement.Name(),
                    string.Empty,
                    _editorWindowController)
                .Execute();
            }
        }
    }
}
