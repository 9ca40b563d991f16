using System;
using Collections;
using zaldaNia.yFiles.Util;

namespace GraphLayout
{
	/// <summary>
	/// Base of the maps: a subclass gives GetEntries (a set of IMapEntry) and Put; lookups walk the
	/// entries unless the subclass does better.
	/// </summary>
	internal abstract class MapBase : IMap, ICloneable
	{
		internal IObjectSet KeySetView;
		internal IObjectCollection ValuesView;
		public abstract IObjectCollection GetEntries();

		public virtual object Put(object key, object value)
		{
			throw new NotSupportedException();
		}

		public virtual int Size()
		{
			return GetEntries().Count;
		}

		public virtual bool Empty
		{
			get { return Size() == 0; }
		}

		private IMapEntry Find(object key)
		{
			for (IObjectIterator it = GetEntries().GetIterator(); it.HasNext; )
			{
				IMapEntry entry = (IMapEntry)it.Next();
				if (object.Equals(key, entry.Key))
				{
					return entry;
				}
			}
			return null;
		}

		public virtual bool ContainsKey(object key)
		{
			return Find(key) != null;
		}

		public virtual bool ContainsValue(object value)
		{
			for (IObjectIterator it = GetEntries().GetIterator(); it.HasNext; )
			{
				if (object.Equals(value, ((IMapEntry)it.Next()).Value))
				{
					return true;
				}
			}
			return false;
		}

		public virtual object Get(object key)
		{
			IMapEntry entry = Find(key);
			return entry == null ? null : entry.Value;
		}

		public virtual object Remove(object key)
		{
			for (IObjectIterator it = GetEntries().GetIterator(); it.HasNext; )
			{
				IMapEntry entry = (IMapEntry)it.Next();
				if (object.Equals(key, entry.Key))
				{
					it.Remove();
					return entry.Value;
				}
			}
			return null;
		}

		public virtual void PutAll(IMap map)
		{
			for (IObjectIterator it = map.GetEntries().GetIterator(); it.HasNext; )
			{
				IMapEntry entry = (IMapEntry)it.Next();
				Put(entry.Key, entry.Value);
			}
		}

		public virtual void Clear()
		{
			GetEntries().Clear();
		}

		public virtual IObjectSet GetKeys()
		{
			return new EntryView(this, true);
		}

		public virtual IObjectSet GetValues()
		{
			return new EntryView(this, false);
		}

		public virtual object Clone()
		{
			return MemberwiseClone();
		}

		public override bool Equals(object obj)
		{
			IMap other = obj as IMap;
			if (other == null || other.Size() != Size())
			{
				return other == this;
			}
			for (IObjectIterator it = GetEntries().GetIterator(); it.HasNext; )
			{
				IMapEntry entry = (IMapEntry)it.Next();
				if (!other.ContainsKey(entry.Key) || !object.Equals(entry.Value, other.Get(entry.Key)))
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			int hash = 0;
			for (IObjectIterator it = GetEntries().GetIterator(); it.HasNext; )
			{
				hash += it.Next().GetHashCode();
			}
			return hash;
		}

		/// <summary>
		/// The keys or the values of the map, read through its entries, so removing one removes its
		/// entry.
		/// </summary>
		private sealed class EntryView : SetBase
		{
			private readonly MapBase map;
			private readonly bool keys;

			internal EntryView(MapBase map, bool keys)
			{
				this.map = map;
				this.keys = keys;
			}

			public override int Count
			{
				get { return map.Size(); }
			}

			public override IObjectIterator GetIterator()
			{
				return new Iterator(map.GetEntries().GetIterator(), keys);
			}

			private sealed class Iterator : IObjectIterator
			{
				private readonly IObjectIterator entries;
				private readonly bool keys;

				internal Iterator(IObjectIterator entries, bool keys)
				{
					this.entries = entries;
					this.keys = keys;
				}

				public bool HasNext
				{
					get { return entries.HasNext; }
				}

				public object Next()
				{
					IMapEntry entry = (IMapEntry)entries.Next();
					return keys ? entry.Key : entry.Value;
				}

				public void Remove()
				{
					entries.Remove();
				}
			}
		}
	}
}
