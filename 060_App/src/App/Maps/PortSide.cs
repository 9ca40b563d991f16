using GraphAlgorithms;

namespace App.Maps
{
	using System;

	/// <summary>
	/// Describes the side of a node at which a port lies, optionally marked as strong.
	/// </summary>
	/// <remarks>
	/// The factory methods return the same instance for identical parameters.
	/// </remarks>
	internal class PortSide
	{
        /// <summary>
        /// Shared instances handed out by ForSideStrength; the factory never returns other PortSide
        /// objects.
        /// </summary>
        private static readonly PortSide anySide = new PortSide(SideKind.Any, false);
        private static readonly PortSide northSide = new PortSide(SideKind.North, false);
        private static readonly PortSide southSide = new PortSide(SideKind.South, false);
        private static readonly PortSide eastSide = new PortSide(SideKind.East, false);
        private static readonly PortSide westSide = new PortSide(SideKind.West, false);
        private static readonly PortSide anySideStrong = new PortSide(SideKind.Any, true);
        private static readonly PortSide eastSideStrong = new PortSide(SideKind.East, true);
        private static readonly PortSide westSideStrong = new PortSide(SideKind.West, true);
        private static readonly PortSide northSideStrong = new PortSide(SideKind.North, true);
        private static readonly PortSide southSideStrong = new PortSide(SideKind.South, true);

        private sbyte sideValue;
        private bool isStrong;

        [Obsolete("Use the factory method")]
		public PortSide() : this(SideKind.Any)
		{
		}

		[Obsolete("Use the factory method")]
		public PortSide(SideKind side)
		{
			sideValue = (sbyte) side;
		}

		[Obsolete("Use the factory method")]
		public PortSide(SideKind side, bool strong) : this(side)
		{
			isStrong = strong;
		}

		/// <summary>
		/// Specifies whether this port assigment has strong requirements regarding the port location.
		/// </summary>
		public virtual bool Strong
		{
			get { return isStrong; }
		}

		/// <summary>
		/// Returns the side indicator.
		/// </summary>
		/// <returns>the side</returns>
		public virtual SideKind Side
		{
			get { return (SideKind) sideValue; }
		}

		/// <summary>
		/// Returns whether and only if this object represents the north.
		/// </summary>
		/// <returns>true if this object represents the north, false otherwise</returns>
		public virtual bool AtNorth
		{
			get { return sideValue == 1; }
		}

		/// <summary>
		/// Returns whether and only if this object represents the south.
		/// </summary>
		/// <returns>true if this object represents the south, false otherwise</returns>
		public virtual bool AtSouth
		{
			get { return sideValue == 2; }
		}

		/// <summary>
		/// Returns whether and only if this object represents the east.
		/// </summary>
		/// <returns>true if this object represents the east, false otherwise</returns>
		public virtual bool AtEast
		{
			get { return sideValue == 4; }
		}

		/// <summary>
		/// Returns whether and only if this object represents the west.
		/// </summary>
		/// <returns>true if this object represents the west, false otherwise</returns>
		public virtual bool AtWest
		{
			get { return sideValue == 8; }
		}

		/// <summary>
		/// Returns whether and only if this object represents any side.
		/// </summary>
		/// <returns>true if this object represents the any side, false otherwise</returns>
		public virtual bool AtAnySide
		{
			get { return sideValue == 0; }
		}

        /// <summary>
        /// Determines whether a source or target side constraint is stored for the edge.
        /// </summary>
        /// <param name="graph">the graph structure to query</param>
        /// <param name="edge">the element to query</param>
        /// <returns>
        /// true when a constraint is stored, i.e. neither null nor a weak any side, false otherwise
        /// </returns>
        public static bool HasConstraint(LayoutGraph graph, Edge edge)
        {
            if (!HasSourceConstraint(graph, edge))
            {
                return HasTargetConstraint(graph, edge);
            }

            return true;
        }

        /// <summary>
        /// Determines whether a source side constraint is stored for the edge.
        /// </summary>
        /// <param name="graph">the graph structure to query</param>
        /// <param name="edge">the element to query</param>
        /// <returns>
        /// true when a source constraint is stored, i.e. neither null nor a weak any side, false otherwise
        /// </returns>
        public static bool HasSourceConstraint(LayoutGraph graph, Edge edge)
        {
            var side = GetSourceConstraint(graph, edge);
            if (side != null)
            {
                // A weak any-side value counts as no constraint, while a strong any-side value
                // does count.
                if (side.sideValue == 0)
                {
                    return side.isStrong;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether a target side constraint is stored for the edge.
        /// </summary>
        /// <param name="graph">the graph structure to query</param>
        /// <param name="edge">the element to query</param>
        /// <returns>
        /// true when a target constraint is stored, i.e. neither null nor a weak any side, false otherwise
        /// </returns>
        public static bool HasTargetConstraint(LayoutGraph graph, Edge edge)
        {
            var side = GetTargetConstraint(graph, edge);
            if (side != null)
            {
                if (side.sideValue == 0)
                {
                    return side.isStrong;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the source side stored for the edge.
        /// </summary>
        /// <param name="graph">the graph structure to query</param>
        /// <param name="edge">the element to query</param>
        /// <returns>
        /// the side stored under the source port constraint key,
        /// or <code>null</code> if no such data provider exists
        /// </returns>
        public static PortSide GetSourceConstraint(LayoutGraph graph, Edge edge)
        {
            // Returns null when the graph has no provider under the source key; a provider may
            // still hold null for this edge.
            var value = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintKey);
            if (value == null)
            {
                return null;
            }

            return (PortSide) value.GetValue(edge);
        }

        /// <summary>
        /// Returns the target side stored for the edge.
        /// </summary>
        /// <param name="graph">the graph structure to query</param>
        /// <param name="edge">the element to query</param>
        /// <returns>
        /// the side stored under the target port constraint key,
        /// or <code>null</code> if no such data provider exists
        /// </returns>
        public static PortSide GetTargetConstraint(LayoutGraph graph, Edge edge)
        {
            var value = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintKey);
            if (value == null)
            {
                return null;
            }

            return (PortSide) value.GetValue(edge);
        }

        /// <summary>
        /// Returns the weak side instance for the given side.
        /// </summary>
        /// <param name="side">the side</param>
        /// <returns>the shared instance, or <code>null</code> for an unknown side</returns>
        public static PortSide ForSide(SideKind side)
        {
            return ForSideStrength(side, false);
        }

        public override int GetHashCode()
        {
            if (!isStrong)
            {
                return sideValue;
            }

            // Strong sides are offset by 1024 so they never share a hash with a weak side.
            return 1024 + sideValue;
        }

        public override bool Equals(object @object)
        {
            if (this == @object)
            {
                return true;
            }
            if (!(@object is PortSide))
            {
                return false;
            }
            if (@object.GetType() != GetType())
            {
                return false;
            }
            var side = (PortSide) @object;
            return side.isStrong == isStrong && side.sideValue == sideValue;
        }

        public static PortSide ForSideStrength(SideKind side, bool strong)
        {
            if (strong)
            {
                switch (side)
                {
                    case SideKind.Any:
                        return anySideStrong;
                    case SideKind.North:
                        return northSideStrong;
                    case SideKind.South:
                        return southSideStrong;
                    case SideKind.East:
                        return eastSideStrong;
                    case SideKind.West:
                        return westSideStrong;
                }
            }
            else
            {
                switch (side)
                {
                    case SideKind.Any:
                        return anySide;
                    case SideKind.North:
                        return northSide;
                    case SideKind.South:
                        return southSide;
                    case SideKind.East:
                        return eastSide;
                    case SideKind.West:
                        return westSide;
                }
            }
            // Side values outside the five known kinds yield null.
            return null;
        }

        public override string ToString()
        {
            if (sideValue == 0)
            {
                if (isStrong)
                {
                    return "ANY_SIDE [strong] [-]";
                }
                return "ANY_SIDE [-]";
            }
            string text = null;
            switch (sideValue)
            {
                case 8:
                    text = "WEST";
                    break;
                case 1:
                    text = "NORTH";
                    break;
                case 2:
                    text = "SOUTH";
                    break;
                case 4:
                    text = "EAST";
                    break;
            }
            if (isStrong)
            {
                // Sides other than the four named ones leave text null here, so the result is the
                // suffix alone or null.
                text += " [strong] ";
            }
            return text;
        }
    }
}
