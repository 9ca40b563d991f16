using System.Text;
using GraphLayout;
using LayoutDirection = App.Maps.Direction;

namespace App.Maps
{
	/// <summary>
	/// Describes a possible port position: the directions at which an edge may start or end
	/// at a node, an optional fixed offset and the cost of using this candidate.
	/// </summary>
	internal class PortCandidate
	{
        /// <summary>
        /// Shared zero-cost candidates, indexed by the low eight bits of the direction mask, so 256
        /// slots cover every mask; filled lazily on first request.
        /// </summary>
        private static readonly PortCandidate[] zeroCostCandidates = new PortCandidate[256];
        /// <summary>
        /// Shared candidates with a cost of exactly 1, indexed the same way as the zero-cost table.
        /// </summary>
        private static readonly PortCandidate[] unitCostCandidates = new PortCandidate[256];

        private double xOffset;
        private double yOffset;
        private bool isFixed;

        private int directionMask;
        private double cost;

        /// <summary>
		/// Key under which the source port candidates of an edge are stored.
		/// </summary>
		public static readonly object SourceKey = "y.layout.PortCandidate.SOURCE_PCLIST_DPKEY";

		/// <summary>
		/// Key under which the target port candidates of an edge are stored.
		/// </summary>
		public static readonly object TargetKey = "y.layout.PortCandidate.TARGET_PCLIST_DPKEY";

		protected PortCandidate(double xOffset, double yOffset, bool @fixed, PortFlags directionMask, double cost)
		{
			this.xOffset = xOffset;
			this.yOffset = yOffset;
			isFixed = @fixed;
			// Only the low eight bits are kept, so bits above them never reach HasDirection,
			// Direction or the shared tables.
			this.directionMask = ((int)directionMask) & 0xFF;
			this.cost = cost;
		}

		protected PortCandidate(double xOffset, double yOffset, PortFlags directionMask)
			: this(xOffset, yOffset, true, directionMask, 0)
		{
		}

		protected PortCandidate(PortFlags directionMask)
			: this(0, 0, false, directionMask, 0)
		{
		}

		protected PortCandidate(PortFlags directionMask, double cost)
			: this(0, 0, false, directionMask, cost)
		{
		}

		/// <summary>
		/// Determines whether any of the given directions is set for this candidate.
		/// </summary>
		/// <param name="flags">the port direction to test</param>
		/// <returns>
		/// <code>true</code> when the <code>direction</code> is set,
		/// <code>false</code> otherwise
		/// </returns>
		public virtual bool HasDirection(PortFlags flags)
		{
			// True when at least one of the given bits is set, not all of them.
			return (directionMask & (int)flags) != 0;
		}

		/// <summary>
		/// Returns the direction candidates.
		/// </summary>
		/// <returns>the direction candidates</returns>
		/// <seealso cref="HasDirection(PortFlags)"/>
		public virtual PortFlags Direction
		{
			get { return (PortFlags)directionMask; }
		}

		/// <summary>
		/// Determines whether this port has a <em>fixed</em> location.
		/// </summary>
		/// <returns>
		/// <code>true</code> when this port has a <em>fixed</em> location.
		/// <code>false</code> otherwise.
		/// </returns>
		public virtual bool Fixed
		{
			get { return isFixed; }
		}

		/// <summary>
		/// Gets the port's <em>fixed</em> x-offset value.
		/// </summary>
		/// <remarks>
		/// This value should only be taken into consideration when
		/// <see cref="Fixed"></see>
		/// returns <code>true</code> .
		/// </remarks>
		/// <returns>the port's <em>fixed</em> x-offset representation</returns>
		/// <seealso cref="Fixed"/>
		/// <seealso cref="YOffset"/>
		public virtual double XOffset
		{
			get { return xOffset; }
		}

		/// <summary>
		/// Gets the port's <em>fixed</em> y-offset value.
		/// </summary>
		/// <remarks>
		/// This value should only be taken into consideration when
		/// <see cref="Fixed"></see>
		/// returns <code>true</code> .
		/// </remarks>
		/// <returns>the port's <em>fixed</em> y-offset representation</returns>
		/// <seealso cref="Fixed"/>
		/// <seealso cref="XOffset"/>
		public virtual double YOffset
		{
			get { return yOffset; }
		}

		/// <summary>
		/// Creates a free candidate instance for the given directions.
		/// </summary>
		/// <param name="flags">the preferred port direction.</param>
		/// <returns>the candidate instance.</returns>
		public static PortCandidate ForDirection(PortFlags flags)
		{
			return ForDirectionCost(flags, 0);
		}

		/// <summary>
		/// Creates a free candidate instance for the given directions and cost.
		/// Candidates with a cost of 0 or 1 are shared.
		/// </summary>
		/// <param name="flags">the preferred port direction.</param>
		/// <param name="candidateCost">the cost that is associated with this candidate.</param>
		/// <returns>the candidate instance.</returns>
		public static PortCandidate ForDirectionCost(PortFlags flags, double candidateCost)
		{
			// The mask is reduced to eight bits before indexing, so it always falls within the
			// 256-entry tables.
			int num = ((int)flags) & 0xFF;
			// Only costs of exactly 0 or 1 are shared; any other cost, including negative or NaN,
			// gets a fresh instance each call.
			if (candidateCost == 0)
			{
				PortCandidate @class = zeroCostCandidates[num];
				if (@class == null)
				{
					@class = new PortCandidate(flags);
					zeroCostCandidates[num] = @class;
				}
				return @class;
			}
			if (candidateCost == 1)
			{
				PortCandidate class2 = unitCostCandidates[num];
				if (class2 == null)
				{
					class2 = new PortCandidate(flags);
					// Cost is set after construction because the shared instance is built through
					// the zero-cost constructor.
					class2.cost = 1;
					unitCostCandidates[num] = class2;
				}
				return class2;
			}
			return new PortCandidate(flags, candidateCost);
		}

		/// <summary>
		/// Creates a candidate instance that has a fixed position at the node border.
		/// </summary>
		/// <param name="x">the x offset for the candidate.</param>
		/// <param name="y">the y offset for the candidate.</param>
		/// <param name="flags">the port direction.</param>
		/// <returns>the candidate instance.</returns>
		public static PortCandidate AtOffset(double x, double y, PortFlags flags)
		{
			return AtOffsetWithCost(x, y, flags, 0d);
		}

		/// <summary>
		/// Creates a candidate instance that has a fixed position at the node border.
		/// </summary>
		/// <param name="x">the x offset for the candidate.</param>
		/// <param name="y">the y offset for the candidate.</param>
		/// <param name="flags">the port direction.</param>
		/// <param name="candidateCost">the cost that is associated with this candidate.</param>
		/// <returns>the candidate instance.</returns>
		public static PortCandidate AtOffsetWithCost(double x, double y, PortFlags flags, double candidateCost)
		{
			return new PortCandidate(x, y, true, flags, candidateCost);
		}

		/// <summary>
		/// Creates a candidate instance from the supplied side indicator.
		/// </summary>
		/// <param name="side">the side indicator.</param>
		/// <returns>the candidate instance.</returns>
		public static PortCandidate ForSide(PortSide side)
		{
			// An any-side indicator maps to the four low direction bits together; any other side
			// value is cast straight to a direction mask.
			if (side.AtAnySide)
			{
				return ForDirection(PortFlags.Sublayouter | PortFlags.SubLayoutOrient | PortFlags.AutoOrientNodes | PortFlags.SwimLaneLayouter);
			}
			return ForDirection((PortFlags) side.Side);
		}

		/// <summary>
		/// Returns the hash code of this candidate.
		/// </summary>
		/// <returns>the hash code of the candidate.</returns>
		public override int GetHashCode()
		{
			// The three doubles are added as raw bit patterns and the sum is truncated to int, so
			// equal candidates hash alike while the top bits of each pattern are dropped.
			return (isFixed ? 4096 : 0) + directionMask + (int) (UtilityHelpers.ReinterpretDoubleAsLong(cost) + UtilityHelpers.ReinterpretDoubleAsLong(xOffset) + UtilityHelpers.ReinterpretDoubleAsLong(yOffset));
		}

		/// <summary>
		/// Returns the side that corresponds to the directions and the fixed state of this candidate.
		/// </summary>
		/// <returns>a side instance</returns>
		public virtual PortSide GetSide()
		{
			// Bits 16, 32, 64 and 128 map to fixed sides, and 1, 2, 4 or 8 map to the side of the
			// same value; a mask with several bits set falls through to the any-side result.
			switch (directionMask)
			{
				case 16:
					return PortSide.ForSideStrength(SideKind.South, Fixed);
				case 64:
					return PortSide.ForSideStrength(SideKind.East, Fixed);
				case 128:
					return PortSide.ForSideStrength(SideKind.West, Fixed);
				case 32:
					return PortSide.ForSideStrength(SideKind.North, Fixed);
				case 1:
				case 2:
				case 4:
				case 8:
					return PortSide.ForSideStrength((SideKind) directionMask, Fixed);
			}
			return PortSide.ForSideStrength(SideKind.Any, Fixed);
		}

		/// <summary>
		/// Same mapping as GetSide, applied to the mask after RotateDirection for the given layout
		/// direction.
		/// </summary>
		public virtual PortSide GetSideFor(Direction direction)
		{
			int rotated = (int) RotateDirection(direction);
			switch (rotated)
			{
				case 16:
					return PortSide.ForSideStrength(SideKind.South, Fixed);
				case 64:
					return PortSide.ForSideStrength(SideKind.East, Fixed);
				case 128:
					return PortSide.ForSideStrength(SideKind.West, Fixed);
				case 32:
					return PortSide.ForSideStrength(SideKind.North, Fixed);
				case 1:
				case 2:
				case 4:
				case 8:
					return PortSide.ForSideStrength((SideKind) rotated, Fixed);
			}
			return PortSide.ForSideStrength(SideKind.Any, Fixed);
		}

		public override bool Equals(object @object)
		{
			if (this == @object)
			{
				return true;
			}
			if (!(@object is PortCandidate))
			{
				return false;
			}
			// Exact type match is required, so a subclass instance never equals a base instance
			// with the same fields.
			if (@object.GetType() != GetType())
			{
				return false;
			}
			PortCandidate @class = (PortCandidate) @object;
			return @class.isFixed == isFixed && @class.xOffset == xOffset && @class.cost == cost &&
				   @class.yOffset == yOffset && @class.directionMask == directionMask;
		}

		/// <summary>
		/// Returns the cost value of this port candidate.
		/// </summary>
		/// <returns>the cost value of this port candidate</returns>
		public virtual double Cost
		{
			get { return cost; }
		}

		/// <summary>
		/// Only the four low bits are rotated; the upper four bits pass through unchanged, and the
		/// default case returns the mask as is.
		/// </summary>
		public virtual PortFlags RotateDirection(Direction direction)
		{
			switch (direction)
			{
				case LayoutDirection.FlowLeftToRight:
					{
						// Each pair maps a source bit to a target bit, so with this table a mask
						// of 1 becomes 4 and a mask of 5 (1|4) becomes 6 (4|2).
						int[][] sideMap = new int[][]
							                   {new int[]{1, 4}, new int[]{4, 2}, new int[]{2, 8}, new int[]{8, 1}};
						int flags = (int) Direction;
						int sides = flags & 15;
						// Masking with -16 keeps every bit from 16 upward so they can be ORed back
						// after rotation.
						flags &= -16;
						int rotated = 0;
						for (int i = 0; i < sideMap.Length; i++)
						{
							int fromSide = sideMap[i][0];
							int toSide = sideMap[i][1];
							if ((sides & fromSide) == fromSide)
							{
								rotated |= toSide;
							}
						}
						return (PortFlags) (flags | rotated);
					}
				case LayoutDirection.FlowBottomUp:
					{
						int[][] sideMap = new int[][]
							                    {new int[]{1, 2}, new int[]{4, 4}, new int[]{2, 1}, new int[]{8, 8}};
						int flags = (int) Direction;
						int sides = flags & 15;
						flags &= -16;
						int rotated = 0;
						for (int j = 0; j < sideMap.Length; j++)
						{
							int fromSide = sideMap[j][0];
							int toSide = sideMap[j][1];
							if ((sides & fromSide) == fromSide)
							{
								rotated |= toSide;
							}
						}
						return (PortFlags) (flags | rotated);
					}
				case LayoutDirection.RightToLeft:
					{
						int[][] sideMap = new int[][]
							                    {new int[]{1, 8}, new int[]{8, 2}, new int[]{2, 4}, new int[]{4, 1}};
						int flags = (int) Direction;
						int sides = flags & 15;
						flags &= -16;
						int rotated = 0;
						for (int k = 0; k < sideMap.Length; k++)
						{
							int fromSide = sideMap[k][0];
							int toSide = sideMap[k][1];
							if ((sides & fromSide) == fromSide)
							{
								rotated |= toSide;
							}
						}
						return (PortFlags) (flags | rotated);
					}
				default:
					return Direction;
			}
		}

		public virtual double GetXOffsetFlagged(Direction direction, GroupFlags groupFlags)
		{
			switch (direction)
			{
				case LayoutDirection.FlowLeftToRight:
					// In this direction the x offset comes from the y offset; its sign depends on
					// the Node flag of the group flags.
					if ((groupFlags & GroupFlags.Node) != 0)
					{
						return YOffset;
					}
					return -YOffset;
				case LayoutDirection.FlowBottomUp:
					return XOffset;
				case LayoutDirection.RightToLeft:
					// Either the Node or the Port flag negates the y offset used as the x offset here.
					if ((groupFlags & (GroupFlags.Node | GroupFlags.Port)) != 0)
					{
						return -YOffset;
					}
					return YOffset;
			}
			return XOffset;
		}

		public virtual double GetYOffsetFlagged(Direction direction, GroupFlags groupFlags)
		{
			switch (direction)
			{
				case LayoutDirection.FlowLeftToRight:
					return XOffset;
				case LayoutDirection.FlowBottomUp:
					// The y offset is negated here, as in GetYOffsetAt, unless the Port flag is set.
					if ((groupFlags & GroupFlags.Port) != 0)
					{
						return YOffset;
					}
					return -YOffset;
				case LayoutDirection.RightToLeft:
					return -XOffset;
			}
			return YOffset;
		}

		/// <summary>
		/// Unlike the flagged variant, the signs here depend only on the direction: for example,
		/// offsets (3, 5) become x = -5, y = 3 under FlowLeftToRight.
		/// </summary>
		public virtual double GetXOffsetAt(Direction direction)
		{
			switch (direction)
			{
				case LayoutDirection.FlowLeftToRight:
					return -YOffset;
				case LayoutDirection.FlowBottomUp:
					return XOffset;
				case LayoutDirection.RightToLeft:
					return YOffset;
			}
			return XOffset;
		}

		public virtual double GetYOffsetAt(Direction direction)
		{
			switch (direction)
			{
				case LayoutDirection.FlowLeftToRight:
					return XOffset;
				case LayoutDirection.FlowBottomUp:
					return -YOffset;
				case LayoutDirection.RightToLeft:
					return -XOffset;
			}
			return YOffset;
		}

		public override string ToString()
		{
			var stringBuilder = new StringBuilder(50);
			stringBuilder.Append("PortCandidate(");
			stringBuilder.Append('(')
				.Append(xOffset)
				.Append(':')
				.Append(yOffset)
				.Append(')');
			if (isFixed)
			{
				stringBuilder.Append("[fixed]");
			}
			else
			{
				stringBuilder.Append("[free]");
			}
			if (HasDirection(PortFlags.Sublayouter))
			{
				stringBuilder.Append(" NORTH");
			}
			if (HasDirection(PortFlags.SubLayoutOrient))
			{
				stringBuilder.Append(" EAST");
			}
			if (HasDirection(PortFlags.SwimLaneLayouter))
			{
				stringBuilder.Append(" SOUTH");
			}
			if (HasDirection(PortFlags.AutoOrientNodes))
			{
				stringBuilder.Append(" WEST");
			}
			if (HasDirection(PortFlags.SubLayouter))
			{
				stringBuilder.Append(" AGAINST_THE_FLOW");
			}
			if (HasDirection(PortFlags.TreeLayouter))
			{
				stringBuilder.Append(" WITH_THE_FLOW");
			}
			if (HasDirection(PortFlags.Ports))
			{
				stringBuilder.Append(" LEFT_IN_FLOW");
			}
			if (HasDirection(PortFlags.Labels))
			{
				stringBuilder.Append(" RIGHT_IN_FLOW");
			}
			stringBuilder.Append(", cost=");
			stringBuilder.Append(cost);
			stringBuilder.Append(')');
			return stringBuilder.ToString();
		}
	}
}
