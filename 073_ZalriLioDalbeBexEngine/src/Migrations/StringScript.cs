/*
 * Holds a migration's SQL as an in-memory string and lets it be parsed, copied, or compared
 * against another string-backed or file-backed script.
 */
using ZalriLio.Shared.SQL.ExecutionBlock;
using System.IO;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
	public class StringScript : IScript
	{
		public StringScript(string script)
		{
			Script = script;
		}

		public string Script { get; private set; }

		public IExecutionBlock GetExecutionBlock()
		{
			// Parses the text afresh on every call.
			return BlockLoader.LoadFromString(Script);
		}

		public void CopyFrom(IScript sourceScript)
		{
			// A FileScript source is read whole from its path; any other IScript type throws
			// NotSupportedException.
			if (sourceScript is StringScript)
				Script = ((StringScript)sourceScript).Script;
			else if (sourceScript is FileScript)
				Script = File.ReadAllText(((FileScript)sourceScript).ScriptPath);
			else
				throw new System.NotSupportedException();
		}

		public void CopyTo(string targetPath)
		{
			File.WriteAllText(targetPath, Script);
		}

		public bool ContentEquals(IScript other)
		{
			if (other is StringScript)
				return Script == ((StringScript)other).Script;
			else if (other is FileScript)
				return Script == File.ReadAllText(((FileScript)other).ScriptPath);
			else
				throw new System.NotSupportedException();
		}
	}
}
