using System;

using App.Maps;
using GraphAlgorithms;
using GraphLayout;

namespace App.Grid.Layout
{
    /// <summary>
    /// Combines several spacing rules into the minimum distance between two nodes
    /// </summary>
    internal class SpacingDistanceCalculator : IRouteCostModel
    {
        #region Fields

        /// <summary>
        /// All four rules are created once in the constructor and reused across every Initialize
        /// and Dispose cycle.
        /// </summary>
        private SpacingPolicy m_allDirectionsNodeLocation;
        private EdgeWeightAssigner m_edgeAreaNodeLocation;
        private NodeSpacingCalculator m_attributeConstraints;
        private BorderDistanceCalculator m_sameRankConstraints;
        private bool m_optimizeSwimLaneDistances;

        private double m_node2NodeDistance = 30.0;
        private double m_node2EdgeDistance = 15.0;
        private double m_edge2EdgeDistance = 20.0;

        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public SpacingDistanceCalculator()
        {
            m_allDirectionsNodeLocation = new SpacingPolicy();
            m_edgeAreaNodeLocation = new EdgeWeightAssigner();
            m_attributeConstraints = new NodeSpacingCalculator();
            m_sameRankConstraints = new BorderDistanceCalculator();
        }

        /// <summary>
        /// Set up the constraints
        /// </summary>
        /// <param name="routingArea">the layout graph</param>
        /// <param name="layers">the layers of the layout</param>
        /// <param name="diagramDesign">the lookup of node information</param>
        public virtual void Initialize
            (
            LayoutGraph routingArea,
            ILayerCollection layers,
            INodeLookup diagramDesign
            )
        {
            // The three distances are copied in here, so changing a distance property only takes
            // effect at the next Initialize.
            m_allDirectionsNodeLocation.Node2NodeDistance = Node2NodeDistance;
            m_allDirectionsNodeLocation.Node2EdgeDistance = Node2EdgeDistance;
            m_allDirectionsNodeLocation.Edge2EdgeDistance = Edge2EdgeDistance;
            m_allDirectionsNodeLocation.Initialize(routingArea, layers, diagramDesign);

            // The edge-area rule gets the larger of the two edge distances, for example 20 when
            // the defaults are 20 and 15.
            m_edgeAreaNodeLocation.SetWeight(
                Math.Max(Edge2EdgeDistance, Node2EdgeDistance));
            m_edgeAreaNodeLocation.Initialize(routingArea, layers, diagramDesign);

            m_attributeConstraints.Initialize(routingArea, layers, diagramDesign);
            m_sameRankConstraints.Initialize(routingArea, layers, diagramDesign);
        }

        /// <summary>
        /// Dispose of any resources.
        /// </summary> 
        /// <param name="routingArea">the layout graph</param>
        /// <param name="layers">the layers of the layout</param>
        /// <param name="diagramDesign">the lookup of node information</param>
        public virtual void Dispose
            (
            LayoutGraph routingArea,
            ILayerCollection layers,
            INodeLookup diagramDesign
            )
        {
            // Each rule is disposed with the same three arguments that its Initialize received.
            m_allDirectionsNodeLocation.Dispose(routingArea, layers, diagramDesign);
            m_edgeAreaNodeLocation.Dispose(routingArea, layers, diagramDesign);
            m_attributeConstraints.Dispose(routingArea, layers, diagramDesign);
            m_sameRankConstraints.Dispose(routingArea, layers, diagramDesign);
        }

        /// <summary>
        /// Compute the distance between any two nodes
        /// </summary>
        /// <param name="routingArea">the layout graph</param>
        /// <param name="layoutGeometry">the layer of the nodes</param>
        /// <param name="diagramDesign">the lookup of node information</param>
        /// <param name="node1">the first node</param>
        /// <param name="node2">the second node</param>
        public virtual double GetMinimumDistance
            (
            LayoutGraph routingArea,
            ILayerList layoutGeometry,
            INodeLookup diagramDesign,
            Vertex node1,
            Vertex node2
            )
        {
            // A null node stands for an edge or border position, and a bend node (an edge point) beside it
            // keeps only the edge-to-edge gap.
            if (node1 == null || node2 == null)
            {
                if (node1 != null &&
                    diagramDesign.GetNodeInfo(node1).Type == NodeKind.Bend)
                {
                    return Edge2EdgeDistance;
                }
                if (node2 != null &&
                    diagramDesign.GetNodeInfo(node2).Type == NodeKind.Bend)
                {
                    return Edge2EdgeDistance;
                }
            }

            // Nodes in different swim lanes don't need to keep a distance
            if (m_optimizeSwimLaneDistances && node1 != null && node2 != null)
            {
                INodeDescriptor vtag1 = diagramDesign.GetNodeInfo(node1);
                INodeDescriptor vtag2 = diagramDesign.GetNodeInfo(node2);
                SwimlaneLane desc1 = vtag1.SwimLaneDescriptor;
                SwimlaneLane desc2 = vtag2.SwimLaneDescriptor;

                // A lane descriptor that is missing on either side keeps the normal distance, and
                // only two different computed lane indices give 0.
                if (desc1 != null && desc2 != null &&
                    desc1.ComputedLaneIndex != desc2.ComputedLaneIndex)
                    return 0.0;
            }

            // This rule's result is used only when it lies in the range from just above 0 up to
            // Edge2EdgeDistance.
            double distance = m_edgeAreaNodeLocation.GetMinimumDistance(
                routingArea, layoutGeometry, diagramDesign, node1, node2);
            // With the default of 20, a result of 25 is dropped to 0 here, so the general spacing
            // policy decides instead.
            if (distance > Edge2EdgeDistance)
                distance = 0.0;
            // Double.MaxValue or a non-positive value means that this rule gives no usable answer.
            if (distance == Double.MaxValue || distance <= 0.0)
                distance = m_allDirectionsNodeLocation.GetMinimumDistance(
                    routingArea, layoutGeometry, diagramDesign, node1, node2);

            // The attribute result is added to the distance, and the Max keeps a negative
            // attribute result from shrinking the distance.
            distance = Math.Max(distance,
                distance +
                m_attributeConstraints.GetMinimumDistance(
                    routingArea, layoutGeometry, diagramDesign, node1, node2));

            // The same-rank rule acts as a lower bound and can only raise the distance.
            distance = Math.Max(distance,
                m_sameRankConstraints.GetMinimumDistance(
                    routingArea, layoutGeometry, diagramDesign, node1, node2));

            return distance;
        }

        /// <summary>
        /// default Node2NodeDistance
        /// </summary>
        public virtual double Node2NodeDistance
        {
            get
            {
                return m_node2NodeDistance;
            }
            set
            {
                m_node2NodeDistance = value;
            }
        }

        /// <summary>
        /// default Node2EdgeDistance
        /// </summary>
        public virtual double Node2EdgeDistance
        {
            get
            {
                return m_node2EdgeDistance;
            }
            set
            {
                m_node2EdgeDistance = value;
            }
        }

        /// <summary>
        /// default Edge2EdgeDistance
        /// </summary>
        public virtual double Edge2EdgeDistance
        {
            get
            {
                return m_edge2EdgeDistance;
            }
            set
            {
                m_edge2EdgeDistance = value;
            }
        }

        /// <summary>
        /// Option to enforce an optimized swim lane node layout
        /// </summary>
        public virtual bool OptimizeSwimLaneDistances
        {
            get
            {
                return m_optimizeSwimLaneDistances;
            }
            set
            {
                m_optimizeSwimLaneDistances = value;
            }
        }
    }
}
