/*
 * Forms one node of an interval tree. splitValue divides the axis, and every interval stored at
 * the node is kept twice: in startSorted by ascending Start and in endSorted by descending End. A
 * query can then scan the intervals from either end in order. Leaves carry no lists.
 */
using System;
using System.Text;
using App.Geometry;

namespace GraphLayout
{
	internal class IntervalNode
	{
		protected internal double splitValue;

		protected internal SortedItemList startSorted;

		protected internal SortedItemList endSorted;

		protected internal IntervalNode leftChild;

		protected internal IntervalNode rightChild;

		public IntervalNode()
		{
			this.splitValue = 0.0;
			this.startSorted = null;
			this.endSorted = null;
			this.leftChild = null;
			this.rightChild = null;
		}

		/// <summary>
		/// With isLeaf false both lists are created. A leaf keeps them null, which IntervalTree
		/// uses to tell leaves apart.
		/// </summary>
		public IntervalNode(double splitValue, bool isLeaf) : this()
		{
			this.splitValue = splitValue;
			if (!isLeaf)
			{
				this.startSorted = new SortedItemList(new EndpointComparer(true));
				this.endSorted = new SortedItemList(new EndpointComparer(false));
			}
		}

		public virtual double SplitValue()
		{
			return this.splitValue;
		}

		public virtual void SplitValue(double value)
		{
			this.splitValue = value;
		}

		public virtual IntervalNode Left()
		{
			return this.leftChild;
		}

		public virtual void Left(IntervalNode node)
		{
			this.leftChild = node;
		}

		public virtual IntervalNode Right()
		{
			return this.rightChild;
		}

		public virtual void Right(IntervalNode node)
		{
			this.rightChild = node;
		}

		public virtual SortedItemList StartSorted()
		{
			return this.startSorted;
		}

		public virtual void StartSorted(SortedItemList list)
		{
			this.startSorted = list;
		}

		public virtual SortedItemList EndSorted()
		{
			return this.endSorted;
		}

		public virtual void EndSorted(SortedItemList list)
		{
			this.endSorted = list;
		}

		/// <summary>
		/// Both inserts always run. The result is false if either list already held an entry
		/// comparing equal, in which case the two lists can end up holding different entries.
		/// </summary>
		public virtual bool AddInterval(IntervalSweep.SweepInterval interval)
		{
			bool result = true;
			bool addedToStart = this.startSorted.TryInsert(interval);
			bool addedToEnd = this.endSorted.TryInsert(interval);
			if (!addedToStart || !addedToEnd)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Each list is searched on its own. A false result means the interval was missing from at
		/// least one list, though it is still removed from the other.
		/// </summary>
		public virtual bool RemoveInterval(IntervalSweep.SweepInterval interval)
		{
			bool result = true;
			int index = this.startSorted.IndexOf(interval);
			bool removedFromStart;
			if (removedFromStart = (index >= 0))
			{
				this.startSorted.Remove(index);
			}
			index = this.endSorted.IndexOf(interval);
			bool removedFromEnd;
			if (removedFromEnd = (index >= 0))
			{
				this.endSorted.Remove(index);
			}
			if (!removedFromStart || !removedFromEnd)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Renders an SV line with the split value, an IL line for startSorted and an IR line for
		/// endSorted, writing each interval as [Start,End]; a null list prints as empty.
		/// </summary>
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("SV:  ").Append(this.SplitValue()).Append("\n");
			stringBuilder.Append("IL:  ");
			SortedItemList list = this.StartSorted();
			if (list != null)
			{
				for (int i = 0; i < list.Count; i++)
				{
					IntervalSweep.SweepInterval interval = (IntervalSweep.SweepInterval)list.GetElementAt(i);
					stringBuilder.Append(string.Concat(new object[]
					{
						"[",
						interval.Start,
						",",
						interval.End,
						"], "
					}));
				}
				// Cuts the ", " left after the last entry.
				stringBuilder.Length -= 2;
				stringBuilder.Append("\n");
			}
			else
			{
				stringBuilder.Append("empty\n");
			}
			stringBuilder.Append("IR:  ");
			list = this.EndSorted();
			if (list != null)
			{
				for (int j = 0; j < list.Count; j++)
				{
					IntervalSweep.SweepInterval interval = (IntervalSweep.SweepInterval)list.GetElementAt(j);
					stringBuilder.Append(string.Concat(new object[]
					{
						"[",
						interval.Start,
						",",
						interval.End,
						"], "
					}));
				}
				stringBuilder.Length -= 2;
			}
			else
			{
				stringBuilder.Append("empty");
			}
			return stringBuilder.ToString();
		}
	}
}
