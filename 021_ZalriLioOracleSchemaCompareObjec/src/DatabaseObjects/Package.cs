using ZalriLio.Oracle.Common.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Parser;
using ZalriLio.Oracle.SchemaCompare.Parser;
using ZalriLio.Oracle.SchemaCompare.Parser.Tags.CompilationUnit;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    /// <summary>
    /// Package modelled as a PL/SQL unit; ccFlags carries the conditional compilation flags and
    /// defaults to null.
    /// </summary>
    internal sealed class Package : PLSQLObject, IPackage
    {
        internal Package(string schema, string name, ILiveDatabase database, string ccFlags = null) : base(schema, name, database, ccFlags)
        {
        }
    }
}
