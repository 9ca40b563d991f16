using System;
using System.ComponentModel;

namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// The exception that is thrown when a runtime error occurs while processing a SQL script.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class SqlScriptException : Exception
	{
		/// <summary>
		/// Constructors are internal, so only types in this assembly can derive from this class.
		/// </summary>
		internal SqlScriptException()
		{
		}

		internal SqlScriptException(string message)
			: base(message)
		{
		}

		internal SqlScriptException(string message, Exception cause)
			: base(message, cause)
		{
		}
	}
}
