/*
 * Adds a concrete subtype of IndexException, so handlers catching IndexException or
 * SqlScriptException also receive it. Its three internal constructors only forward message and
 * cause to the base.
 */
using System;
using System.Xml.XPath;
using System.Data.SqlClient;

namespace ZalriLio.LogRescue.Scripting 
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class NoUsableIndexException : IndexException
	{
		internal NoUsableIndexException()
		{
		}

		internal NoUsableIndexException(string message) : base(message)
		{
		}

		internal NoUsableIndexException(string message, System.Exception cause) : base(message, cause)
		{
		}
	}
}
