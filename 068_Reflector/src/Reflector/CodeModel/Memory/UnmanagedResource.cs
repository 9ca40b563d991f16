/*
 * Holds one unmanaged resource entry: type and name as untyped objects, language and code page
 * numbers, and the raw bytes.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class UnmanagedResource : IUnmanagedResource
	{
		public object Type
		{
			get { return this.type; }
			set { this.type = value; }
		}

		public object Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public int Language
		{
			get { return this.language; }
			set { this.language = value; }
		}

		public int CodePage
		{
			get { return this.codePage; }
			set { this.codePage = value; }
		}

		public byte[] Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		public override string ToString()
		{
			// Type and Name must be non-null or this throws. The byte payload is left out of the
			// text.
			return "{Type:" + this.type.ToString() + ", Name:" + this.name.ToString() + ", Language:" + this.language.ToString() + ", CodePage:" + this.codePage.ToString() + "}";
		}

		private object type;
		private object name;
		private int language;
		private int codePage;
		private byte[] value;
	}
}
