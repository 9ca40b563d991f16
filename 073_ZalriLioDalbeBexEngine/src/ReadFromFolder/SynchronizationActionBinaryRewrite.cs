/*
 * Sync action for a binary object's file. Check verifies file and directory permissions; Execute
 * either deletes the file or has the binary object write itself to it.
 */
using System.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public sealed class SynchronizationActionBinaryRewrite : SynchronizationActionRewriteBase
	{
		public bool Remove
		{
			get;
			private set;
		}

		public IBinaryObject Binary
		{
			get;
			private set;
		}

		/// <summary>
		/// Reported as an assembly action whatever the binary's own type is.
		/// </summary>
		public override ObjectType DatabaseObjectType => ObjectType.Assembly;

		public SynchronizationActionBinaryRewrite(ScriptDatabaseInformation dbInfo, Options options, string scriptFolder, string fileName, bool remove, IBinaryObject assembly)
			: base(dbInfo, options, scriptFolder, fileName)
		{
			Remove = remove;
			Binary = assembly;
		}

		public override void Check()
		{
			CheckFileAndDirectoryPermissions();
		}

		public override void Execute()
		{
			if (Remove)
			{
				File.Delete(FileName);
			}
			else
			{
				Binary.TryScriptObjectAsBinary(new FileInfo(FileName), base.Options);
			}
		}
	}
}
