/*
 * Declares sbyte-backed enums and four interfaces for layer-based placement: ILayoutSettings
 * receives distances through write-only properties and applies them to a graph, its NodeList
 * layers and an accessor; the calculator and segment provider work on a graph and an
 * IMutableStore; IMementoHolder holds a memento and one flag per PlacementRole.
 */
using App.Maps;
using GraphAlgorithms;

namespace Hierarchic.Layering
{
    internal enum PlacementMode : sbyte
    {
        Disabled = 0,
        Enabled = 1,
    }

    internal enum PlacementStage : sbyte
    {
        Stage0 = 0,
        Stage1 = 1,
        Stage2 = 2,
        Stage3 = 3,
        Stage4 = 4,
        Stage5 = 5,
    }

    internal enum PlacementChoice : sbyte
    {
        First = 0,
        Second = 1,
    }

    internal enum PlacementItem : sbyte
    {
        Item0 = 0,
        Item1 = 1,
        Item2 = 2,
        Item3 = 3,
        Item4 = 4,
        Item5 = 5,
        Item6 = 6,
        /// <summary>
        /// Unknown is -1, below every named item, which the signed sbyte backing allows.
        /// </summary>
        Unknown = -1,
    }

    internal enum PlacementSwitch : sbyte
    {
        Closed = 0,
        Open = 1,
    }

    internal enum PlacementSize : sbyte
    {
        Small = 18,
        Large = 66,
        /// <summary>
        /// Listed out of numeric order: by value Small 18 &lt; Medium 34 &lt; Large 66, so
        /// comparisons and sorts follow that order rather than the listing.
        /// </summary>
        Medium = 34,
    }

    /// <summary>
    /// Has no zero member, so default(PlacementRole) is 0 and matches neither role.
    /// </summary>
    internal enum PlacementRole : sbyte
    {
        Primary = 1,
        Secondary = 2,
    }

    internal enum PlacementPriority : sbyte
    {
        Low = 0,
        Normal = 1,
        High = 2,
    }

    internal interface ILayoutSettings
    {
        void ApplySettings(LayoutGraph graph, NodeList[] layers, ITypedAccessor accessor);

        IMutableStore DummyMap { set; }

        double MinimalNodeDistance { set; }

        double MinimalEdgeDistance { set; }

        double MinimalMultiEdgeDistance { set; }

        double MinimalLayerDistance { set; }
    }

    internal interface IDistanceCalculator
    {
        int Measure(LayoutGraph graph, IMutableStore store, EdgeList2 edges);
    }

    internal interface ISegmentProvider
    {
        NodeList[] GetSegments(LayoutGraph graph, IMutableStore store, int count);
    }

    internal interface IMementoHolder
    {
        object CreateMemento();

        object Memento { get; set; }

        void SetFlag(PlacementRole role, bool value);

        bool GetFlag(PlacementRole role);
    }
}
