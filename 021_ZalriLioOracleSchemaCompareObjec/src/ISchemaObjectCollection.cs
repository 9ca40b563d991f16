using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Schema objects of one kind in a database, looked up by schema and name.
    /// </summary>
    public interface ISchemaObjectCollection<T> : IKeyedCollection<T>
    {
        T this[string schema, string name] { get; }

        bool Contains(string schema, string name);

        bool TryGetValue(string schema, string name, out T value);
    }
}
