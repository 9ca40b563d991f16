using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The privileges of one kind granted to one grantee (the collection's name).
    /// </summary>
    public interface IPrivCollection<T> : ISchemaObject
    {
        [Comparison(ComparisonType.Class)] ICollection<T> Privileges { get; }
        void Add(T privilege);
    }
}
