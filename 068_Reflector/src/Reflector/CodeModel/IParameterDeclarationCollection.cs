/*
 * A typed list of parameter declarations over the non-generic ICollection, exposed get-only by
 * method signatures and property references. Its methods take IParameterDeclaration, except
 * AddRange, which takes any ICollection.
 */
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IParameterDeclarationCollection : ICollection
    {
        void Clear();
        void Add(IParameterDeclaration value);
        void AddRange(ICollection value);
        void Remove(IParameterDeclaration value);
        void Insert(int index, IParameterDeclaration value);
        void RemoveAt(int index);
        IParameterDeclaration this[int index]
        {
            get;
            set;
        }
        bool Contains(IParameterDeclaration value);
        int IndexOf(IParameterDeclaration value);
    }
}
