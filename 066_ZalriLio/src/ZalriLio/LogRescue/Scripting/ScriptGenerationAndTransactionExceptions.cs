/*
 * Declares three more script exceptions: ScriptGenerationException in the global namespace, the
 * concrete NoIndexDefinedException under IndexException, and the abstract TransactionException
 * grouping. Every constructor is internal and forwards its arguments to the base unchanged.
 */
using System;
using System.Xml.XPath;
using System.Data.SqlClient;

/// <summary>
/// Because this class sits outside any namespace, it gets default internal access and must name its
/// base by full path. Its explicit base() call behaves the same as an implicit one.
/// </summary>
class ScriptGenerationException : ZalriLio.LogRescue.Scripting.SqlScriptException
{
	internal ScriptGenerationException() : base()
	{
	}

	internal ScriptGenerationException(string message) : base(message)
	{
	}

	internal ScriptGenerationException(string message, System.Exception cause) : base(message, cause)
	{
	}
}
namespace ZalriLio.LogRescue.Scripting 
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class NoIndexDefinedException : IndexException
	{
		internal NoIndexDefinedException()
		{
		}

		internal NoIndexDefinedException(string message) : base(message)
		{
		}

		internal NoIndexDefinedException(string message, System.Exception cause) : base(message, cause)
		{
		}
	}

	
	/// <summary>
	/// Being abstract, it must be thrown through a subclass, while a catch on it covers every such
	/// subclass.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public abstract class TransactionException : SqlScriptException
	{
		internal TransactionException()
		{
		}

		internal TransactionException(string message) : base(message)
		{
		}

		internal TransactionException(string message, System.Exception cause) : base(message, cause)
		{
		}
	}
}
