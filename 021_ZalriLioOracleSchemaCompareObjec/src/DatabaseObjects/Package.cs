/*
 * Represents a PL/SQL package. All its behaviour comes from PLSQLObject, which receives ccFlags
 * directly, null when omitted.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class Package : PLSQLObject, IPackage
    {
        internal Package(string schema, string name, ILiveDatabase database, string ccFlags = null) : base(schema, name, database, ccFlags)
        {
        }
    }
}
