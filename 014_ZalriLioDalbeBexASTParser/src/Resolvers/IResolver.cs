/*
 * Declares name lookup for parsed SQL. ObjectForName maps a context element plus schema, name,
 * server and database parts to an ISqlObject, and ColumnsInObject lists that object's column
 * names.
 */
using System.Collections.Generic;

using ZalriLio.DalbeBex.ASTParser.Syntax;


namespace ZalriLio.DalbeBex.ASTParser.Resolvers
{
	#region ColumnFillInformationEvent
	/// <summary>
	/// Uses the usual sender-plus-arguments event shape.
	/// </summary>
	public delegate void ColumnFillInformationEvent(object o, ColumnFillInformationEventArgs e);
	#endregion
	#region IResolver
	public interface IResolver
	{
		ISqlObject ObjectForName(Element context, string schema, string name, string server, string database);
		ICollection<string>	ColumnsInObject(ISqlObject sqlObject);
	}
	#endregion
}
