/*
 * Turns the name and content entered in a migration script editor into a change in the live
 * migrations folder. The constructor copies the folder, scripts and mode out of a
 * MigrationScriptEditorModel, and MakeLocalChange branches on that mode to create, replace or edit
 * the script through m_Controller.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.MigrationBlocks;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Migrations.MigrationBlocks;
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;
using ZalriLio.Vcs.Definitions.Utils.IO;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks
{
    internal class MigrationScriptEditorController
    {
        private readonly IMigrationBlocksLocalChangesController m_Controller;
        private readonly IDirectoryInfoWrapper m_LiveMigrationsFolder;
		private readonly SocMigrationScript m_MigrationScript;
		private readonly SocMigrationScript m_RemoteMigrationScript;
        private readonly MigrationEditorMode m_EditorMode;
        private readonly SqlScriptAnalyzer m_SqlScriptAnalyzer;

		public MigrationScriptEditorController(IMigrationBlocksLocalChangesController controller, MigrationScriptEditorModel model, SqlScriptAnalyzer sqlScriptAnalyzer)
        {
            if(controller == null)
                throw new ArgumentNullException("controller");
            if (model == null)
                throw new ArgumentNullException("model");

            m_Controller = controller;
            m_LiveMigrationsFolder = model.MigrationsLiveFolder;
            m_MigrationScript = model.MigrationScript;
            m_RemoteMigrationScript = model.RemoteMigrationScript;
            m_EditorMode = model.EditorMode;
		    m_SqlScriptAnalyzer = sqlScriptAnalyzer;
        }

        /// <summary>
        /// Create always writes a new script. EditBeforeCommit and EditAfterCommit write only when
        /// the name or content differs from m_MigrationScript, so saving unchanged text does
        /// nothing. An unknown mode throws InvalidOperationException.
        /// </summary>
        public void MakeLocalChange(string name, string content)
        {
            switch (m_EditorMode)
            {
                case MigrationEditorMode.Create:
                    var newMigrationScript = GetMigrationWithNameAndContentAndDependencies(name, content);
                    m_Controller.CreateMigrationScript(newMigrationScript, m_LiveMigrationsFolder);
                    break;
                case MigrationEditorMode.EditBeforeCommit:
                    var editedMigrationScript = GetMigrationWithNameAndContentAndDependencies(name, content);
                    if (!m_MigrationScript.HasSameNameAndContent(editedMigrationScript))
                    {
                        // The old uncommitted file is removed before the edited one is created, so
                        // the folder ends up holding only the edited version.
                        m_Controller.RemoveMigrationsChangeFromFolder(m_LiveMigrationsFolder, new[] { m_MigrationScript });
                        m_Controller.CreateMigrationScript(editedMigrationScript, m_LiveMigrationsFolder);
                    }
                    break;
                case MigrationEditorMode.EditAfterCommit:
                    // Unlike the other two modes, this keeps the script's existing dependencies
                    // rather than recomputing them, and passes the committed remote script along
                    // with the edit.
                    var editedRemoteMigrationScript = m_MigrationScript.With(name, content);
                    if (!m_MigrationScript.HasSameNameAndContent(editedRemoteMigrationScript))
                        m_Controller.EditMigrationScript(editedRemoteMigrationScript, m_RemoteMigrationScript, m_LiveMigrationsFolder);
                    break;
                default:
                    throw new InvalidOperationException("Invalid EditorMode");
            }
        }

	    /// <summary>
	    /// Builds from m_MigrationScript so that fields other than name, content and dependencies
	    /// carry over; the dependencies come from analysing the new content.
	    /// </summary>
	    private SocMigrationScript GetMigrationWithNameAndContentAndDependencies(string name, string content)
	    {
		    var scriptDependencies = m_SqlScriptAnalyzer.GetScriptDependencies(content);
			return m_MigrationScript.With(name, content).With(scriptDependencies);
	    }
    }
}
