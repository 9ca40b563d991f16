/*
 * Describes one lane: a client object that orders it among other lanes, its width and inset
 * constraints, and the position, width and index computed for it. CompareTo uses the comparator if
 * one is set, else the client object's own IComparable. The constructors and the ClientObject
 * setter therefore insist that one of the two is available. The computed values are written only
 * through the internal setters.
 */
using GraphLayout;
using Collections;
using GraphAlgorithms;
namespace App.Grid.Layout
{
	internal class SwimlaneLane : global::System.IComparable
	{
		private object clientObject;

		private global::System.Collections.IComparer laneComparator;

		private double minimumLaneWidth;

		private double leftLaneInset;

		private double rightLaneInset;

		private double computedLaneWidth;

		private double computedLanePosition;

		private double laneTightness;

		/// <summary>
		/// Stays -1 until SetComputedIndex assigns an index; callers test it with &gt;= 0.
		/// </summary>
		private int computedLaneIndex = -1;

		private bool indexFixed = true;

		public SwimlaneLane(global::System.IComparable clientObject)
		{
			if (clientObject == null)
			{
				throw new global::System.ArgumentNullException();
			}
			this.clientObject = clientObject;
			laneComparator = null;
		}

		public SwimlaneLane(object clientObject, global::System.Collections.IComparer cmp)
		{
			if (clientObject == null)
			{
				throw new global::System.ArgumentNullException();
			}
			// A client object that is not IComparable can be ordered only through a comparator.
			if (!(clientObject is global::System.IComparable) && cmp == null)
			{
				throw new global::System.ArgumentNullException();
			}
			this.clientObject = clientObject;
			laneComparator = cmp;
		}

		public virtual bool IndexFixed
		{
			get
			{
				return indexFixed;
			}
			set
			{
				indexFixed = value;
			}
		}

		public virtual object ClientObject
		{
			get
			{
				return clientObject;
			}
			set
			{
				// The check uses the comparator already set, so set Comparator first before
				// switching to a non-comparable object.
				if (Comparator == null && !(value is global::System.IComparable))
				{
					throw new global::System.ArgumentException("Object must be Comparable if no comparator is set!");
				}
				clientObject = value;
			}
		}

		public virtual double LaneTightness
		{
			get
			{
				return laneTightness;
			}
			set
			{
				// Accepts values from 0 to 1 inclusive; NaN fails the second test and throws.
				if (!(value < 0.0) && value <= 1.0)
				{
					laneTightness = value;
					return;
				}
				throw new global::System.ArgumentException();
			}
		}

		public virtual global::System.Collections.IComparer Comparator
		{
			get
			{
				return laneComparator;
			}
			set
			{
				// Because null is rejected, a comparator cannot be cleared once set.
				if (value == null)
				{
					throw new global::System.ArgumentNullException();
				}
				laneComparator = value;
			}
		}

		public virtual double MinimumLaneWidth
		{
			get
			{
				return minimumLaneWidth;
			}
			set
			{
				if (value < 0.0)
				{
					throw new global::System.ArgumentException();
				}
				minimumLaneWidth = value;
			}
		}

		public virtual double LeftLaneInset
		{
			get
			{
				return leftLaneInset;
			}
			set
			{
				if (value < 0.0)
				{
					throw new global::System.ArgumentException();
				}
				leftLaneInset = value;
			}
		}

		public virtual double RightLaneInset
		{
			get
			{
				return rightLaneInset;
			}
			set
			{
				if (value < 0.0)
				{
					throw new global::System.ArgumentException();
				}
				rightLaneInset = value;
			}
		}

		public virtual double ComputedLanePosition
		{
			get
			{
				return computedLanePosition;
			}
		}

		public virtual double ComputedLaneWidth
		{
			get
			{
				return computedLaneWidth;
			}
		}

		public virtual int ComputedLaneIndex
		{
			get
			{
				return computedLaneIndex;
			}
		}

		internal virtual void SetComputedPosition(double value)
		{
			computedLanePosition = value;
		}

		internal virtual void SetComputedWidth(double value)
		{
			computedLaneWidth = value;
		}

		internal virtual void SetComputedIndex(int value)
		{
			computedLaneIndex = value;
		}

		public virtual int CompareTo(object o)
		{
			// Only this lane's comparator is used, and o must be a SwimlaneLane or the cast
			// throws.
			SwimlaneLane other = (SwimlaneLane)o;
			global::System.Collections.IComparer comparator = Comparator;
			if (comparator == null)
			{
				return ((global::System.IComparable)ClientObject).CompareTo(other.ClientObject);
			}
			return comparator.Compare(ClientObject, other.ClientObject);
		}
	}
}
