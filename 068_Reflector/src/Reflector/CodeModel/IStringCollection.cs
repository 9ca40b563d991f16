using System.Collections;

namespace Reflector.CodeModel
{
    /// <summary>
    /// Typed list of strings, such as the directories an assembly cache searches.
    /// </summary>
    public interface IStringCollection : ICollection
    {
        void Add(string value);
        void AddRange(ICollection value);
        void Insert(int index, string value);
        void Remove(string value);
        void RemoveAt(int index);
        void Clear();
        bool Contains(string value);
        int IndexOf(string value);
        string this[int index]
        {
            get;
            set;
        }
    }
}
