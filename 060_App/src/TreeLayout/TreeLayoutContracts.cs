/*
 * Declares sbyte-backed enums and three interfaces for a tree layouter: ILayoutStage prepares a
 * node against an IBackingMap, computes a GenericTreeLayouter.SubtreeShape for a node at a
 * LayerPlacement, and creates an ILayoutContext that applies three backing maps and can be reset;
 * IEdgeRouter takes a graph and one node.
 */
using App.Maps;
using GraphAlgorithms;

namespace TreeLayout
{
    internal enum NodeAlignment : sbyte
    {
        Slot0 = 0,
        Slot1 = 1,
        Slot2 = 2,
        Slot3 = 3,
        Slot4 = 4,
        Slot5 = 5,
        Slot6 = 6,
        Slot7 = 7,
    }

    internal enum PortSide : sbyte
    {
        Top = 1,
        Right = 2,
        Bottom = 3,
        Left = 4,
    }

    internal enum FlowDirection : sbyte
    {
        Forward = 1,
        /// <summary>
        /// Backward is 0, so a zero-initialised FlowDirection reads as Backward.
        /// </summary>
        Backward = 0,
    }

    internal enum LayoutOrientation : sbyte
    {
        /// <summary>
        /// The only member is 1, so default(LayoutOrientation), which is 0, has no name.
        /// </summary>
        Horizontal = 1,
    }

    internal enum EdgeStyle : sbyte
    {
        Solid = 1,
        Dashed = 2,
        Dotted = 4,
        /// <summary>
        /// Each value is a distinct bit, so styles combine with bitwise OR; for example Solid |
        /// Dotted is 5.
        /// </summary>
        Hollow = 8,
    }

    internal enum NodeVisibility
    {
        Hidden = 0,
        Visible = 1,
    }

    internal enum LayerPlacement : sbyte
    {
        /// <summary>
        /// Values run from -2 to 3 around Unplaced at 0, which is also the default.
        /// </summary>
        Outermost = -2,
        Previous = -1,
        Unplaced = 0,
        Next = 1,
        Beyond = 2,
        Farthest = 3,
    }

    internal enum SortMode
    {
        None = 0,
        Ascending = 1,
        Descending = 2,
    }

    internal enum ComponentKind
    {
        Node = 0,
        Edge = 1,
    }

    internal enum LabelAlignment : sbyte
    {
        Start = 1,
        End = 4,
        Center = 3,
        /// <summary>
        /// By value the order is Start 1, Justify 2, Center 3, End 4, unlike the listing.
        /// </summary>
        Justify = 2,
    }

    internal enum ToggleState : sbyte
    {
        Off = 0,
        On = 1,
    }

    internal enum PriorityLevel : sbyte
    {
        Low = 0,
        Medium = 1,
        High = 2,
    }

    internal enum Direction : sbyte
    {
        Up = 1,
        Down = 3,
        Side = 2,
        /// <summary>
        /// Unspecified is 0 and so the default; by value Side 2 sits between Up 1 and Down 3.
        /// </summary>
        Unspecified = 0,
    }

    internal interface IEdgeRouter
    {
        void Route(LayoutGraph graph, Vertex node);
    }

    internal interface ILayoutStage
    {
        void Prepare(Vertex node, IBackingMap map);

        GenericTreeLayouter.SubtreeShape Compute(ITypedAccessor nodeShapes, ITypedAccessor edgeShapes, LayoutGraph graph, Vertex node, LayerPlacement placement);

        ILayoutContext CreateContext(GenericTreeLayouter layouter, LayoutGraph graph, Vertex node);
    }

    internal interface ILayoutContext
    {
        void Apply(IBackingMap first, IBackingMap second, IBackingMap third);

        void Reset();
    }
}
