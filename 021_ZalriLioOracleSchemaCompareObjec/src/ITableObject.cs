using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// An indterface for an object with columns. Extends <see cref="ISchemaObject"/> - you should use a type
    /// such as <see cref="ITable"/> unless you don't want any storage properties such as PCT USED.
    /// </summary>
    public interface ITableObject : ISchemaObject, IDatabaseObject
    {
        /// <summary>
        /// An ordered collection of all columns in this object.
        /// </summary>
        [Comparison(ComparisonType.Class)]
        IOrderedKeyedCollection<IColumn> Columns { get; }

        /// <summary>
        /// False when the loader found no rows in this object.
        /// </summary>
        bool HasData { get; }

    }
}
