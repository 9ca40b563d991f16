/*
 * Base for tables and views that carry a column collection, created with the object, and a HasData
 * flag that starts true.
 */
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal abstract class TableObject : SchemaObject, ITableObject
    {
        public ColumnCollection Columns { get; } = new ColumnCollection();

        internal TableObject(string schema, string name, ILiveDatabase database)
            : base(schema, name, database)
        {
            HasData = true;
        }

        /// <summary>
        /// Returns the same ColumnCollection, exposed as IOrderedKeyedCollection&lt;IColumn&gt; for
        /// ITableObject.
        /// </summary>
        IOrderedKeyedCollection<IColumn> ITableObject.Columns
        {
            get { return this.Columns; }
        }

        public bool HasData { get; set; }
    }
}
