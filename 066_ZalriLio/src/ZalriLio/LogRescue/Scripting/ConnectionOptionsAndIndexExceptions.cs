/*
 * Declares two abstract groupings of script exceptions, one for connection options and one for
 * indexes, both derived from SqlScriptException. Each has three internal constructors that pass
 * their message and cause straight to the base, so callers outside the assembly see the types but
 * cannot build them.
 */
using System;
using System.Xml.XPath;
using System.Data.SqlClient;

namespace ZalriLio.LogRescue.Scripting 
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public abstract class ConnectionOptionsException : SqlScriptException
	{
		internal ConnectionOptionsException()
		{
		}

		internal ConnectionOptionsException(string message) : base(message)
		{
		}

		internal ConnectionOptionsException(string message, System.Exception cause) : base(message, cause)
		{
		}
	}

	
	/// <summary>
	/// A catch on IndexException also handles NoUsableIndexException and NoIndexDefinedException,
	/// which both derive from it.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public abstract class IndexException : SqlScriptException
	{
		internal IndexException()
		{
		}

		internal IndexException(string message) : base(message)
		{
		}

		internal IndexException(string message, System.Exception cause) : base(message, cause)
		{
		}
	}
}
