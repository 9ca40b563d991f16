/*
 * Holds a kind code, a payload object, a rank and a tag, all fixed at construction, along with a
 * priority that can be changed later but never falls below 1.
 */
using App.Grid.Layout;

namespace GraphLayout
{
	internal class EntryWithPriority : IPriorityHolder
	{
		public const sbyte Offset0 = 0;

		public const sbyte OffsetMinus1 = -1;

		public const sbyte Offset1 = 1;

		public const sbyte Offset2 = 2;

		public const sbyte OffsetMinus2 = -2;

		private object payload;

		private int rank;

		private sbyte kind;

		private int tag;

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int GetTag()
		{
			return this.tag;
		}

		/// <summary>
		/// Values below 1 are stored as 1; setting 0 or -4 both give 1.
		/// </summary>
		public virtual int Priority
		{
			get
			{
				return this.priority;
			}
			set
			{
				if (value < 1)
				{
					this.priority = 1;
					return;
				}
				this.priority = value;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual sbyte GetKind()
		{
			return this.kind;
		}

		/// <summary>
		/// Tag defaults to 0.
		/// </summary>
		public EntryWithPriority(sbyte kind, object payload, int rank) : this(kind, payload, rank, 0)
		{
		}

		/// <summary>
		/// Starts at 1, so an entry whose priority is never set already meets the setter's lower
		/// bound.
		/// </summary>
		private int priority = 1;

		public EntryWithPriority(sbyte kind, object payload, int rank, int tag)
		{
			this.payload = payload;
			this.rank = rank;
			this.kind = kind;
			this.tag = tag;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual object GetPayload()
		{
			return this.payload;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int GetRank()
		{
			return this.rank;
		}
	}
}
