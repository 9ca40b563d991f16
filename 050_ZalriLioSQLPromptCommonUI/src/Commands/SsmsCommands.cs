/*
 * Builds the SSMS-specific commands of the add-in. The constructor stores the shared services and
 * creates the four Object Explorer menu items once, so the same instances back both the
 * ObjectExplorerMenuItems list and the explorer commands that CreateCommand wraps. CreateCommand
 * maps each command id to a new command object and wraps every one it returns with
 * RequiresLicense, using the licensing status; ids it does not handle give null. Explorer menu
 * items are built with the ILicence, while commands are gated by ILicensingStatus, so these are
 * two separate checks.
 */
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Core.Utils;
using ZalriLio.SqlPrompt.Engine.ScriptDomInterop.ScriptCursorScope;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Options;
using ZalriLio.SqlPrompt.Options.UI;
using ZalriLio.SqlPrompt.Shell;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Shell.Menu;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer;
using ZalriLio.SQLPrompt.CommonUI.CheckForUpdates;
using ZalriLio.SQLPrompt.CommonUI.Commands.Decorators;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using System.Collections.Generic;
using Format.Engine;
using System;
using ZalriLio.SQLPrompt.CommonUI.Commands.ScopeExecution;
using ZalriLio.SqlPrompt.Engine.Snippets;
using Format.Engine.Styles;
using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;
using System.Windows.Forms;
using System.Windows;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    public class SsmsCommands : CommandCollection<EnvironmentSpecificCommandNames>
    {
        private readonly IDteAddinServices _services;
        private readonly IQueryWindowFactory _queryWindowFactory;
        private readonly IDTECommandExecutor _commandExecutor;
        private readonly IResultsWindow _resultsWindow;
        private readonly ILicensingStatus _licensingStatus;
        private readonly FindInvalidObjectsExplorerMenuItem _findInvalidObjects;
        private readonly RenameLevel1Item _smartRename1;
        private readonly RenameLevel2Item _smartRename2;
        private readonly SplitTableItem _splitTable;
        private readonly IEditorWindowController _editorWindowController;
        private readonly ICapabilityUsagePersister _capabilityUsagePersister;
        private readonly IQueryWindowManager _queryWindowManager;
        private readonly IObjectExplorer _objectExplorer;
        private readonly IUIOptionsSaver _uiOptionsSaver;

        public SsmsCommands(IDteAddinServices services, ILicence licence, SqlPromptOptions options, IQueryWindowFactory queryWindowFactory, IDTECommandExecutor commandExecutor, IResultsWindow resultsWindow, IConnectionFactory connectionFactory, ILicensingStatus licensingStatus, IEditorWindowController editorWindowController, IFindInvalidObjectsProvider findInvalidObjectsProvider, ICapabilityUsagePersister capabilityUsagePersister, IConnectionPropertiesConverter connectionPropertiesConverter, IQueryWindowManager queryWindowManager, IObjectExplorer objectExplorer, IUIOptionsSaver uiOptionsSaver)
        {
            _services = services;
            _queryWindowFactory = queryWindowFactory;
            _commandExecutor = commandExecutor;
            _resultsWindow = resultsWindow;
            _licensingStatus = licensingStatus;
            _editorWindowController = editorWindowController;
            _capabilityUsagePersister = capabilityUsagePersister;
            _queryWindowManager = queryWindowManager;
            _objectExplorer = objectExplorer;
            _uiOptionsSaver = uiOptionsSaver;

            // One RefactoringOptions, built from the engine options, is passed to both rename
            // items, while SplitTableItem gets the engine options directly.
            var refactoringOptions = new RefactoringOptions(options.Engine);

            // Each item receives the same services, Object Explorer and licence. The two rename
            // items take identical arguments and differ only in type.
            _smartRename1 = new RenameLevel1Item(services, objectExplorer, licence, refactoringOptions, queryWindowFactory, connectionPropertiesConverter, connectionFactory);
            _smartRename2 = new RenameLevel2Item(services, objectExplorer, licence, refactoringOptions, queryWindowFactory,connectionPropertiesConverter, connectionFactory);
            _splitTable = new SplitTableItem(services, objectExplorer, licence, options.Engine, queryWindowFactory, connectionFactory);
            // Find invalid objects needs only the provider and the licence, with no query window
            // or connection factory.
            _findInvalidObjects = new FindInvalidObjectsExplorerMenuItem(services, objectExplorer, findInvalidObjectsProvider, licence);
        }

        public IEnumerable<ExplorerMenuItemBase> ObjectExplorerMenuItems
        {
            get
            {
                // A new array is returned on each read, but it holds the same four item instances
                // every time, in this order.
                return new ExplorerMenuItemBase[] { _findInvalidObjects, _smartRename1, _smartRename2, _splitTable };
            }
        }

        /// <summary>
        /// The method itself keeps no cache, so each call builds a new command object for the given
        /// id.
        /// </summary>
        protected override ICommand CreateCommand(EnvironmentSpecificCommandNames commandId)
        {
            switch (commandId)
            {
                case EnvironmentSpecificCommandNames.FindInvalidObjects:
                    // alwaysEnabled: true goes through the single-item wrapper, which passes the
                    // flag to ExplorerCommand; the other explorer commands pass no flag.
                    return WrapExplorerCommand(commandId, "Find &Invalid Objects", alwaysEnabled: true, _findInvalidObjects);
                case EnvironmentSpecificCommandNames.SmartRename:
                    // Both rename items go into one ExplorerCommand, so a single menu command
                    // covers RenameLevel1Item and RenameLevel2Item.
                    return WrapExplorerCommands(commandId, "Smart &Rename...", _smartRename1, _smartRename2);
                case EnvironmentSpecificCommandNames.SplitTable:
                    // Uses the params wrapper with a single item, so it takes the same constructor
                    // path as Smart Rename, without the alwaysEnabled flag.
                    return WrapExplorerCommands(commandId, "Split &Table...", _splitTable);
                case EnvironmentSpecificCommandNames.SelectInObjectExplorer:
                    // Editor commands take the command id's Name() as their command name, along
                    // with a fixed caption. They use the editor window controller to reach the
                    // active window.
                    return new SelectInObjectExplorerCommand(_objectExplorer, commandId.Name(), "Select in Object Explorer", _editorWindowController).RequiresLicense(_licensingStatus);
                case EnvironmentSpecificCommandNames.SelectSynonymInObjectExplorer:
                    return new SelectSynonymInObjectExplorerCommand(_objectExplorer, commandId.Name(), "Select Synonym in Object Explorer", _editorWindowController).RequiresLicense(_licensingStatus);
                case EnvironmentSpecificCommandNames.ExecuteCurrentStatement:
                    // The three scope-execution commands share the editor window controller and
                    // differ only in the scope they run: the statement, the batch, or the script
                    // start through the statement at the caret.
                    return new ExecuteCurrentStatementCommand(commandId.Name(), "Execute Current Statement", _editorWindowController).RequiresLicense(_licensingStatus);
                case EnvironmentSpecificCommandNames.ExecuteCurrentBatch:
                    return new ExecuteCurrentBatchCommand(commandId.Name(), "Execute Current Batch", _editorWindowController).RequiresLicense(_licensingStatus);
                case EnvironmentSpecificCommandNames.ExecuteToCursor:
                    return new ExecuteToCursorCommand(commandId.Name(), "Execute to Cursor", _editorWindowController).RequiresLicense(_licensingStatus);
                case EnvironmentSpecificCommandNames.RenameScriptedObject:
                    // This is the only command here that also receives the UI options saver.
                    return new RenameScriptedObjectCommand(commandId.Name(), "Rename Alias / Variable", _editorWindowController, _uiOptionsSaver).RequiresLicense(_licensingStatus);
                case EnvironmentSpecificCommandNames.CloseAllUnmodifiedTabs:
                    return new CloseAllUnmodifiedTabsCommand(commandId.Name(), "Close All Unmodified", _services).RequiresLicense(_licensingStatus);
                case EnvironmentSpecificCommandNames.ScriptAsAlter:
                    return new ScriptAsAlterCommand(commandId.Name(), "Script Object as ALTER", _queryWindowFactory, _commandExecutor, _editorWindowController).RequiresLicense(_licensingStatus);
                case EnvironmentSpecificCommandNames.ScriptResultsAsInsert:
                    // Both results-grid commands read from the results window and take the
                    // capability usage persister.
                    return new ScriptResultsAsInsertCommand(commandId.Name(), "Script as INSERT", _queryWindowFactory, _resultsWindow, _capabilityUsagePersister).RequiresLicense(_licensingStatus);
                case EnvironmentSpecificCommandNames.CopyAsInClause:
                    return new CopyAsInClauseCommand(commandId.Name(), "Copy as IN clause", _resultsWindow, _capabilityUsagePersister).RequiresLicense(_licensingStatus);
            }

            // Ids without a case fall through to null.
            return null;
        }

        /// <summary>
        /// Single-item wrapper that forwards the alwaysEnabled flag to ExplorerCommand and applies
        /// the licensing requirement.
        /// </summary>
        private ICommand WrapExplorerCommand(EnvironmentSpecificCommandNames commandId, string caption, bool alwaysEnabled, ObjectExplorerMenuItemBase explorerCommand) =>
            new ExplorerCommand(_queryWindowManager, _objectExplorer, commandId.Name(), caption, alwaysEnabled, explorerCommand).RequiresLicense(_licensingStatus);

        /// <summary>
        /// Multi-item wrapper using the ExplorerCommand overload without a flag; it is also
        /// licence-gated.
        /// </summary>
        private ICommand WrapExplorerCommands(EnvironmentSpecificCommandNames commandId, string caption, params ObjectExplorerMenuItemBase[] explorerCommands) =>
            new ExplorerCommand(_queryWindowManager, _objectExplorer, commandId.Name(), caption, explorerCommands).RequiresLicense(_licensingStatus);
    }
}
