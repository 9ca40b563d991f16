/*
 * Ordered list of child XmlElement objects backed by an ArrayList; it adds, indexes by position,
 * and passes the ICollection members through to the list.
 */
using System;
using System.Collections;

namespace Reflector.CodeModel.Assembly
{
	internal class XmlElementCollection : ICollection
	{
		private ArrayList elements = new ArrayList(0);

		public void Add(XmlElement element)
		{
			this.elements.Add(element);
		}

		/// <summary>
		/// An index out of range throws from the ArrayList.
		/// </summary>
		public XmlElement this[int index]
		{
			get
			{
				return (XmlElement)this.elements[index];
			}
		}

		public IEnumerator GetEnumerator()
		{
			return this.elements.GetEnumerator();
		}

		public int Count
		{
			get
			{
				return this.elements.Count;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return this.elements.IsSynchronized;
			}
		}

		public object SyncRoot
		{
			get
			{
				return this.elements.SyncRoot;
			}
		}

		public void CopyTo(Array array, int index)
		{
			this.elements.CopyTo(array, index);
		}
	}
}
