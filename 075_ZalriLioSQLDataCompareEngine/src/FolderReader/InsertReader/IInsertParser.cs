/*
 * Contract for a parser over scripted data statements; it exposes the schema, table, column list
 * and values of the current statement, plus its byte offset for seeking.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Errors;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader.InsertReader
{
    interface IInsertParser
    {
        string Schema { get; }
        string Table { get; }
        List<string> Columns { get; }
        List<ColumnValue> Values { get; }
        int StatementByteOffset { get; }
        bool ParseDataCompareStatement();
        ColumnValue ParseValue();
        ColumnValue ParseConstant();
        bool ParseUpdate();
        bool ParseUpdateText();
        bool ParseExec();
        bool ParseInsert();
        bool SeekToPosition(int position);
	    /// <summary>
	    /// Dispose is declared here instead of inherited from IDisposable, so a using statement
	    /// cannot take this interface type and callers must call it explicitly.
	    /// </summary>
	    void Dispose();
    }
}
