/*
 * Base for a single file change in a scripts folder. It holds the folder, the target file and the
 * settings, requires subclasses to supply a check and an execute step, and offers a
 * write-permission check.
 */
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public abstract class ScriptSynchronizationAction
	{
		protected ScriptSynchronizationAction(ScriptDatabaseInformation dbInfo, Options options, string scriptFolder, string fileName)
		{
			ScriptDatabaseInfo = dbInfo;
			Options = options;
			ScriptFolder = scriptFolder;
			this.FileName = fileName;
		}

		internal ScriptDatabaseInformation ScriptDatabaseInfo { get; set; }
		internal Options Options { get; set; }
		internal string ScriptFolder { get; set; }
		public string FileName { get; protected internal set; }

		public string ShortFileName
		{
			get
			{
				// Strips the folder and the separator: folder "C:\s" and file "C:\s\a.sql" give
				// "a.sql". Null names, and names no longer than the folder plus one character, are
				// returned unchanged.
				if (FileName != null && FileName.Length > ScriptFolder.Length + 1)
				{
					return FileName.Substring(ScriptFolder.Length + 1);
				}
				return FileName;
			}
		}
		
		public abstract ObjectType DatabaseObjectType { get; }

		public abstract void Check();
		public abstract void Execute();

		protected void CheckFileAndDirectoryPermissions()
		{
			new ValidateWrite(FileName).Check();
		}
	}
}
