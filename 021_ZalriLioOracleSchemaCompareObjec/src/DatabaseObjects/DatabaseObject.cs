/*
 * Base for named objects tied to a live database: it stores the name and database, leaves the
 * fully qualified name to subclasses, and exposes the same database through the interface as an
 * ISchemaCompareDatabase.
 */
using System.Diagnostics;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    [DebuggerDisplay("{GetType().Name}: {FullyQualifiedName,nq}")]
    internal abstract class DatabaseObject : IDatabaseObject
    {
        internal DatabaseObject(string name, ILiveDatabase database)
        {
            Name = name;
            Database = database;
        }

        public ILiveDatabase Database { get; private set; }

        public string Name { get; set; }

        public abstract string FullyQualifiedName { get; }

        ISchemaCompareDatabase IDatabaseObject.Database
        {
            get { return Database; }
        }
    }
}
