/*
 * A menu entry that runs the current batch in the active editor window. It is shown and enabled
 * only when licensed and an editor window is open. Each Execute builds a new
 * ExecuteCurrentBatchCommand, named from EnvironmentSpecificCommandNames, and runs it at once.
 */
using ZalriLio.SQLPrompt.CommonUI.Commands.ScopeExecution;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands
{
    public sealed class ExecuteCurrentBatchMenuCommand : IMenuCommand
    {
        private readonly IEditorWindowController _editorWindowController;
        private readonly ILicensingStatus _licensingStatus;

        public ExecuteCurrentBatchMenuCommand(
            IEditorWindowController editorWindowController,
            ILicensingStatus licensingStatus)
        {
            _editorWindowController = editorWindowController;
            _licensingStatus = licensingStatus;
        }

        public string Text => null;

        public bool Visible => _licensingStatus.IsEnabled && _editorWindowController.CurrentEditorWindow != null;

        public bool Enabled => _licensingStatus.IsEnabled && _editorWindowController.CurrentEditorWindow != null;

        public bool Checked => false;

        public void Execute()
        {
            // Execute does not repeat the licence and window checks that Visible and Enabled
            // perform, and the new command gets an empty string as its second argument.
            new ExecuteCurrentBatchCommand(
                EnvironmentSpecificCommandNames.ExecuteCurrentBatch.Name(),
                string.Empty,
                _editorWindowController)
            .Execute();
        }
    }
}
