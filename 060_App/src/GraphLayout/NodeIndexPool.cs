/*
 * Hands out slot numbers into the object array that each Link carries in Data, so several maps can
 * keep one value per element in the same array. Creating a map takes a slot from the free list and
 * clears that slot on every link. When no slot is free, every link's array first grows by
 * BlockSize. Releasing a map clears its slot and returns it to the free list. ActiveMaps records
 * the live maps, so their slots can be listed or copied from one element to another.
 */
using System;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class NodeIndexPool
	{
		/// <summary>
		/// Slots below NextIndex have been created: each is either free or held by a map. Growth
		/// always starts at NextIndex.
		/// </summary>
		internal int NextIndex;
		internal int BlockSize;
		internal ObjectList FreeIndices;
		internal ObjectList ActiveMaps;
		private NodeIndexPool()
		{
		}
		/// <summary>
		/// The default block size is 3.
		/// </summary>
		internal NodeIndexPool(int initialSize) : this(initialSize, 3)
		{
		}
		internal NodeIndexPool(int initialSize, int blockSize)
		{
			NextIndex = initialSize;
			BlockSize = blockSize;
			FreeIndices = new ObjectList();
			// Indices are pushed in descending order, so Remove(Count - 1) in AllocateIndex hands
			// out 0 first, then 1, and so on.
			for (int i = NextIndex - 1; i >= 0; i--)
			{
				FreeIndices.Add(i);
			}
			ActiveMaps = new ObjectList();
		}
		private int AllocateIndex(LinkList list)
		{
			int slot;
			if (FreeIndices.Empty)
			{
				// Example: NextIndex 3 and BlockSize 3 grow arrays to length 6, free 5 and 4,
				// return 3 and set NextIndex to 6. The next two calls get 4, then 5. The loop
				// stops above NextIndex because that slot is returned directly.
				ExpandDataArrays(list, NextIndex, NextIndex + BlockSize);
				for (int i = NextIndex + BlockSize - 1; i > NextIndex; i--)
				{
					FreeIndices.Add(i);
				}
				slot = NextIndex;
				NextIndex += BlockSize;
			}
			else
			{
				slot = UtilityHelpers.ConvertToInt32((IConvertible)FreeIndices.Remove(FreeIndices.Count - 1));
			}
			return slot;
		}
		internal virtual IMutableStore CreateNodeMap(LinkList list, string name)
		{
			int slot = AllocateIndex(list);
			IMutableStore map = new IndexedDataMap(slot, name, this);
			ActiveMaps.Add(map);
			// Nulling the slot on every link means the new map starts with no value for any
			// element.
			ClearSlot(list, slot);
			return map;
		}
		internal virtual IMutablePropertyStore CreateEdgeMap(LinkList list, string name)
		{
			int slot = AllocateIndex(list);
			IMutablePropertyStore map = new SlotAccessor(slot, name, this);
			ActiveMaps.Add(map);
			ClearSlot(list, slot);
			return map;
		}
		internal virtual void ExpandDataArrays(LinkList list, int oldSize, int newSize)
		{
			// Steps from the head with GetPreviousOf. Each link gets a new array holding its first
			// oldSize entries, and the added entries are null.
			for (Link link = list.GetHead(); link != null; link = list.GetPreviousOf(link))
			{
				object[] grown = new object[newSize];
				Array.Copy(link.Data, 0, grown, 0, oldSize);
				link.Data = grown;
			}
		}
		internal virtual void ResizeDataArray(Link link, int oldSize, int newSize)
		{
			object[] grown = new object[newSize];
			Array.Copy(link.Data, 0, grown, 0, oldSize);
			link.Data = grown;
		}
		internal virtual void ClearSlot(LinkList list, int slot)
		{
			for (Link link = list.GetHead(); link != null; link = list.GetPreviousOf(link))
			{
				link.Data[slot] = null;
			}
		}
		internal virtual void ReleaseNodeMap(IMutableStore map, LinkList list)
		{
			// Maps of any other type are ignored without error.
			if (map is IndexedDataMap)
			{
				IndexedDataMap dataMap = (IndexedDataMap)map;
				if (dataMap.arrayManager != this)
				{
					throw new ArgumentException("Map does not belong to this graph!");
				}
				// Releasing the same map a second time throws, because the flag set by
				// MarkModified stays set.
				if (dataMap.IsModified())
				{
					throw new InvalidOperationException("Map has been already disposed !");
				}
				dataMap.MarkModified();
				int index = ((IndexedDataMap)map).index;
				// The Contains check keeps a slot from entering the free list twice, which would
				// let two later maps share it.
				if (!FreeIndices.Contains(index))
				{
					ClearSlot(list, index);
					FreeIndices.Add(index);
					ActiveMaps.Remove(map);
				}
			}
		}
		internal virtual void ReleaseEdgeMap(IMutablePropertyStore map, LinkList list)
		{
			if (map is SlotAccessor)
			{
				SlotAccessor accessor = (SlotAccessor)map;
				if (accessor.Resizer != this)
				{
					throw new ArgumentException("Map does not belong to this graph!");
				}
				if (accessor.IsMarked())
				{
					throw new InvalidOperationException("Map has been already disposed !");
				}
				accessor.Mark();
				int index = accessor.Index;
				if (!FreeIndices.Contains(index))
				{
					ClearSlot(list, index);
					FreeIndices.Add(index);
					ActiveMaps.Remove(map);
				}
			}
		}
		internal virtual IMutableStore[] GetNodeMaps()
		{
			IMutableStore[] nodeMaps = new IMutableStore[ActiveMaps.Count];
			for (int i = 0; i < ActiveMaps.Count; i++)
			{
				// Every entry of ActiveMaps must be an IndexedDataMap here. An entry of another
				// type makes the cast throw.
				nodeMaps[i] = (IndexedDataMap)ActiveMaps.GetAt(i);
			}
			return nodeMaps;
		}
		internal virtual IMutablePropertyStore[] GetEdgeMaps()
		{
			IMutablePropertyStore[] edgeMaps = new IMutablePropertyStore[ActiveMaps.Count];
			for (int i = 0; i < ActiveMaps.Count; i++)
			{
				edgeMaps[i] = (SlotAccessor)ActiveMaps.GetAt(i);
			}
			return edgeMaps;
		}
		internal virtual void CopyNodeData(Vertex from, Vertex to)
		{
			// Only slots of live maps are copied. Other entries of to.Data keep their values.
			for (int i = 0; i < ActiveMaps.Count; i++)
			{
				int index = ((IndexedDataMap)ActiveMaps.GetAt(i)).index;
				to.Data[index] = from.Data[index];
			}
		}
		internal virtual void CopyEdgeData(Edge from, Edge to)
		{
			for (int i = 0; i < ActiveMaps.Count; i++)
			{
				int index = ((SlotAccessor)ActiveMaps.GetAt(i)).Index;
				to.Data[index] = from.Data[index];
			}
		}
		internal virtual NodeIndexPool CreateCopy()
		{
			// The private constructor leaves every field unset, so each one is assigned here.
			return new NodeIndexPool
			{
				NextIndex = NextIndex,
				BlockSize = BlockSize,
				ActiveMaps = (ObjectList)ActiveMaps.Clone(),
				FreeIndices = (ObjectList)FreeIndices.Clone()
			};
		}
	}
}
