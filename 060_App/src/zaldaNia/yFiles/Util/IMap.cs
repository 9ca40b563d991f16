/*
 * A non-generic map contract with object keys and values, offering put, remove, size and key,
 * value and entry views; it redeclares Equals and GetHashCode, which object's inherited members
 * already satisfy.
 */
using Collections;

namespace zaldaNia.yFiles.Util
{
    public interface IMap
    {
        void Clear();

        bool ContainsKey(object key);

        bool ContainsValue(object value);

        IObjectSet GetKeys();

        bool Equals(object other);

        object Get(object key);

        int GetHashCode();

        bool Empty { get; }

        IObjectSet GetValues();

        object Put(object key, object value);

        void PutAll(IMap map);

        object Remove(object key);

        int Size();

        IObjectCollection GetEntries();
    }
}
