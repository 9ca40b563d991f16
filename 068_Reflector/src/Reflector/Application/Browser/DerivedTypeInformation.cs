/*
 * Reverse index from base types and interfaces to the visible types that directly name them. It is
 * built once, across every assembly the assembly manager holds when the instance is constructed.
 * GetDerivedTypes answers which types derive from a given type by looking it up in that table.
 * Assemblies loaded or unloaded later are not reflected until a new instance is made.
 */
namespace Reflector.Application.Browser
{
    using Reflector.CodeModel;
    using System;
    using System.Collections;

    internal class DerivedTypeInformation
    {
        private IDictionary table;

        public DerivedTypeInformation(IAssemblyManager assemblyManager, IVisibilityConfiguration visibility)
        {
            this.table = new Hashtable();
            IAssembly[] array = new IAssembly[assemblyManager.Assemblies.Count];
            assemblyManager.Assemblies.CopyTo(array, 0);
            TypeEnumerator enumerator = new TypeEnumerator(array);
            while (enumerator.MoveNext())
            {
                ITypeDeclaration current = (ITypeDeclaration) enumerator.Current;
                // Types hidden by the visibility settings are left out as derivers, although the
                // types they derive from can still appear as keys.
                if (Helper.IsVisible(current, visibility))
                {
                    ITypeReference baseType = current.BaseType;
                    if (baseType != null)
                    {
                        this.AddToTable(baseType, current);
                    }
                    foreach (ITypeReference reference2 in current.Interfaces)
                    {
                        this.AddToTable(reference2, current);
                    }
                }
            }
        }

        private void AddToTable(ITypeReference typeReference, ITypeDeclaration typeDeclaration)
        {
            ITypeReference genericType = typeReference.GenericType;
            // A reference is filed under its GenericType when it has one, so two instantiations of
            // the same generic share one entry.
            if (genericType != null)
            {
                typeReference = genericType;
            }
            ArrayList list = (ArrayList) this.table[typeReference];
            if (list == null)
            {
                list = new ArrayList(0);
                this.table.Add(typeReference, list);
            }
            // A linear scan by reference keeps each declaration only once per key; for example,
            // class C : I<int>, I<string> maps both interfaces to one key, and C is stored under
            // it once.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == typeDeclaration)
                {
                    return;
                }
            }
            list.Add(typeDeclaration);
        }

        public ICollection GetDerivedTypes(ITypeReference typeReference)
        {
            ArrayList list = (ArrayList) this.table[typeReference];
            if (list == null)
            {
                // An empty array, rather than null, is returned for a type that nothing derives
                // from.
                return new object[0];
            }
            ArrayList list2 = new ArrayList();
            // Each entry's own derived types are gathered recursively, and any entry that also
            // appears among them is removed; the remaining entries are sorted in place, and the
            // table's own list is returned.
            foreach (ITypeReference reference in list)
            {
                list2.AddRange(this.GetDerivedTypes(reference));
            }
            foreach (ITypeReference reference2 in list2)
            {
                if (list.Contains(reference2))
                {
                    list.Remove(reference2);
                }
            }
            list.Sort();
            return list;
        }
    }
}
