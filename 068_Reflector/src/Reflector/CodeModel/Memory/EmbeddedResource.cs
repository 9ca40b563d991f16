/*
 * Describes a named resource stored as raw bytes in a module, with a visibility. Ordering,
 * equality and hashing use the name and module only; the byte content and visibility never take
 * part.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class EmbeddedResource : IEmbeddedResource
	{
		private IModule module;
		private ResourceVisibility visibility;
		private string name;
		private byte[] value;

		#region IEmbeddedResource Members

		public IModule Module
		{
			set	{ module = value; }
			get { return module; }
		}

		public ResourceVisibility Visibility
		{
			set	{ visibility = value; }
			get { return visibility; }
		}

		public string Name
		{
			set	{ name = value; }
			get { return name; }
		}

		public byte[] Value
		{
			get { return value; }
			set { this.value = value; }
		}

		#endregion

		#region IComparable

		/// <summary>
		/// Sorts by name, then by module, using each value's CompareTo; any object that is not an
		/// IResource raises ArgumentException.
		/// </summary>
		public int CompareTo(object obj)
		{
			IResource other = obj as IResource;
			if (other != null)
			{
				int result = Name.CompareTo(other.Name);
				if (result != 0)
					return result;

				result = Module.CompareTo(other.Module);
				if (result != 0)
					return result;
		
				return 0;
			}
			
			throw new ArgumentException("Invalid argument type", "obj");
		}

		#endregion
		#region Overrides

		/// <summary>
		/// Matches any IResource, not only embedded ones, when name and module are equal;
		/// non-resources, including null, give false.
		/// </summary>
		public override bool Equals(object obj)
		{
			IResource other = obj as IResource;
			if (other != null)
			{
				if (!Name.Equals(other.Name))
				{
					return false;
				}
				if (!Module.Equals(other.Module))
				{
					return false;
				}
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return Name.GetHashCode();
		}

		public override string ToString()
		{
			return Name;
		}
		#endregion
	}
}
