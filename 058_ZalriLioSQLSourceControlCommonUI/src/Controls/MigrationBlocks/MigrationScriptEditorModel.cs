/*
 * Read-only description of one editor session: the live migrations folder, the script being
 * created or edited, the editor mode and, for edit-after-commit, the committed remote script. Only
 * CreateEditAfterCommitModel sets RemoteMigrationScript, so it stays null in Create and
 * EditBeforeCommit modes.
 */
using ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks;
using ZalriLio.Vcs.Definitions.Utils.IO;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks
{
    internal class MigrationScriptEditorModel
    {
	    private readonly MigrationEditorMode m_EditorMode;
        private readonly IDirectoryInfoWrapper m_MigrationsLiveFolder;
	    private readonly SocMigrationScript m_MigrationScript;
        /// <summary>
        /// Not readonly because CreateEditAfterCommitModel assigns it through the private setter in
        /// an object initializer, after the constructor has run.
        /// </summary>
        private SocMigrationScript m_RemoteMigrationScript;

        internal MigrationScriptEditorModel(IDirectoryInfoWrapper migrationsLiveFolder, SocMigrationScript migration, MigrationEditorMode migrationEditorMode)
	    {
		    m_MigrationsLiveFolder = migrationsLiveFolder;
		    m_MigrationScript = migration;
	        m_EditorMode = migrationEditorMode;
	    }

        internal static MigrationScriptEditorModel CreateEditAfterCommitModel(IDirectoryInfoWrapper migrationsLiveFolder, SocMigrationScript migration, SocMigrationScript remoteMigrationScript)
        {
            return new MigrationScriptEditorModel(migrationsLiveFolder, migration, MigrationEditorMode.EditAfterCommit)
            {
                RemoteMigrationScript = remoteMigrationScript
            };
        }

        public MigrationEditorMode EditorMode
		{
			get
			{
                return m_EditorMode;
			}
		}

		public bool IsCreate
		{
			get
			{
                return EditorMode == MigrationEditorMode.Create;
			}
		}

        public IDirectoryInfoWrapper MigrationsLiveFolder
        {
            get
            {
                return m_MigrationsLiveFolder;
            }
        }

		public SocMigrationScript MigrationScript
		{
			get
			{
				return m_MigrationScript;
			}
        }

        public SocMigrationScript RemoteMigrationScript
        {
            get
            {
                return m_RemoteMigrationScript;
            }
            private set
            {
                m_RemoteMigrationScript = value;
            }
        }

        /// <summary>
        /// Create mode shows no advice, and both edit modes share a single resource string.
        /// </summary>
        public string AdviceText
        {
            get
            {
                return IsCreate ? string.Empty : ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings.UiStrings.MigrationsQueryEditorTabAdvice_Edit;
            }
        }
    }
}
