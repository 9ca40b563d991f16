/*
 * Function object built like other PL/SQL objects, with an optional ccFlags string that defaults
 * to null.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class Function : PLSQLObject, IFunction
    {
        internal Function(string schema, string name, ILiveDatabase database, string ccFlags = null) : base(schema, name, database, ccFlags) { }
    }
}
