/*
 * Mutable record of a file-backed resource: name, location, offset, hash and owning module.
 * Ordering and equality compare Name and then Module against any IResource. The hash uses Name
 * alone, which stays consistent because objects that are equal share a Name. ToString shows the
 * Name.
 */
using System;

namespace Reflector.CodeModel.Memory
{
    public class FileResource : IFileResource
    {
		private IModule module;
		private ResourceVisibility visibility;
		private string name;
		private string location;
		private int offset;
		private byte[] hashValue;

        public IModule Module
        {
            get { return this.module; }
            set { this.module = value; }
        }

        public ResourceVisibility Visibility
        {
            get { return this.visibility; }
            set { this.visibility = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string Location
        {
            get { return this.location; }
            set { this.location = value; }
        }

        public int Offset
        {
            get { return this.offset; }
            set { this.offset = value; }
        }

        public byte[] HashValue
        {
            get { return this.hashValue; }
            set { this.hashValue = value; }
        }

        #region IComparable

        /// <summary>
        /// Name decides first and Module breaks ties, e.g. "a.png" sorts before "b.png" whatever
        /// the module; string.CompareTo is culture-sensitive.
        /// </summary>
        public int CompareTo(Object obj)
        {
            IResource resource = obj as IResource;
            if (resource != null)
            {
                int result = this.Name.CompareTo(resource.Name);
                if (result != 0) return result;

                result = this.Module.CompareTo(resource.Module);
                if (result != 0) return result;

                return 0;
            }
            // Comparing with anything that is not an IResource throws instead of returning an
            // order.
            throw new ArgumentException("Argument must be a resource", "obj");
        }
        #endregion // IComparable

        #region Object Overrides

        public override bool Equals(object obj)
        {
            IResource resource = obj as IResource;
            if (resource != null)
            {
                // string.Equals here is ordinal and case-sensitive, so "A.png" and "a.png" differ
                // although culture ordering may put them together.
                if (!this.Name.Equals(resource.Name)) return false;
                if (!this.Module.Equals(resource.Module)) return false;

                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Module is left out of the hash, so two same-named resources from different modules
            // share a bucket but still compare unequal.
            return this.Name.GetHashCode();
        }

        public override string ToString()
        {
            return this.Name;
        }

        #endregion // Object Overrides
    }
}
