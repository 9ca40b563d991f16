/*
 * Opens a new query window holding the current editor's full text and connection properties, named
 * after its script, then reports usage. Visibility and enablement depend only on licensing, so the
 * entry can show when no editor window is open.
 */
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.ExtensionMethods;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SqlPrompt.Core.Licensing;
using System.IO;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands
{
    public sealed class DuplicateTabMenuCommand : IMenuCommand
    {
        private readonly ILicensingStatus _licensingStatus;
        private readonly IEditorWindowController _editorWindowController;
        private readonly IQueryWindowFactory _queryWindowFactory;
        private readonly IUsageReporter _usageReporter;

        public DuplicateTabMenuCommand(
               ILicensingStatus licensingStatus,
               IEditorWindowController editorWindowController,
               IQueryWindowFactory queryWindowFactory,
               IUsageReporter usageReporter)
        {
            _licensingStatus = licensingStatus;
            _editorWindowController = editorWindowController;
            _queryWindowFactory = queryWindowFactory;
            _usageReporter = usageReporter;
        }

        public string Text => "Duplicate Tab";

        public bool Visible => _licensingStatus.IsEnabled;

        public bool Enabled => _licensingStatus.IsEnabled;

        public bool Checked => false;

        public void Execute()
        {
            // With no editor window, Execute returns early and reports no usage.
            if (_editorWindowController.CurrentEditorWindow == null)
                return;
            var sql = _editorWindowController.CurrentEditorWindow.ScriptProvider.GetAllText();
            var connectionProperties = _editorWindowController.CurrentEditorWindow.ConnectionProperties;
            var scriptName = _editorWindowController.CurrentEditorWindow.ScriptName;
            // Both the directory and the extension are dropped, so a script named Query1.sql gives
            // the new window the name Query1.
            scriptName = Path.GetFileNameWithoutExtension(scriptName);

            _queryWindowFactory.OpenNewQueryWindow(sql, scriptName, connectionProperties);
            
            // Usage is reported only after the new window has been requested.
            _usageReporter.ReportFeatureUsage("duplicatetab.used");
        }
    }
}
