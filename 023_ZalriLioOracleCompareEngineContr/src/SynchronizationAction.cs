/*
 * Three synchronization outcomes: sync databases, open an external SQL editor, or update a scripts
 * folder.
 */
namespace ZalriLio.Oracle.Compare.EngineController.Shared
{
    public enum SynchronizationAction
	{
		SynchronizeDatabases,
		LaunchExternalSQLEditor,
		UpdateScriptsFolder
	}
}
