/*
 * A resource entry that points at an assembly reference, with settable module, visibility and
 * name. Ordering and equality look only at name, then module. So two resources that differ only in
 * visibility or in the referenced assembly compare equal and hash alike.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	internal class AssemblyReferenceResource : IAssemblyReferenceResource
	{
		#region IAssemblyReferenceResource Members
		public IModule Module { get; set; }

		public ResourceVisibility Visibility { get; set; }

		public string Name { get; set; }

		public IAssemblyReference AssemblyReference { get; set; }
		#endregion

		#region IComparable Members
		public int CompareTo(object obj)
		{
			IResource resource = obj as IResource;
			if (resource != null)
			{
				// Any IResource is accepted, not only this type; the name decides first, and the
				// module only breaks ties.
				int result = this.Name.CompareTo(resource.Name);
				if (result != 0)
				{
					return result;
				}

				result = this.Module.CompareTo(resource.Module);
				if (result != 0)
				{
					return result;
				}

				return 0;
			}

			// Both null and non-resource arguments end here.
			throw new ArgumentException("Argument is not a resource.", "obj");
		}
		#endregion

		#region Object overrides
		public override bool Equals(object obj)
		{
			IResource resource = obj as IResource;
			if (resource != null)
			{
				if (!this.Name.Equals(resource.Name)) return false;
				if (!this.Module.Equals(resource.Module)) return false;
				return true;
			}

			return false;
		}

		public override int GetHashCode()
		{
			// Weighting the module hash by 7 keeps swapped name and module hashes from giving the
			// same sum.
			return this.Name.GetHashCode() + this.Module.GetHashCode() * 7;
		}
		#endregion
	}
}
