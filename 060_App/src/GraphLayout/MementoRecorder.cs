/*
 * Records add, remove, set, reset and restore steps per owner into one map, which the constructor
 * publishes on the graph as a constant data provider under LayerConstraintKeys.MementoKey. Each
 * Record method builds an EntryWithPriority with a kind code (1 add, -1 remove, 0 set, 2 reset, -2
 * restore), appends it to the owner's list and returns it to the caller. Dispose unregisters the
 * provider and drops the map, so it ends use.
 */
using GraphAlgorithms;
using App.Grid.Layout;
using Algorithms;

namespace GraphLayout
{
	internal class MementoRecorder : IPriorityMemento
	{
		private Graph2 graph;

		/// <summary>
		/// Maps each owner to an ObjectLinkedList of its entries, in call order; Memento and the
		/// data provider expose this same instance.
		/// </summary>
		private IBackingMap backingMap = MapFactory.CreateDefaultMap();

		public virtual object Memento => backingMap;

		public MementoRecorder(Graph2 graph)
		{
			this.graph = graph;
			if (graph != null)
			{
				// With a null graph nothing is registered, but records are still kept in the map.
				graph.SetDataProvider(LayerConstraintKeys.MementoKey, ProviderFactory.Constant(backingMap));
			}
		}

		public virtual void Dispose()
		{
			if (graph != null)
			{
				graph.RemoveDataProvider(LayerConstraintKeys.MementoKey);
				graph = null;
			}
			backingMap = null;
		}

		public virtual IPriorityHolder RecordAdd(object item, object owner)
		{
			EntryWithPriority entry = new EntryWithPriority(1, item, 1);
			AddEntry(owner, entry);
			return entry;
		}

		public virtual IPriorityHolder RecordAddRange(object item, object owner, int count)
		{
			EntryWithPriority entry = new EntryWithPriority(1, item, count);
			AddEntry(owner, entry);
			return entry;
		}

		public virtual IPriorityHolder RecordAddRegion(object item, object owner, int start, int end)
		{
			// Region variants pass a start and end instead of a count.
			EntryWithPriority entry = new EntryWithPriority(1, item, start, end);
			AddEntry(owner, entry);
			return entry;
		}

		public virtual IPriorityHolder RecordRemove(object item, object owner)
		{
			EntryWithPriority entry = new EntryWithPriority(-1, item, 1);
			AddEntry(owner, entry);
			return entry;
		}

		public virtual IPriorityHolder RecordRemoveRange(object item, object owner, int count)
		{
			EntryWithPriority entry = new EntryWithPriority(-1, item, count);
			AddEntry(owner, entry);
			return entry;
		}

		public virtual IPriorityHolder RecordRemoveRegion(object item, object owner, int start, int end)
		{
			EntryWithPriority entry = new EntryWithPriority(-1, item, start, end);
			AddEntry(owner, entry);
			return entry;
		}

		public virtual IPriorityHolder RecordSet(object item, object owner)
		{
			// Set, Reset and Restore record a count of 0; Reset and Restore carry no item.
			EntryWithPriority entry = new EntryWithPriority(0, item, 0);
			AddEntry(owner, entry);
			return entry;
		}

		public virtual IPriorityHolder RecordReset(object owner)
		{
			EntryWithPriority entry = new EntryWithPriority(2, null, 0);
			AddEntry(owner, entry);
			return entry;
		}

		public virtual IPriorityHolder RecordRestore(object owner)
		{
			EntryWithPriority entry = new EntryWithPriority(-2, null, 0);
			AddEntry(owner, entry);
			return entry;
		}

		public virtual void ClearRecord(object owner)
		{
			// Dropping the owner's list makes the next AddEntry for that owner start a fresh one.
			backingMap.SetObject(owner, null);
		}

		private void AddEntry(object owner, EntryWithPriority entry)
		{
			// The stored value is expected to be an ObjectLinkedList or absent.
			ObjectLinkedList entries = (ObjectLinkedList)backingMap.GetValue(owner);
			if (entries == null)
			{
				entries = new ObjectLinkedList();
				backingMap.SetObject(owner, entries);
			}
			entries.Add(entry);
		}
	}
}
