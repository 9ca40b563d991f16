/*
 * Keeps attributes in insertion order in an ArrayList and passes the ICollection members (count,
 * copying, enumeration, synchronization) through to that list.
 */
using System;
using System.Collections;

namespace Reflector.CodeModel.Assembly
{
	internal class XmlAttributeCollection : ICollection
	{
		private ArrayList attributes = new ArrayList(0);

		public void Add(XmlAttribute attribute)
		{
			this.attributes.Add(attribute);
		}

		/// <summary>
		/// Linear search by ordinal string equality that returns the first match, or null.
		/// Duplicate names are allowed, and later ones cannot be reached by name.
		/// </summary>
		public XmlAttribute this[string name]
		{
			get
			{
				for (int i = 0; i < this.attributes.Count; i++)
				{
					var attribute = (XmlAttribute)this.attributes[i];
					if (attribute.Name == name)
					{
						return attribute;
					}
				}

				return null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return this.attributes.GetEnumerator();
		}

		public int Count
		{
			get
			{
				return this.attributes.Count;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return this.attributes.IsSynchronized;
			}
		}

		public object SyncRoot
		{
			get
			{
				return this.attributes.SyncRoot;
			}
		}

		public void CopyTo(Array array, int index)
		{
			this.attributes.CopyTo(array, index);
		}
	}
}
