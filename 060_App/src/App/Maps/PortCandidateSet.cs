using System.Collections;
using Collections;
using GraphAlgorithms;
using GraphLayout;

namespace App.Maps
{
	using System;

	/// <summary>
	/// A set of port candidates, each available for a given number of connections.
	/// </summary>
	internal class PortCandidateSet
	{
	    /// <summary>
		/// A data provider key that binds a port candidate set to a single graph element.
		/// </summary>
		public static readonly object DpKey = "y.layout.PortCandidateSet.DP_KEY";

		/// <summary>
		/// Sorts entries by descending cost, so the cheapest entry ends up last in the list.
		/// </summary>
		internal static readonly IComparer CostOrder = new CostComparer();

		private IObjectList entries;
		private long totalConnections;


		/// <summary>
		/// Instantiates a new port candidate set.
		/// </summary>
		public PortCandidateSet()
		{
			entries = new ObjectList();
        }

		/// <summary>
		/// Adds a candidate to the set with a single connection.
		/// </summary>
		/// <param name="candidate">the port candidate to be added.</param>
		/// <seealso cref="Add(PortCandidate, int)"/>
		public virtual void Add(PortCandidate candidate)
		{
			Add(candidate, 1);
		}

		/// <summary>
		/// Adds a candidate multiple times to the set.
		/// </summary>
		/// <remarks>
		/// The available connections to a candidate is defined by the amount of times
		/// the candidate was added to the set.
		/// </remarks>
		/// <param name="candidate">the port candidate to be added.</param>
		/// <param name="connections">the number of connections to this candidate.</param>
		/// <seealso cref="ConnectionCount"/>
		public virtual void Add(PortCandidate candidate, int connections)
		{
			// Zero or negative connection counts are ignored and add no entry.
			if (connections <= 0)
			{
				return;
			}
			// The running total is a long so repeated large additions do not overflow;
			// ConnectionCount caps it at int.MaxValue.
			totalConnections += connections;
			entries.Add(new Entry(candidate, connections));
		}

		/// <summary>
		/// Gets the number of connections that are available to all candidates
		/// of this set.
		/// </summary>
		public virtual int ConnectionCount
		{
			get
			{
				if (totalConnections <= 2147483647L)
				{
					return (int)totalConnections;
				}

                return int.MaxValue;
			}
		}

		/// <summary>
		/// Removes the specified entry from this set.
		/// </summary>
		/// <remarks>
		/// This method affects only this port candidate set. Selectors already
		/// returned by <see cref="CreateSelector"/> remain unchanged.
		/// </remarks>
		/// <param name="entry">the entry to be removed.</param>
		public virtual void Remove(IEntry entry)
		{
			int index = entries.IndexOf(entry);
			if (index < 0)
			{
				return;
			}
			// The total connection count is left unchanged when an entry is removed.
			entries.Remove(index);
		}

		/// <summary>
		/// Iterates over all entries of this set.
		/// </summary>
		public virtual IObjectIterator Entries
		{
			get
			{
				return entries.GetIterator();
			}
		}

		/// <summary>
		/// Creates a selector over a copy of all entries, ordered by cost.
		/// </summary>
		/// <remarks>
		/// Each entry can be taken from the selector as many times as its connections allow.
		/// </remarks>
		/// <returns>a selector of this port candidate set</returns>
		public virtual ICandidateSelector CreateSelector()
		{
			// The selector copies each entry, so taking connections from it never changes the
			// remaining counts held in this set.
			return new CandidateSelector(this, entries);
		}

		protected internal virtual double ComputeCost(IEntry entry, Edge edge, bool firstCall, double coordForAnyDirection, double coordForBestTarget)
		{
			var x = entry.PortCandidate.Cost;
			if (entry.PortCandidate.Fixed)
			{
				return x;
			}
		    return x;
		}

		/// <summary>
		/// Negated so that TakeForDirection, which keeps the highest value, picks the lowest cost.
		/// </summary>
		protected internal virtual double ComputeReverseCost(IEntry entry, Edge edge, bool firstCall)
		{
			var x = entry.PortCandidate.Cost;
			return -x;
		}

		public interface ICandidateSelector
		{
			IEntry TakeForDirectionByCost(Edge edge, bool firstCall, double coordForAnyDirection, double coordForBestTarget, int directionMask);

			IEntry TakeForDirection(Edge edge, bool firstCall, int directionMask);

			IEntry TakeNext();
		}

		public interface IEntry
		{
			PortCandidate PortCandidate { get; }

			int Connections { get; }
		}

		#region Implementation Classes

		internal sealed class CostComparer : IComparer
		{
			int IComparer.Compare(object x, object y)
			{
				var first = (Entry) x;
				var second = (Entry) y;
				var num = second.PortCandidate.Cost - first.PortCandidate.Cost;
				if (num > 0)
				{
					return 1;
				}
				if (num < 0)
				{
					return -1;
				}
				return 0;
			}
		}

		internal sealed class Entry : IEntry
		{
			internal PortCandidate candidate;

		    internal int initialConnections;

		    internal Entry(PortCandidate candidate, int connections)
		    {
		        this.candidate = candidate;
		        this.remainingConnections = connections;
		        this.initialConnections = connections;
		    }

		    /// <summary>
		    /// The copy starts both its remaining and initial counts from the other entry's
		    /// remaining count.
		    /// </summary>
		    public Entry(Entry other)
		        : this(other.candidate, other.remainingConnections)
		    {
		    }

		    public int Connections
		    {
		        // Reports the count the entry was created with, not how many are still left.
		        get { return this.initialConnections; }
		    }

		    public PortCandidate PortCandidate
		    {
		        get { return this.candidate; }
		    }

		    public override string ToString()
		    {
		        return string.Concat(new object[]
		                             {
		                                 "PortCandidateSet.Entry(candidate=",
		                                 this.candidate,
		                                 ", connections=",
		                                 this.initialConnections,
		                                 ')'
		                             });
		    }

		    internal int remainingConnections;
		}

		internal sealed class CandidateSelector : ICandidateSelector
		{
            internal ObjectLinkedList candidates;

            private readonly PortCandidateSet owner;

            internal CandidateSelector(PortCandidateSet owner, IObjectCollection source)
            {
                this.owner = owner;
                this.candidates = new ObjectLinkedList();
                IObjectIterator enumerator = source.GetIterator();
                while (enumerator.HasNext)
                {
                    Entry @class = (Entry)enumerator.Next();
                    // Entries are copied so that selectors stay independent of each other and of
                    // the set.
                    this.candidates.Add(new Entry(@class));
                }

                // After sorting, the cheapest entry is last; traversal through GetPrevious is over
                // this ordering.
                this.candidates.SortWith(PortCandidateSet.CostOrder);
            }

            public IEntry TakeNext()
        {
            if (this.candidates.Empty)
            {
                throw new InvalidOperationException("No candidates left");
            }

            var entry = (Entry)this.candidates.First;
            var num = entry.remainingConnections - 1;
            entry.remainingConnections = num;
            // An entry leaves the selector once its last connection is taken.
            if (num <= 0)
            {
                this.candidates.RemoveCell(this.candidates.FirstCell);
            }

            return entry;
        }

        public IEntry TakeForDirection(Edge edge, bool firstCall, int directionMask)
        {
            if (this.candidates.Empty)
            {
                throw new InvalidOperationException("No candidates left");
            }

            ChainLink best = null;
            var bestCost = double.MinValue;
            // Walks the cells through GetPrevious; among matching entries the first one with the
            // highest reverse cost wins ties.
            for (ChainLink cell = this.candidates.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                var entry = (Entry)cell.Info;
                if (entry.candidate.HasDirection((PortFlags)directionMask))
                {
                    var cost = this.owner.ComputeReverseCost(entry, edge, firstCall);
                    if (cost > bestCost)
                    {
                        bestCost = cost;
                        best = cell;
                    }
                }
            }

            if (best == null)
            {
                // Also thrown when entries remain but none has any of the requested direction
                // bits.
                throw new InvalidOperationException("No candidates left");
            }

            var chosen = (Entry)best.Info;
            var remaining = chosen.remainingConnections - 1;
            chosen.remainingConnections = remaining;
            if (remaining <= 0)
            {
                this.candidates.RemoveCell(best);
            }

            return chosen;
        }

        public IEntry TakeForDirectionByCost(Edge edge, bool firstCall, double coordForAnyDirection, double coordForBestTarget, int directionMask)
        {
            if (this.candidates.Empty)
            {
                throw new InvalidOperationException("No candidates left");
            }

            ChainLink best = null;
            var bestCost = double.MaxValue;
            var cell = this.candidates.FirstCell;
            while (cell != null)
            {
                var entry = (Entry)cell.Info;
                if (entry.candidate.HasDirection((PortFlags)directionMask))
                {
                    var cost = this.owner.ComputeCost(entry, edge, firstCall, coordForAnyDirection, coordForBestTarget);
                    // A cost of zero or less ends the search at once and takes that entry;
                    // otherwise the smallest positive cost wins.
                    if (cost > 0.0)
                    {
                        if (cost < bestCost)
                        {
                            bestCost = cost;
                            best = cell;
                        }
                    }
                    else
                    {
                        best = cell;
                        break;
                    }
                }

                cell = cell.GetPrevious();
            }

            if (best == null)
            {
                throw new InvalidOperationException("No candidates left");
            }

            var chosen = (Entry)best.Info;
            var remaining = chosen.remainingConnections - 1;
            chosen.remainingConnections = remaining;
            if (remaining <= 0)
            {
                this.candidates.RemoveCell(best);
            }

            return chosen;
        }
    }

    #endregion
    }
}
