/*
 * Base for actions that change an existing file; its check only verifies that the target file can
 * be written.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public abstract class SynchronizationActionRewriteBase : ScriptSynchronizationAction
	{
		protected SynchronizationActionRewriteBase(ScriptDatabaseInformation dbInfo, Options options, string scriptFolder, string fileName) 
			: base(dbInfo, options, scriptFolder, fileName)
		{
		}

		public override void Check()
		{
			CheckFileAndDirectoryPermissions();
		}
	}
}
