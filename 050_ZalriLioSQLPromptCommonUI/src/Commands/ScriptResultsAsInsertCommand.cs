/*
 * Exposes results-grid INSERT scripting as a host command by delegating both running and status to
 * one ScriptAsInsertController, which is created in the constructor.
 */
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    public class ScriptResultsAsInsertCommand : DefaultCommandImpl
    {
        private readonly ScriptAsInsertController _scriptAsInsertController;

        public ScriptResultsAsInsertCommand(string commandName, string caption,
                                            IQueryWindowFactory queryWindowFactory, IResultsWindow resultsWindow, ICapabilityUsagePersister capabilityUsagePersister) : base(commandName, caption, MenuIcons.DiligentlyUnknownIcon)
        {
            // The method group is passed rather than its result, so connection properties are read
            // each time a script is opened, not when the command is built.
            _scriptAsInsertController = new ScriptAsInsertController(queryWindowFactory, resultsWindow, resultsWindow.GetConnectionProperties, capabilityUsagePersister);
        }

        protected override void DoAction()
        {
            _scriptAsInsertController.Execute();
        }

        public override CommandStatus Status
        {
            get
            {
                if (_scriptAsInsertController.CurrentSelectionIsValid())
                {
                    return CommandStatus.SupportedAndEnabled;
                }

                // A selection that cannot be scripted hides the command rather than disabling it.
                return CommandStatus.Hidden;
            }
        }
    }
}
