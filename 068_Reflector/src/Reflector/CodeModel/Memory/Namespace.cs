/*
 * Pairs a namespace name with the type declarations it contains. Equality is structural: the same
 * name and the same types in the same order, compared element by element with each type's Equals.
 * Hashing uses only the name, which agrees with that equality because equal namespaces always
 * share a name.
 */
namespace Reflector.CodeModel.Memory
{
    using System;

    public class Namespace : INamespace
    {
        private string name;
        private TypeDeclarationCollection types;

        /// <summary>
        /// Order matters: two namespaces holding the same types in a different order are not equal.
        /// A shortcut returns true for the same instance before any comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            INamespace namespace2 = obj as INamespace;
            if (namespace2 != null)
            {
                if (!this.Name.Equals(namespace2.Name))
                {
                    return false;
                }
                if (this.Types.Count != namespace2.Types.Count)
                {
                    return false;
                }
                for (int i = 0; i < this.Types.Count; i++)
                {
                    if (!this.Types[i].Equals(namespace2.Types[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }

        public override string ToString()
        {
            return this.name;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                if (this.name != value)
                {
                    this.name = value;
                }
            }
        }

        /// <summary>
        /// Created empty on first read, so Equals and callers always see a collection and never
        /// null.
        /// </summary>
        public ITypeDeclarationCollection Types
        {
            get
            {
                if (this.types == null)
                {
                    this.types = new TypeDeclarationCollection();
                }
                return this.types;
            }
        }
    }
}
