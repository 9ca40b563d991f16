/*
 * Adds nothing of its own; it only passes schema, name and database to TableObject, giving Table
 * and View a common base.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal abstract class TableObjectWithPrivileges : TableObject
    {
        internal TableObjectWithPrivileges(string schema, string name, ILiveDatabase database)
            : base(schema, name, database)
        {
        }
    }
}
