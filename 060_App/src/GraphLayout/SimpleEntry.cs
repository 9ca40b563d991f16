/*
 * Holds a key and value pair that compares equal to any IMapEntry with an equal key and value,
 * treating null as equal only to null. GetHashCode XORs the two hash codes so that it agrees with
 * Equals.
 */
using System;
using Collections;

namespace GraphLayout
{
	internal class SimpleEntry : ICloneable , IMapEntry
	{
		internal object key;
		internal object value;
		internal SimpleEntry(object key)
		{
			this.key = key;
		}

		internal SimpleEntry(object key, object value)
		{
			this.key = key;
			this.value = value;
		}

		public virtual object Clone()
		{
			// Shallow copy: the key and value references are shared with the original.
			return this.MemberwiseClone();
		}

		public override bool Equals(object @object)
		{
			if (this == @object)
			{
				return true;
			}
			if (@object is IMapEntry)
			{
				IMapEntry entry = ((IMapEntry)@object);
				if ((this.key == null) ? (entry.Key == null) : this.key.Equals(entry.Key))
				{
					if (this.value != null)
					{
						return this.value.Equals(entry.Value);
					}
					return entry.Value == null;
				}
				return false;
			}
			return false;
		}

		public virtual object Key {
			
			get
			{
				return this.key;
			}
		}

		public virtual object Value {
			
			get
			{
				return this.value;
			}
		}

		public override int GetHashCode()
		{
			// Null contributes 0; a key hash of 5 and a value hash of 3 give 6.
			return ((this.key == null) ? 0 : this.key.GetHashCode()) ^ ((this.value == null) ? 0 : this.value.GetHashCode());
		}

		public virtual object SetValue(object newValue)
		{
			object result = this.value;
			this.value = newValue;
			return result;
		}

		public override string ToString()
		{
			// A null key or value is concatenated as empty text.
			return this.key + "=" + this.value;
		}

		internal interface IEntryTransformer
		{
			object Transform(SimpleEntry entry);
		}
	}
}
