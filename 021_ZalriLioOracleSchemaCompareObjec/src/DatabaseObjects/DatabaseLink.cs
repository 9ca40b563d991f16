/*
 * Schema object for a database link, adding nothing to what the base class stores from schema,
 * name and database.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class DatabaseLink : SchemaObject
    {
        internal DatabaseLink(string schema, string name, ILiveDatabase database) : base(schema, name, database)
        {
        }
    }
}
