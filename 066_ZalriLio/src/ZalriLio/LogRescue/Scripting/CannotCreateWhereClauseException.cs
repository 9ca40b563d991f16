using System;
using System.ComponentModel;

namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// An exception that is thrown when a WHERE clause cannot be determined for an entity.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CannotCreateWhereClauseException : SqlScriptException
	{
		/// <summary>
		/// Constructors are internal, so only this assembly can throw this exception; other code
		/// can only catch it.
		/// </summary>
		internal CannotCreateWhereClauseException()
		{
		}

		internal CannotCreateWhereClauseException( string message )
			: base(message)
		{
		}

		internal CannotCreateWhereClauseException( string message, Exception cause )
			: base(message, cause)
		{
		}
	}
}
