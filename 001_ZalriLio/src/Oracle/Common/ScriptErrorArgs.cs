using System;

namespace ZalriLio.Oracle.Common
{
	/// <summary>
	/// Passed to the error callback of IDatabaseAdapter.ExecuteScript for a statement of the script
	/// that failed: the statement and the error it raised.
	/// </summary>
	public sealed class ScriptErrorArgs
	{
		public ScriptErrorArgs(string statement, Exception error)
		{
			Statement = statement;
			Error = error;
		}

		public string Statement { get; }
		public Exception Error { get; }
	}
}
