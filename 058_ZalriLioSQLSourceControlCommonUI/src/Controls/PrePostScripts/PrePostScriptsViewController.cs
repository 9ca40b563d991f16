/*
 * Drives editing, deleting and history viewing of the pre- and post-deployment scripts for the
 * database bound at the time of each call. Opening a script loads the file, or a template, into a
 * query window editor. That editor's save handler writes the file, reports usage with line and
 * keyword counts, and then moves the user to the commit tab. Deleting a script also ends on the
 * commit tab, which first announces the script change and a database context change through the
 * event aggregator. Script paths combine the linked database's live script location with the
 * configured file names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.SQLSourceControl.Analytics;
using ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Model;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.Shared.Utils.ExtensionMethods;
using ZalriLio.SQLSourceControl.Resources.ScriptTemplates;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.PrePostScripts;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.PrePostScripts
{
    internal class PrePostScriptsViewController : IPrePostScriptsViewController
    {
        private readonly IQueryWindowManager m_QueryWindowManager;
        private readonly IPrePostScriptFileInteraction m_PrePostScriptFileInteraction;
        private readonly CommonUI.Events.IEventAggregator m_EventAggregator;
        private readonly IWinformsAuxiliaryDialogLauncher m_AuxiliaryDialogLauncher;
        private readonly IUsageReporter m_UsageReporter;
        private readonly IMainWindowActivator m_MainWindowActivator;
        private readonly IBoundDatabaseGetter m_BoundDatabaseGetter;
        private readonly IPrePostScriptLocations m_PrePostScriptLocations;

        public PrePostScriptsViewController
        (
            IQueryWindowManager queryWindowManager, 
            IPrePostScriptFileInteraction prePostScriptFileInteraction, 
            CommonUI.Events.IEventAggregator eventAggregator, 
            IWinformsAuxiliaryDialogLauncher auxiliaryDialogLauncher, 
            IUsageReporter usageReporter, 
            IMainWindowActivator mainWindowActivator, 
            IBoundDatabaseGetter boundDatabaseGetter, 
            IPrePostScriptLocations prePostScriptLocations
        )
        {
            m_QueryWindowManager = queryWindowManager;
            m_PrePostScriptFileInteraction = prePostScriptFileInteraction;
            m_EventAggregator = eventAggregator;
            m_AuxiliaryDialogLauncher = auxiliaryDialogLauncher;
            m_UsageReporter = usageReporter;
            m_MainWindowActivator = mainWindowActivator;
            m_BoundDatabaseGetter = boundDatabaseGetter;
            m_PrePostScriptLocations = prePostScriptLocations;
        }

        public void OpenQueryWindowForPreScript()
        {
            // The bound database is fetched on each call, so the script path and connection follow
            // whichever database is bound when the window opens.
            var database = m_BoundDatabaseGetter.GetBoundDatabase();

            var livePreScriptFilePath = GetLivePreScriptFilePath(database.LinkedDatabase);

            var preScriptEditor = CreateQueryWindowForScript(database.DatabaseConnection, livePreScriptFilePath, PrePostScriptTemplates.PreScriptTemplate);

            // The lambda captures the path computed here, so a save writes to this file even if a
            // different database is bound by then.
            preScriptEditor.OnSaved += 
                scriptContents => OnSaved
                (
                    livePreScriptFilePath, 
                    scriptContents, 
                    AnEventFor.PreScript("Pre-Deployment script save")
                );
            
            preScriptEditor.CreateDecoratedQueryWindow();
        }

        public void OpenQueryWindowForPostScript()
        {
            var database = m_BoundDatabaseGetter.GetBoundDatabase();

            var livePostScriptFilePath = GetLivePostScriptFilePath(database.LinkedDatabase);

            var postScriptEditor = CreateQueryWindowForScript
            (
                database.DatabaseConnection, 
                livePostScriptFilePath, 
                PrePostScriptTemplates.PostScriptTemplate
            );

            postScriptEditor.OnSaved += 
                scriptContents => OnSaved
                (
                    livePostScriptFilePath, 
                    scriptContents, 
                    AnEventFor.PostScript("Post-Deployment script save")
                );

            postScriptEditor.CreateDecoratedQueryWindow();
        }

        public void DeletePostScript()
        {
            // The path is rebuilt from the currently bound database, not taken from any open
            // editor.
            DeleteScript(GetLivePostScriptFilePath());
        }

        public void DeletePreScript()
        {
            DeleteScript(GetLivePreScriptFilePath());
        }

        public void ShowPreScriptHistory()
        {
            ShowHistory(m_PrePostScriptLocations.CustomScriptPreScriptFolderPath + "\\");
        }

        public void ShowPostScriptHistory()
        {
            ShowHistory(m_PrePostScriptLocations.CustomScriptPostScriptFolderPath + "\\");
        }

        public bool HasHistoryForPreScript() => HasHistoryForFolder(m_PrePostScriptLocations.CustomScriptPreScriptFolderPath);

        public bool HasHistoryForPostScript() => HasHistoryForFolder(m_PrePostScriptLocations.CustomScriptPostScriptFolderPath);

        private bool HasHistoryForFolder(string folderPath)
        {
            var boundDatabase = m_BoundDatabaseGetter.GetBoundDatabase();
            
            // When the script folder project root is a generic location marker, history is
            // reported as absent without checking the disk; otherwise history exists exactly when
            // the folder, taken relative to the workspace root, exists.
            bool isWorkspaceForGeneratedScriptsFolder = boundDatabase.LinkedDatabase.ScriptFolderProjectRoot is Engine.Interfaces.Comparison.ThreeDatabase.Workspace.IGenericLocationMarker;

            return isWorkspaceForGeneratedScriptsFolder
                ? false 
                : Directory.Exists(Path.Combine(boundDatabase.LinkedDatabase.ScriptFolderWorkspaceRootPath, folderPath));
        }

        public string GetLivePreScriptFilePath() => GetLivePreScriptFilePath(m_BoundDatabaseGetter.GetBoundDatabase().LinkedDatabase);

        public string GetLivePostScriptFilePath() => GetLivePostScriptFilePath(m_BoundDatabaseGetter.GetBoundDatabase().LinkedDatabase);

        private void ShowHistory(string scriptFolderPath)
        {
            // Passes no database objects, only the one folder path, which its callers end with a
            // backslash.
            m_AuxiliaryDialogLauncher.ShowHistory(new EmptyDatabaseObjectCollection(), new List<string> { scriptFolderPath }, HistoryType.ObjectExplorer);
        }

        private void DeleteScript(string scriptPath)
        {
            // File.Delete raises no error when the file is absent but its folder exists, so
            // deleting a missing script still reaches the commit tab.
            File.Delete(scriptPath);
            GoToCommitTab();
        }

        private PrePostScriptEditor CreateQueryWindowForScript(IDatabaseConnection databaseConnection, string scriptPath, string defaultContents)
        {
            // A missing file opens the editor with the template text instead; nothing is written
            // until the editor reports a save.
            var livePreScriptContents = m_PrePostScriptFileInteraction.GetContentsOrDefault(scriptPath, defaultContents);
            return new PrePostScriptEditor(m_QueryWindowManager, databaseConnection, scriptPath, livePreScriptContents);
        }

        private void OnSaved(string scriptPath, string scriptContents, AnEvent furEvent)
        {
            // Writing first means the file on disk already holds the new contents when the change
            // events below are sent.
            m_PrePostScriptFileInteraction.WriteContents(scriptPath, scriptContents);

            SendScriptSaveEvent(furEvent, scriptContents);

            GoToCommitTab();
        }

        private void GoToCommitTab()
        {
            // Both saves and deletes end here, so each one announces the change, refreshes through
            // a context change message and then brings the commit tab forward.
            m_EventAggregator.SendMessage<PrePostScriptChangedEvent>();
            RefreshCommitTab();
            m_MainWindowActivator.ActivateTab(Tab.Commit);
        }

        private void SendScriptSaveEvent(AnEvent furEvent, string scriptContents)
        {
            var properties = new Dictionary<string, object>();
            // Every character of Environment.NewLine is a separator and empty pieces are dropped,
            // so blank lines aren't counted: with a CR LF newline, "GO\r\n\r\nSELECT 1" yields two
            // entries and a line-count of 2.
            var lines = scriptContents.Split(Environment.NewLine.ToArray(), StringSplitOptions.RemoveEmptyEntries);
            var keywordCounts = MigrationScriptKeywordCounter.GetKeywordCounts(scriptContents);
            properties.Add("line-count", lines.Length);
            // Each keyword count from MigrationScriptKeywordCounter becomes one more property next
            // to line-count, with its value boxed to object.
            properties.AddRange(
                keywordCounts.ToDictionary(keyword => keyword.Key, keyword => (object)keyword.Value));

            var detailedScriptRunEvent = furEvent.WithProperties(properties);
            m_UsageReporter.Send(detailedScriptRunEvent);
        }

        private void RefreshCommitTab()
        {
            m_EventAggregator.SendMessage<DatabaseContextChangedEvent>();
        }

        /// <summary>
        /// The live pre-script location's full path joined with the configured pre-script file name
        /// gives the file the editor opens and saves.
        /// </summary>
        private string GetLivePreScriptFilePath(Engine.Interfaces.Comparison.ThreeDatabase.ILinkedDatabase linkedDatabase)
            => Path.Combine(linkedDatabase.GetLivePreScriptsLocation().FullName, m_PrePostScriptLocations.PreScriptFilename);

        private string GetLivePostScriptFilePath(Engine.Interfaces.Comparison.ThreeDatabase.ILinkedDatabase linkedDatabase)
            => Path.Combine(linkedDatabase.GetLivePostScriptsLocation().FullName, m_PrePostScriptLocations.PostScriptFilename);
    }
}
