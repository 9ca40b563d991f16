/*
 * A typed list of IL instructions over the non-generic ICollection, which IMethodBody exposes
 * get-only. AddRange takes an untyped ICollection.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IInstructionCollection : ICollection
    {
        void Clear();
        void Add(IInstruction value);
        void AddRange(ICollection values);
        void Remove(IInstruction value);
        void Insert(int index, IInstruction value);
        void RemoveAt(int index);
        IInstruction this[int index]
        {
            get;
            set;
        }
        bool Contains(IInstruction value);
        int IndexOf(IInstruction value);
    }
}
