/*
 * Lays out a tree in one of two ways. Plain settings go through a classic tree layouter, followed
 * by removal of collinear bends. Any other orientation, integrated labeling, group nodes or
 * non-default alignment goes through a generic tree layouter. For that path the same node placer,
 * child comparator and port assigner are installed for every node through temporary node data
 * providers. The port assigners read each node's placer from that provider and set relative ports
 * in the placer's unrotated frame. Applying a layout first checks the tree property and throws if
 * the graph fails it. Setting either labeling flag rebuilds the label layouter configuration at
 * once.
 */
using System;
using System.Collections;
using GraphLayout;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Ranking;
using Algorithms;
using zaldaNia.yFiles.Algorithms;

namespace TreeLayout
{
    internal class TreeLayouter2 : CanonicalMultiStageLayouter
    {
        /// <summary>
        /// Orders the children of a node; by default a TargetPositionComparer, which sorts edges by
        /// the centre x of their targets.
        /// </summary>
        private IComparer comparator;

        /// <summary>
        /// Stored as an int and exposed as SortMode; in the generic path 1 selects centred ports, 2
        /// distributed ports, and any other value no port assigner.
        /// </summary>
        private int portStyle;

        /// <summary>
        /// Exposed as ComponentKind; value 1 is the only style for which BusAlignment can force the
        /// generic path.
        /// </summary>
        private int layoutStyle;

        private bool groupingSupported;

        private bool integratedNodeLabeling;

        private bool integratedEdgeLabeling;

        private double minimalNodeDistance;

        private double minimalLayerDistance;

        private double busAlignment;

        private double verticalAlignment;

        /// <summary>
        /// RequiresGenericLayouter compares against the literals 0.3 and 0.5, which match these
        /// defaults, so the two have to change together.
        /// </summary>
        internal const double DefaultBusAlignment = 0.3;

        internal const double DefaultVerticalAlignment = 0.5;

        /// <summary>
        /// Any value other than Identity forces the generic path, where it orients the
        /// LayeredNodePlacer.
        /// </summary>
        private TreeLayoutBase.OrientationMatrix modificationMatrix;

        private class LabelingLayerer : GenericTreeLayouter
        {
            internal LabelingLayerer(TreeLayouter2 owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// With integrated edge labeling, the node's shape is widened to hold its edge labels,
            /// placed 2.0 units (labelDistance) from the edges.
            /// </summary>
            protected internal override GenericTreeLayouter.SubtreeShape CreateNodeShape(Vertex node)
            {
                GenericTreeLayouter.SubtreeShape shape = base.CreateNodeShape(node);
                if (this.owner.integratedEdgeLabeling)
                {
                    LabelSidePlacer placer = new LabelSidePlacer(node, this.LayoutGraph);
                    placer.PlaceLabels(shape, 0, this.labelDistance);
                }
                return shape;
            }

            protected override GenericTreeLayouter.SubtreeShape CreateShape(Vertex node)
            {
                if (this.owner.integratedEdgeLabeling)
                {
                    // The property is off only while the base shape is built and is switched back
                    // on afterwards. CreateNodeShape checks the owner's flag instead, so label
                    // placement there still takes place.
                    this.IntegratedEdgeLabeling = false;
                    GenericTreeLayouter.SubtreeShape result = base.CreateShape(node);
                    this.IntegratedEdgeLabeling = true;
                    return result;
                }
                return base.CreateShape(node);
            }

            private double labelDistance = 2.0;

            private readonly TreeLayouter2 owner;
        }

        private abstract class PortAssigner : IEdgeRouter
        {
            protected abstract void PlaceOutEdges(Vertex node, LayoutGraph graph, BoxExtent extent);

            protected abstract void PlaceInEdges(Vertex node, LayoutGraph graph, BoxExtent extent);

            /// <summary>
            /// The placer map is the one installed by ApplyGenericLayout. A placer that is not a
            /// TreeLayoutBase counts as unrotated. Building the extent with the inverse matrix
            /// gives width and height in the placer's own frame, and in-edges are placed before
            /// out-edges.
            /// </summary>
            public virtual void Route(LayoutGraph graph, Vertex node)
            {
                ITypedAccessor placerMap = graph.GetDataProvider(GenericTreeLayouter.NodePlacerKey);
                ILayoutStage stage = (ILayoutStage)placerMap.GetValue(node);
                TreeLayoutBase.OrientationMatrix matrix = TreeLayoutBase.OrientationMatrix.Identity;
                if (stage is TreeLayoutBase)
                {
                    matrix = ((TreeLayoutBase)stage).ModificationMatrix;
                }
                BoxExtent extent = new BoxExtent(matrix.GetInverse(), graph.GetNodeLayout(node));
                this.PlaceInEdges(node, graph, extent);
                this.PlaceOutEdges(node, graph, extent);
            }
        }

        private class CenterPortAssigner : PortAssigner
        {
            protected override void PlaceOutEdges(Vertex node, LayoutGraph graph, BoxExtent extent)
            {
                // Each edge the cursor yields gets a source port at the bottom centre, x 0 and y
                // half the extent's height.
                IEdgeCursor cursor = node.EnumerateInEdgeList();
                while (cursor.IsValid)
                {
                    Edge edge = cursor.Edge;
                    graph.SetSourcePointRel(edge, new Point2(0.0, extent.GetHeight() / 2.0));
                    cursor.Advance();
                }
            }

            protected override void PlaceInEdges(Vertex node, LayoutGraph graph, BoxExtent extent)
            {
                // Only the first in-edge is given a port, at the top centre.
                Edge firstInEdge = node.FirstInEdge;
                if (firstInEdge != null)
                {
                    graph.SetTargetPointRel(firstInEdge, new Point2(0.0, -extent.GetHeight() / 2.0));
                }
            }
        }

        private class DistributedPortAssigner : PortAssigner
        {
            protected override void PlaceInEdges(Vertex node, LayoutGraph graph, BoxExtent extent)
            {
                Edge firstInEdge = node.FirstInEdge;
                if (firstInEdge != null)
                {
                    graph.SetTargetPointRel(firstInEdge, new Point2(0.0, -extent.GetHeight() / 2.0));
                }
            }

            protected override void PlaceOutEdges(Vertex node, LayoutGraph graph, BoxExtent extent)
            {
                int outDegree = node.OutDegree;
                double width = extent.GetWidth();
                // Ports split the width into outDegree + 1 equal gaps. For example, width 90 with
                // out-degree 2 gives step 30, so x is -45 + 30 = -15 and then +15.
                double step = width / (double)(outDegree + 1);
                int index = 0;
                IEdgeCursor cursor = node.EnumerateInEdgeList();
                while (cursor.IsValid)
                {
                    Edge edge = cursor.Edge;
                    graph.SetSourcePointRel(edge, new Point2(-extent.GetWidth() / 2.0 + (double)(index + 1) * step, extent.GetHeight() / 2.0));
                    index++;
                    cursor.Advance();
                }
            }
        }

        public TreeLayouter2()
        {
            this.comparator = new TargetPositionComparer();
            this.modificationMatrix = TreeLayoutBase.OrientationMatrix.Identity;
            this.groupingSupported = true;
            // Group nodes are hidden exactly when grouping is not supported; the GroupingSupported
            // setter keeps this rule.
            this.HideGroupNodes = !this.groupingSupported;
            this.minimalNodeDistance = 20.0;
            this.minimalLayerDistance = 40.0;
            this.busAlignment = 0.3;
            this.verticalAlignment = 0.5;
        }

        public override bool CanApplyLayout(LayoutGraph graph)
        {
            GraphMutator mutator = null;
            // Each group node is handed to a GraphMutator before the traversal test, and
            // ProcessPending is called on it after the test, so the test runs with the mutator
            // holding the group nodes.
            if (this.groupingSupported && GroupTree.IsGrouped(graph))
            {
                mutator = new GraphMutator(graph);
                GroupTree groupTree = new GroupTree(graph);
                INodeCursor cursor = graph.GetNodeCursor();
                while (cursor.IsValid)
                {
                    Vertex node = cursor.Node;
                    if (groupTree.IsGroupNode(node))
                    {
                        mutator.AddVertex(node);
                    }
                    cursor.Advance();
                }
            }
            bool result = TreeAlgorithms.IsTreeByTraversal(graph);
            if (mutator != null)
            {
                mutator.ProcessPending();
            }
            return result;
        }

        public virtual bool GroupingSupported
        {
            get
            {
                return this.groupingSupported;
            }
            set
            {
                this.groupingSupported = value;
                this.HideGroupNodes = !value;
            }
        }

        public override void ApplyLayout(LayoutGraph graph)
        {
            if (!this.CanApplyLayout(graph))
            {
                // A graph failing the tree test raises InvalidGraphStructureException before any
                // layout is attempted.
                throw new InvalidGraphStructureException("Graph is not a tree");
            }
            if (this.RequiresGenericLayouter(graph))
            {
                this.ApplyGenericLayout(graph);
                // The generic path returns here, so the collinear bend removal below runs only
                // after the classic layouter.
                return;
            }
            this.ApplyClassicLayout(graph);
            new CollinearBendRemover().Apply(graph);
        }

        private bool RequiresGenericLayouter(LayoutGraph graph)
        {
            // For example, layoutStyle 1 with busAlignment 0.4 takes the generic path, while
            // layoutStyle 0 with the same 0.4 stays classic because bus alignment is ignored
            // there.
            return this.modificationMatrix != TreeLayoutBase.OrientationMatrix.Identity || this.integratedNodeLabeling || this.integratedEdgeLabeling || this.HasGroupNodes(graph) || this.verticalAlignment != 0.5 || (this.layoutStyle == 1 && this.busAlignment != 0.3);
        }

        private bool HasGroupNodes(LayoutGraph graph)
        {
            // Returns false whenever grouping is unsupported or the graph is not grouped;
            // otherwise it returns true at the first node flagged under GroupDpKey.
            if (this.groupingSupported && GroupTree.IsGrouped(graph))
            {
                ITypedAccessor groupNodeMap = graph.GetDataProvider(DataKeys.GroupDpKey);
                INodeCursor cursor = graph.GetNodeCursor();
                while (cursor.IsValid)
                {
                    if (groupNodeMap.GetBoolValue(cursor.Node))
                    {
                        return true;
                    }
                    cursor.Advance();
                }
            }
            return false;
        }

        private void ApplyClassicLayout(LayoutGraph graph)
        {
            // Only comparator, style, distances and port style are forwarded, so every other
            // setting takes effect only through the generic path.
            ClassicTreeLayouter layouter = new ClassicTreeLayouter();
            layouter.Comparator = this.Comparator;
            layouter.LayoutStyle = (int)this.LayoutStyle;
            layouter.MinimalLayerDistance = this.MinimalLayerDistance;
            layouter.MinimalNodeDistance = this.MinimalNodeDistance;
            layouter.PortStyle = (int)this.PortStyle;
            layouter.ApplyLayout(graph);
        }

        private void ApplyGenericLayout(LayoutGraph graph)
        {
            IMutableStore placerMap = graph.CreateNodeMap();
            graph.SetDataProvider(GenericTreeLayouter.NodePlacerKey, placerMap);
            IMutableStore comparatorMap = graph.CreateNodeMap();
            graph.SetDataProvider(GenericTreeLayouter.ChildComparatorKey, comparatorMap);
            IMutableStore portAssignmentMap = graph.CreateNodeMap();
            graph.SetDataProvider(GenericTreeLayouter.PortAssignmentKey, portAssignmentMap);
            // One placer instance is shared by all nodes. Edge and node labeling both switch on
            // polyline labeling.
            LayeredNodePlacer placer = new LayeredNodePlacer(this.modificationMatrix, this.modificationMatrix)
            {
                LayerSpacing = this.minimalLayerDistance,
                Spacing = this.minimalNodeDistance,
                RoutingStyle = (NodeVisibility)this.layoutStyle,
                BusAlignment = this.busAlignment,
                VerticalAlignment = this.verticalAlignment,
                PolylineLabelingEnabled = (this.integratedEdgeLabeling || this.integratedNodeLabeling)
            };
            IEdgeRouter router;
            switch (this.portStyle)
            {
                case 1:
                    router = new TreeLayouter2.CenterPortAssigner();
                    break;

                case 2:
                    router = new TreeLayouter2.DistributedPortAssigner();
                    break;

                default:
                    // Port styles other than 1 and 2 store null for every node.
                    router = null;
                    break;
            }
            INodeCursor cursor = graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                Vertex node = cursor.Node;
                placerMap.SetObject(node, placer);
                comparatorMap.SetObject(node, this.comparator);
                portAssignmentMap.SetObject(node, router);
                cursor.Advance();
            }
            new TreeLayouter2.LabelingLayerer(this)
            {
                IntegratedEdgeLabeling = this.integratedEdgeLabeling,
                IntegratedNodeLabeling = this.integratedNodeLabeling,
                GroupingSupported = this.groupingSupported
            }.ApplyLayout(graph);
            // The maps are registered before their providers are removed. Any providers that held
            // these keys before the call are not restored.
            graph.RegisterNodeMap(placerMap);
            graph.RegisterNodeMap(comparatorMap);
            graph.RegisterNodeMap(portAssignmentMap);
            graph.RemoveDataProvider(GenericTreeLayouter.NodePlacerKey);
            graph.RemoveDataProvider(GenericTreeLayouter.ChildComparatorKey);
            graph.RemoveDataProvider(GenericTreeLayouter.PortAssignmentKey);
        }

        public virtual IComparer Comparator
        {
            get
            {
                return this.comparator;
            }
            set
            {
                this.comparator = value;
            }
        }

        public virtual SortMode PortStyle
        {
            get
            {
                return (SortMode)this.portStyle;
            }
            set
            {
                this.portStyle = (int)value;
            }
        }

        public virtual ComponentKind LayoutStyle
        {
            get
            {
                return (ComponentKind)this.layoutStyle;
            }
            set
            {
                this.layoutStyle = (int)value;
            }
        }

        public virtual double MinimalNodeDistance
        {
            get
            {
                return this.minimalNodeDistance;
            }
            set
            {
                this.minimalNodeDistance = value;
            }
        }

        public virtual double MinimalLayerDistance
        {
            get
            {
                return this.minimalLayerDistance;
            }
            set
            {
                this.minimalLayerDistance = value;
            }
        }

        public virtual bool IntegratedNodeLabeling
        {
            get
            {
                return this.integratedNodeLabeling;
            }
            set
            {
                this.integratedNodeLabeling = value;
                this.ConfigureLabelLayouter();
            }
        }

        public virtual bool IntegratedEdgeLabeling
        {
            get
            {
                return this.integratedEdgeLabeling;
            }
            set
            {
                this.integratedEdgeLabeling = value;
                this.ConfigureLabelLayouter();
            }
        }

        private void ConfigureLabelLayouter()
        {
            // Either flag installs a new LabelLayoutTranslator, configures its translation and
            // write-back from the flags, and enables the label layouter. If the LabelLayouter
            // getter returns something other than a translator, an InvalidOperationException is
            // thrown. With both flags off, label layouting is only disabled.
            if (this.integratedEdgeLabeling || this.integratedNodeLabeling)
            {
                this.LabelLayouter = new LabelLayoutTranslator();
                ICoreLayouterHolder labelLayouter = this.LabelLayouter;
                LabelLayoutTranslator translator = labelLayouter as LabelLayoutTranslator;
                if (translator != null)
                {
                    translator.TranslateEdgeLabels = this.integratedEdgeLabeling;
                    translator.WriteBackEdgeLabels = this.integratedEdgeLabeling;
                    translator.TranslateNodeLabels = this.integratedNodeLabeling;
                    this.LabelLayouterEnabled = true;
                    return;
                }
                throw new InvalidOperationException("No LabelLayoutTranslator registered");
            }
            this.LabelLayouterEnabled = false;
        }

        public virtual double BusAlignment
        {
            get
            {
                return this.busAlignment;
            }
            set
            {
                // Only matters when LayoutStyle is 1; keeping the default 0.3 lets such a layout
                // stay on the classic path.
                this.busAlignment = value;
            }
        }

        public virtual double VerticalAlignment
        {
            get
            {
                return this.verticalAlignment;
            }
            set
            {
                // Any value other than 0.5 sends the layout through the generic path.
                this.verticalAlignment = value;
            }
        }

        public virtual TreeLayoutBase.OrientationMatrix ModificationMatrix
        {
            get
            {
                return this.modificationMatrix;
            }
            set
            {
                // Compared with Identity by !=; any other matrix sends the layout through the
                // generic path.
                this.modificationMatrix = value;
            }
        }
    }
}
