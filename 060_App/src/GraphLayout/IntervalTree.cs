/*
 * Indexes intervals for overlap queries during a sweep. The constructors build a fixed, balanced
 * tree over sorted endpoint values. Insert and Remove then place each interval at the highest node
 * whose split value it spans, and keep a sentinel at the end of each non-empty node list. Query
 * reports every stored interval overlapping a given one to a visitor. It goes left or right by
 * comparing against split values and uses the shared pendingNodes stack for branches it must
 * return to.
 */
using System;
using System.Text;
using App.Geometry;
using Collections;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class IntervalTree : IntervalSweep.IIntervalIndex
	{
		private IntervalNode root;

		private int nodeCount;

		private int nextNodeId;

		private int maxOverlap;

		/// <summary>
		/// upperSentinel's Start of +infinity sorts last in startSorted and stops the start scan in
		/// Query. lowerSentinel's End of -infinity sorts last in endSorted and stops the end scan.
		/// </summary>
		private static readonly IntervalSweep.SweepInterval upperSentinel;

		private static readonly IntervalSweep.SweepInterval lowerSentinel;

		private static readonly EndpointComparer startComparer;

		private static readonly EndpointComparer endComparer;

		private NodeStack pendingNodes;

		static IntervalTree()
		{
			IntervalTree.upperSentinel = new IntervalSweep.SweepInterval(double.PositiveInfinity, double.PositiveInfinity, null, -1);
			IntervalTree.lowerSentinel = new IntervalSweep.SweepInterval(double.NegativeInfinity, double.NegativeInfinity, null, -1);
			IntervalTree.startComparer = new EndpointComparer(true);
			IntervalTree.endComparer = new EndpointComparer(false);
		}

		public IntervalTree()
		{
			this.root = null;
			this.pendingNodes = new NodeStack();
			this.nodeCount = 0;
			// With -1, NextNodeId keeps returning -1.
			this.nextNodeId = -1;
			this.maxOverlap = 0;
		}

		/// <summary>
		/// Collects the Start and End of every event's interval, sorts them as doubles and builds
		/// the tree over them; if there are no endpoints, root stays null.
		/// </summary>
		public IntervalTree(ObjectLinkedList events)
		{
			ObjectSet endpoints = new ObjectSet();
			GraphAlgorithms.ICursor cursor = events.GetCursor();
			while (cursor.IsValid)
			{
				IntervalSweep.SweepInterval interval = ((IntervalSweep.SweepEvent)cursor.Current).GetInterval();
				endpoints.Add(interval.Start);
				endpoints.Add(interval.End);
				cursor.Advance();
			}
			double[] values = new double[endpoints.Count];
			IObjectIterator iterator = endpoints.GetIterator();
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = UtilityHelpers.ConvertToDouble((IConvertible)iterator.Next());
			}
			Array.Sort(values);
			endpoints = null;
			UtilityHelpers.DoNothing();
			this.nodeCount = 0;
			this.nextNodeId = 0;
			this.maxOverlap = 0;
			this.pendingNodes = new NodeStack();
			if (values.Length == 0)
			{
				this.root = null;
			}
			else
			{
				this.root = new IntervalNode();
				this.BuildNode(values, 0, values.Length, this.root);
			}
			values = null;
			UtilityHelpers.DoNothing();
		}

		public IntervalTree(double[] values)
		{
			this.nodeCount = 0;
			this.nextNodeId = 0;
			this.maxOverlap = 0;
			this.pendingNodes = new NodeStack();
			if (values.Length == 0)
			{
				this.root = null;
			}
			else
			{
				this.root = new IntervalNode();
				this.BuildNode(values, 0, values.Length, this.root);
			}
		}

		/// <summary>
		/// values must be sorted. A range of one value becomes a leaf with no lists. Otherwise
		/// split is the midpoint of values[middle] and values[middle+1]; the left child takes the
		/// first (count + 1) / 2 values and the right child the remaining count / 2. Example: count
		/// 5 from start 0 gives middle 2, a split between values[2] and values[3], 3 values on the
		/// left and 2 on the right.
		/// </summary>
		private void BuildNode(double[] values, int start, int count, IntervalNode node)
		{
			this.nodeCount++;
			if (count == 1)
			{
				node.splitValue = values[start];
			}
			else
			{
				int middle = start + (count - 1) / 2;
				double split = (values[middle] + values[middle + 1]) * 0.5;
				node.splitValue = split;
				node.startSorted = new SortedItemList(IntervalTree.startComparer);
				node.endSorted = new SortedItemList(IntervalTree.endComparer);
				node.leftChild = new IntervalNode();
				node.rightChild = new IntervalNode();
				this.BuildNode(values, start, (count + 1) / 2, node.leftChild);
				this.BuildNode(values, middle + 1, count / 2, node.rightChild);
			}
		}

		private int NextNodeId()
		{
			if (this.nextNodeId != -1)
			{
				this.nextNodeId++;
			}
			return this.nextNodeId;
		}

		/// <summary>
		/// The recorded count includes the node's upperSentinel, so one is subtracted.
		/// </summary>
		public virtual int MaxOverlap()
		{
			return this.maxOverlap - 1;
		}

		public virtual void Insert(IntervalSweep.SweepInterval interval)
		{
			IntervalNode node = this.FindNode(interval);
			node.AddInterval(interval);
			// The first real interval at a node brings in the sentinels that Query's scans depend
			// on.
			if (node.startSorted.Count == 1)
			{
				node.startSorted.TryInsert(IntervalTree.upperSentinel);
				node.endSorted.TryInsert(IntervalTree.lowerSentinel);
			}
			if (node.startSorted.Count > this.maxOverlap)
			{
				this.maxOverlap = node.startSorted.Count;
			}
		}

		public virtual void Remove(IntervalSweep.SweepInterval interval)
		{
			IntervalNode node = this.FindNode(interval);
			node.RemoveInterval(interval);
			// Only the sentinel is left, so both sentinels are taken out and the lists become
			// empty again.
			if (node.startSorted.Count == 1)
			{
				int index = node.startSorted.IndexOf(IntervalTree.upperSentinel);
				if (index >= 0)
				{
					node.startSorted.Remove(index);
				}
				index = node.endSorted.IndexOf(IntervalTree.lowerSentinel);
				if (index >= 0)
				{
					node.endSorted.Remove(index);
				}
			}
		}

		/// <summary>
		/// Descends while the interval lies wholly on one side of split and stops at the first node
		/// whose split lies within [Start, End]; root must be non-null.
		/// </summary>
		private IntervalNode FindNode(IntervalSweep.SweepInterval interval)
		{
			IntervalNode node = this.root;
			double split = node.splitValue;
			while (interval.End < split || interval.Start > split)
			{
				if (interval.End < split)
				{
					node = node.leftChild;
				}
				else
				{
					node = node.rightChild;
				}
				split = node.splitValue;
			}
			return node;
		}

		public virtual void Query(IntervalSweep.SweepInterval interval, IntervalSweep.IIntervalVisitor visitor)
		{
			double start = interval.Start;
			double end = interval.End;
			object payload = interval.Payload;
			IntervalNode node = this.root;
			while (node != null || !this.pendingNodes.IsEmpty())
			{
				if (node == null)
				{
					node = this.pendingNodes.Pop();
				}
				double split = node.splitValue;
				SortedItemList list;
				// The query lies left of split and every interval stored here contains split, so
				// an interval overlaps exactly when its Start <= end. startSorted is scanned from
				// the front until a larger Start or the upperSentinel stops the scan.
				if (end < split)
				{
					list = node.startSorted;
					if (list.Count > 0)
					{
						int index = 0;
						IntervalSweep.SweepInterval candidate = (IntervalSweep.SweepInterval)list.GetElementAt(0);
						while (end >= candidate.Start)
						{
							visitor.Report(payload, candidate.Payload);
							index++;
							candidate = (IntervalSweep.SweepInterval)list.GetElementAt(index);
						}
					}
					node = ((node.leftChild.startSorted != null) ? node.leftChild : null);
				}
				else if (start > split)
				{
					list = node.endSorted;
					if (list.Count > 0)
					{
						int index = 0;
						IntervalSweep.SweepInterval candidate = (IntervalSweep.SweepInterval)list.GetElementAt(0);
						while (start <= candidate.End)
						{
							visitor.Report(payload, candidate.Payload);
							index++;
							candidate = (IntervalSweep.SweepInterval)list.GetElementAt(index);
						}
					}
					node = ((node.rightChild.startSorted != null) ? node.rightChild : null);
				}
				else
				{
					list = node.startSorted;
					int index = 0;
					while (index < list.Count - 1)
					{
						IntervalSweep.SweepInterval candidate = (IntervalSweep.SweepInterval)list.GetElementAt(index);
						visitor.Report(payload, candidate.Payload);
						index++;
					}
					if (node.rightChild.startSorted != null)
					{
						this.pendingNodes.Push(node.rightChild);
					}
					node = ((node.leftChild.startSorted != null) ? node.leftChild : null);
				}
			}
		}

		/// <summary>
		/// Writes the subtree as node and edge records. A parentId of 0 writes no edge, which marks
		/// the root, and each child gets the next id from NextNodeId.
		/// </summary>
		private void WriteGraph(IntervalNode node, int nodeId, int parentId, StringBuilder nodes, StringBuilder edges)
		{
			nodes.Append(string.Concat(new object[]
			{
				"\tnode\n\t[\n\t\tid\t",
				nodeId,
				"\n\t\tlabel\t\"",
				node.ToString(),
				"\"\n\t]\n"
			}));
			if (parentId != 0)
			{
				edges.Append(string.Concat(new object[]
				{
					"\tedge\n\t[\n\t\tsource\t",
					parentId,
					"\n\t\ttarget\t",
					nodeId,
					"\n\t\tlabel\t\"\"\n\t]\n"
				}));
			}
			int currentId = nodeId;
			IntervalNode child = node.leftChild;
			if (child != null)
			{
				this.WriteGraph(child, this.NextNodeId(), currentId, nodes, edges);
			}
			child = node.rightChild;
			if (child != null)
			{
				this.WriteGraph(child, this.NextNodeId(), currentId, nodes, edges);
			}
		}
	}
}
