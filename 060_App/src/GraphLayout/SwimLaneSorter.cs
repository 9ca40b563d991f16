/*
 * Gives each swimlane descriptor found on the layered nodes a dense index, then reorders each
 * layer so that its nodes follow those indices. ComputeSwimLanes must run first: it sets the
 * computed index on every descriptor and records the distinct lanes. AssignLaneIndices does
 * nothing until ComputeSwimLanes has found at least one lane.
 */
using System;
using System.Collections;
using App.Grid.Layout;
using App.Maps;
using Collections;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class SwimLaneSorter
	{
		private bool hasLanes;

		private SwimlaneLane[] lanes;

		public SwimLaneSorter()
		{
			hasLanes = false;
			lanes = null;
		}

		/// <summary>
		/// Reads each node's lane index, with -1 for no lane. Each layer found out of order is
		/// sorted by lane and written back through ReorderTo.
		/// </summary>
		public virtual void AssignLaneIndices(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup nodeLookup)
		{
			if (!hasLanes)
			{
				return;
			}
			int[] laneIndices = new int[graph.NodeCount];
			// The comparer reads laneIndices, including the fill values written for lane-less
			// nodes below.
			IComparer comparer = new LaneIndexComparer(laneIndices);
			INodeCursor nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				INodeDescriptor descriptor = nodeLookup.GetNodeInfo(node);
				SwimlaneLane lane = descriptor.SwimLaneDescriptor;
				if (lane != null)
				{
					laneIndices[node.Index] = lane.ComputedLaneIndex;
				}
				else
				{
					laneIndices[node.Index] = -1;
				}
				nodes.Advance();
			}
			Vertex[] buffer = null;
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				ChainLink last = layer.List.LastCell;
				ChainLink unsorted = null;
				ChainLink cell = layer.List.FirstCell;
				// Walks forward through the layer looking for two lane nodes that are out of
				// order, skipping lane-less nodes between them. A layer already in lane order
				// is left untouched.
				int previousLane = -1;
				while (cell != last)
				{
					int index = ((Vertex)cell.Info).Index;
					int nextIndex = ((Vertex)cell.GetPrevious().Info).Index;
					if (laneIndices[index] >= 0)
					{
						previousLane = laneIndices[index];
					}
					if (previousLane >= 0 && laneIndices[nextIndex] >= 0 && previousLane > laneIndices[nextIndex])
					{
						unsorted = cell;
						break;
					}
					cell = cell.GetPrevious();
				}
				if (unsorted != null)
				{
					int currentLane = -1;
					// The buffer is shared across layers and only grown when a layer is longer.
					if (buffer == null || buffer.Length < layer.List.Count)
					{
						buffer = new Vertex[layer.List.Count];
					}
					int count = 0;
					ChainLink fillCell = layer.List.FirstCell;
					// A node without a lane takes the lane of the nearest lane node before it, so
					// it moves with that node. Lane-less nodes before the first lane node keep -1
					// and sort to the front. For example lanes 1, none, 0 become 1, 1, 0 before
					// sorting.
					while (fillCell != null)
					{
						int nodeIndex = ((Vertex)fillCell.Info).Index;
						int nodeLane = laneIndices[nodeIndex];
						if (nodeLane < 0)
						{
							laneIndices[nodeIndex] = currentLane;
						}
						else
						{
							currentLane = nodeLane;
						}
						buffer[count] = (Vertex)fillCell.Info;
						fillCell = fillCell.GetPrevious();
						count++;
					}
					ArraySorter.Sort(buffer, 0, count, comparer);
					count = 0;
					ChainLink writeCell = layer.List.FirstCell;
					while (writeCell != null)
					{
						writeCell.Info = buffer[count];
						writeCell = writeCell.GetPrevious();
						count++;
					}
					layer.ReorderTo(layer.List);
				}
			}
		}

		/// <summary>
		/// Collects the lane descriptor of every layered node, duplicates included, sorts them and
		/// numbers them densely, so descriptors that compare equal share an index. For example
		/// sorted A, A, B get 0, 0, 1, and lanes becomes [A, B].
		/// </summary>
		public virtual void ComputeSwimLanes(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup nodeLookup)
		{
			IObjectList descriptors = new ObjectList();
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				ILayerList layer = layers.GetLayer(i);
				ChainLink cell = layer.List.FirstCell;
				while (cell != null)
				{
					Vertex node = (Vertex)cell.Info;
					INodeDescriptor descriptor = nodeLookup.GetNodeInfo(node);
					SwimlaneLane lane = descriptor.SwimLaneDescriptor;
					if (lane != null)
					{
						descriptors.Add(lane);
					}
					cell = cell.GetPrevious();
				}
			}
			if (descriptors.Count > 0)
			{
				SwimlaneLane[] distinct = new SwimlaneLane[descriptors.Count];
				hasLanes = true;
				CollectionUtils.SortList(descriptors);
				int laneIndex = 0;
				SwimlaneLane previous = (SwimlaneLane)descriptors.GetElementAt(0);
				distinct[0] = previous;
				previous.SetComputedIndex(0);
				for (int j = 1; j < descriptors.Count; j++)
				{
					SwimlaneLane current = (SwimlaneLane)descriptors.GetElementAt(j);
					if (current.CompareTo(previous) > 0)
					{
						laneIndex++;
						distinct[laneIndex] = current;
					}
					current.SetComputedIndex(laneIndex);
					previous = current;
				}
				lanes = new SwimlaneLane[laneIndex + 1];
				Array.Copy(distinct, 0, lanes, 0, lanes.Length);
			}
		}

		/// <summary>
		/// Lane with the given computed index, or null when out of range or before any lanes were
		/// computed.
		/// </summary>
		internal virtual SwimlaneLane GetLaneDescriptor(int index)
		{
			if (lanes != null && index >= 0 && index < lanes.Length)
			{
				return lanes[index];
			}
			return null;
		}

		private sealed class LaneIndexComparer : IComparer
		{
			private readonly int[] laneIndices;

			public LaneIndexComparer(int[] laneIndices)
			{
				this.laneIndices = laneIndices;
			}

			/// <summary>
			/// Negative when x's lane index is lower; filled lane-less nodes can still hold -1.
			/// </summary>
			int IComparer.Compare(object x, object y)
			{
				return laneIndices[((Vertex)x).Index] - laneIndices[((Vertex)y).Index];
			}
		}
	}
}
