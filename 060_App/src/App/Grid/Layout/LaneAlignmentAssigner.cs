/*
 * Copies each source layer's nodes into a target layer collection as one block of consecutive
 * layers. The ordering policy chooses where the block starts and whether nodes go behind or ahead
 * of a layer's existing nodes. ApplyPolicy turns the policy into a start offset and a direction
 * flag, and OrderHelper creates any missing target layers and then adds the nodes layer by layer.
 */
using System;

using App.Maps;
using GraphAlgorithms;

namespace App.Grid.Layout
{
    /// <summary>
    /// Places layers into a layer sequence according to an ordering policy.
    /// </summary>
    internal class LaneAlignmentAssigner : IRouteAdjuster
    {
        // the low two bits give the processing direction, the higher bits the target position
        internal const sbyte PolicyNone = 0;
        /// <summary>
        /// Left and Right take one low bit each, and Both is their union, 1 | 2 = 3.
        /// </summary>
        internal const sbyte PolicyLeft = 1;
        internal const sbyte PolicyBoth = 3;
        internal const sbyte PolicyRight = 2;
        internal const sbyte FlagStart = 16;
        internal const sbyte FlagEnd = 32;
        internal const sbyte FlagMiddle = 64;

        /// <summary>
        /// Current ordering policy
        /// </summary>
        private RouteKind m_orderingPolicy;

        /// <summary>
        /// Default constructor
        /// </summary>
        public LaneAlignmentAssigner()
            : this(RouteKind.Edge)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="orderingPolicy">ordering policy to be used</param>
        public LaneAlignmentAssigner(RouteKind orderingPolicy)
        {
            m_orderingPolicy = orderingPolicy;
        }

        /// <summary>
        /// ordering policy
        /// </summary>
        public virtual RouteKind Policy
        {
            get
            {
                return m_orderingPolicy;
            }
            set
            {
                m_orderingPolicy = value;
            }
        }

        /// <summary>
        /// Main method of this class where the ordering happens
        /// </summary>
        /// <param name="routingArea">layout graph</param>
        /// <param name="diagramDesign">lookup of node information</param>
        /// <param name="rankAssignment">source layers</param>
        /// <param name="layerSequencing">target layers</param>
        public virtual void ApplyPolicy
            (
            LayoutGraph routingArea,
            INodeLookup diagramDesign,
            ILayerCollection rankAssignment,
            ILayerCollection layerSequencing
            )
        {
            int policy = (int)Policy;
            // forward is false only when both low bits of the policy are set; OrderHelper then
            // moves each node to the front of its target layer instead of leaving it where Add put
            // it.
            bool forward = (policy & 3) != 3;

            switch (Policy)
            {
                case RouteKind.Edge:
                case RouteKind.EdgeToTwoNodes:
                    {
                        OrderHelper(layerSequencing, rankAssignment, 0, forward);
                        break;
                    }

                // An offset of minus the source count makes OrderHelper insert one new layer per
                // source layer at the front, so the block comes before all existing layers.
                case RouteKind.Node:
                    {
                        OrderHelper(layerSequencing, rankAssignment, -rankAssignment.GetLayerCount(), true);
                        break;
                    }

                // Centres the block: 7 target and 3 source layers give (7 - 3) / 2 = 2, filling
                // layers 2 to 4. With more source than target layers the offset goes negative and
                // truncates toward zero, e.g. (2 - 5) / 2 = -1 adds one layer in front.
                case RouteKind.TwoEdges:
                case RouteKind.NodeToTwoEdges:
                    {
                        int count = layerSequencing.GetLayerCount();
                        OrderHelper(layerSequencing,
                            rankAssignment, (count - rankAssignment.GetLayerCount()) / 2, forward);
                    }
                    break;

                // Aligns the block to the end: 5 target and 2 source layers give offset 3, filling
                // layers 3 and 4.
                case RouteKind.TwoNodesToEdge:
                case RouteKind.TwoNodes:
                    {
                        int count = layerSequencing.GetLayerCount();
                        OrderHelper(layerSequencing,
                            rankAssignment, count - rankAssignment.GetLayerCount(), forward);
                    }
                    break;

                // An offset equal to the target count starts past the last layer, so every source
                // layer gets a newly appended layer.
                case RouteKind.Basic:
                default:
                    {
                        OrderHelper(layerSequencing,
                            rankAssignment, layerSequencing.GetLayerCount(), true);
                        break;
                    }
            }
        }

        private void OrderHelper(
            ILayerCollection layerSequencing,
            ILayerCollection sourceLayers, int targetLayerIndex, bool keepSequence)
        {
            int i = 0;

            // Consumes a negative offset by inserting layers at the front, typed like the matching
            // source layers, and leaves the offset at zero so the next loop fills those layers.
            for (; targetLayerIndex < 0; targetLayerIndex++)
            {
                layerSequencing.Insert(sourceLayers.GetLayer(i).Type, i);
                i++;
            }

            for (i = 0; i < sourceLayers.GetLayerCount(); i++)
            {
                ILayerList sourceLayer = sourceLayers.GetLayer(i);
                ILayerList targetLayer;

                int targetIndex = i + targetLayerIndex;

                // Appends layers of the current source layer's type until target index i + offset
                // exists.
                while (layerSequencing.GetLayerCount() <= targetIndex)
                    layerSequencing.Insert(sourceLayer.Type, layerSequencing.GetLayerCount());

                targetLayer = layerSequencing.GetLayer(targetIndex);

                if (keepSequence)
                {
                    // The walk goes from FirstCell using GetPrevious, which under ObjectLinkedList's
                    // reversed link naming visits every node in list order.
                    ChainLink c = sourceLayer.List.FirstCell;

                    while (c != null)
                    {
                        Vertex node = (Vertex) c.Info;

                        targetLayer.Add(node);

                        c = c.GetPrevious();
                    }
                }
                else
                {
                    ObjectLinkedList targetList = targetLayer.List;
                    // Moving each new cell to the front reverses the walk order. If GetNext walks
                    // from last to first, source [a, b, c] and target [x] end as [a, b, c, x].
                    ChainLink c = sourceLayer.List.LastCell;

                    while (c != null)
                    {
                        Vertex node = (Vertex) c.Info;

                        targetLayer.Add(node);

                        // re-order in list
                        ChainLink newCell = targetList.LastCell;
                        // Takes the list's last cell as the node Add just placed and relinks it as
                        // the first cell.
                        targetList.RemoveCell(newCell);
                        targetList.RelinkFirst(newCell);

                        c = c.GetNext();
                    }
                }
            }
        }
    }
}
