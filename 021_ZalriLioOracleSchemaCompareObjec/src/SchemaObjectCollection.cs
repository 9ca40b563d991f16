namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Schema objects keyed by schema and name; the key is "schema.name" as the names are stored,
    /// unquoted.
    /// </summary>
    public class SchemaObjectCollection<T> : KeyedCollection<T>, ISchemaObjectCollection<T> where T : ISchemaObject
    {
        public static string GetKey(string schema, string name)
        {
            return schema + "." + name;
        }

        public override string GetKey(T item)
        {
            return GetKey(item.Schema, item.Name);
        }

        public T this[string schema, string name]
        {
            get { return this[GetKey(schema, name)]; }
        }

        public bool Contains(string schema, string name)
        {
            return ContainsKey(GetKey(schema, name));
        }

        public bool Remove(string schema, string name)
        {
            T removedItem;
            return Dictionary.TryRemove(GetKey(schema, name), out removedItem);
        }

        public bool TryGetValue(string schema, string name, out T value)
        {
            return TryGetValue(GetKey(schema, name), out value);
        }
    }
}
