/*
 * Wraps a readable map and a writable map as a data provider whose GetValue returns an int holder
 * bound to the requested item. Reading Value goes through the reader's GetIntValue, and writing
 * goes through the writer's SetInt. Either one throws InvalidOperationException when the item or
 * the needed map is missing. The single-map constructors use one map for both roles, and the typed
 * getters ignore the maps and return false, 0.0 and 0.
 */
using GraphAlgorithms;
using System;

namespace App.Grid.Layout
{
	internal class MapDataProvider : ITypedAccessor
	{
		private ITypedAccessor dataProvider;

		private IBackingMap accessor;

		private ValueAccessor valueAccessor;

		public MapDataProvider(IBackingMap map) : this(map, map)
		{
		}

		public MapDataProvider(IMutableStore map) : this(map, map)
		{
		}

		public MapDataProvider(IMutablePropertyStore map) : this(map, map)
		{
		}

		public MapDataProvider(IBackingMap acc, ITypedAccessor dp)
		{
			valueAccessor = new ValueAccessor(this);
			dataProvider = dp;
			accessor = acc;
		}

		public virtual object GetValue(object item)
		{
			// One holder is reused, so each call retargets any holder returned earlier.
			valueAccessor.node = item;
			return valueAccessor;
		}

		public virtual bool GetBoolValue(object item)
		{
			return false;
		}

		public virtual double GetDoubleValue(object item)
		{
			return 0.0;
		}

		public virtual int GetIntValue(object item)
		{
			return 0;
		}

		//================================
		// Nested types

		internal sealed class ValueAccessor : IValueHolder
		{
			internal object node;

			private readonly MapDataProvider owner;

			public int Value
			{
				get
				{
					if (node != null && owner.dataProvider != null)
					{
						return owner.dataProvider.GetIntValue(node);
					}
					throw new InvalidOperationException();
				}
				set
				{
					if (node != null && owner.accessor != null)
					{
						owner.accessor.SetInt(node, value);
						return;
					}
					throw new InvalidOperationException();
				}
			}

			public bool HasProvider()
			{
				if (node != null)
				{
					return owner.dataProvider != null;
				}
				return false;
			}

			internal ValueAccessor(MapDataProvider provider)
			{
				owner = provider;
			}
		}
	}
}
