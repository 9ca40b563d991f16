/*
 * Sets up the layout for group nodes marked as fixed, which are read from the FixedGroupKey
 * provider (every group counts as fixed when there is none). For each fixed group, Process builds
 * an obstacle force over the group's inner area and a rounded-bounds force around its outer box,
 * and sets the group's mass and FixedY. Each fixed group's bounds force is then added to the force
 * list of its nearest fixed ancestor, or to a shared root list when there is no such ancestor.
 * Every other node is given the list of its nearest fixed ancestor or the root list. Edges that
 * cross between fixed groups, or between a fixed group and the top level, get new weights. The
 * per-node lists go to a FixedNodeDataProvider registered as a pre-processor. Cleanup, run from
 * FixedGroupStage's final hook, has to follow Process to remove that provider again.
 */
using System;
using Algorithms;
using App.Maps;
using Geometry;
using Ranking;
using GraphAlgorithms;

namespace GraphLayout
{
    internal class FixedGroupPlacer : IWorkItem
    {
        private readonly IterativeLayouter layouter;
        /// <summary>
        /// nodeForces and dataProvider are set only when at least one fixed group exists, and
        /// Cleanup clears them.
        /// </summary>
        private GraphAlgorithms.IMutableStore nodeForces;
        private FixedNodeDataProvider dataProvider;

        internal FixedGroupPlacer(IterativeLayouter layouter)
        {
            this.layouter = layouter;
        }

        /// <summary>
        /// With no provider on the graph every group node is treated as fixed.
        /// </summary>
        private GraphAlgorithms.ITypedAccessor GetFixedGroupProvider(App.Maps.LayoutGraph graph)
        {
            GraphAlgorithms.ITypedAccessor provider = graph.GetDataProvider(FixedGroupStage.FixedGroupKey);
            if (provider == null)
            {
                provider = ProviderFactory.Constant(true);
            }
            return provider;
        }

        public virtual void Process(SimulationContext context, EnergyModel model)
        {
            LayoutGraph graph = model.GetBox();
            // A flat graph has no groups, so nothing is built and Cleanup later finds nothing to
            // undo.
            if (GroupTree.IsFlat(graph))
            {
                return;
            }
            ITypedAccessor insetsProvider = graph.GetDataProvider(DataKeys.GroupNodeInsetsDpKey);
            nodeForces = graph.CreateNodeMap();
            GroupTree groups = new GroupTree(graph);
            IMutableStore groupForces = graph.CreateNodeMap();
            IMutableStore boundsForces = graph.CreateNodeMap();
            ObjectList rootForces = new ObjectList();
            // Used for every fixed group unless the insets provider gives a non-null value for it.
            Insets defaultInsets = new Insets(5d, 5d, 5d, 5d);
            ITypedAccessor fixedGroups = GetFixedGroupProvider(graph);
            int fixedCount = 0;

            INodeCursor cursor = graph.GetNodeCursor();
            while (cursor.IsValid)
            {
                Vertex node = cursor.Node;
                if (groups.IsGroupNode(node) && fixedGroups.GetBoolValue(node))
                {
                    fixedCount++;
                    Insets insets = defaultInsets;
                    if (insetsProvider != null)
                    {
                        Insets customInsets = UtilityHelpers.AsSyncToken(insetsProvider.GetValue(node));
                        if (customInsets != null)
                        {
                            insets = customInsets;
                        }
                    }
                    // Example: a group at (0, 0) of size 200x100 with the default insets has an
                    // inner area at (5, 5) of 190x90, so margin = min(190, 90) / 10 = 9.
                    double innerX = graph.GetX(node) + insets.left;
                    double innerY = graph.GetY(node) + insets.top;
                    double innerWidth = graph.GetWidth(node) - insets.left - insets.right;
                    double innerHeight = graph.GetHeight(node) - insets.top - insets.bottom;
                    double margin = Math.Min(innerWidth, innerHeight) / 10d;
                    WeightedCalculator obstacle = new WeightedCalculator(new ObstacleBody(innerX, innerY, innerWidth, innerHeight, margin), WeightedCalculator.Linear, 0d, 1d);
                    obstacle.Factor = 10d;
                    ObjectList forces = new ObjectList(1);
                    forces.Add(obstacle);
                    groupForces.SetObject(node, forces);
                    // The outer box is grown by margin on each side and the corner radius equals
                    // margin; with the numbers above this gives (-9, -9), 218x118, radius 9.
                    WeightedCalculator boundsForce = new WeightedCalculator(new RoundedBoundsForce(graph.GetX(node) - margin, graph.GetY(node) - margin, graph.GetWidth(node) + 2d * margin, graph.GetHeight(node) + 2d * margin, margin), WeightedCalculator.Constant, 0d, 1d);
                    boundsForce.TimeModel = WeightedCalculator.LinearNeg;
                    boundsForce.Factor = 10d;
                    // Only top-level fixed groups add their bounds force to the shared root list;
                    // nested ones are added to an ancestor's list in the next loop.
                    if (groups.GetParent(node) == groups.Root)
                    {
                        rootForces.Add(boundsForce);
                    }
                    boundsForces.SetObject(node, boundsForce);
                    model.GetNodeState(node).Mass = 1d;
                    model.GetNodeState(node).FixedY = true;
                }
                cursor.Advance();
            }

            // For each fixed group, walk up past non-fixed ancestors to the nearest fixed one. If
            // there is one, add this group's bounds force to that ancestor's list, which so far
            // holds only the ancestor's obstacle. The cast cannot meet a missing list, because
            // every fixed group got one in the first loop.
            if (fixedCount > 0)
            {
                INodeCursor groupCursor = graph.GetNodeCursor();
                while (groupCursor.IsValid)
                {
                    Vertex node = groupCursor.Node;
                    if (groups.IsGroupNode(node) && fixedGroups.GetBoolValue(node))
                    {
                        Vertex ancestor = groups.GetParent(node);
                        while (ancestor != groups.Root && !fixedGroups.GetBoolValue(ancestor))
                        {
                            ancestor = groups.GetParent(ancestor);
                        }
                        if (ancestor != groups.Root)
                        {
                            ((ObjectList)groupForces.GetValue(ancestor)).Add(boundsForces.GetValue(node));
                        }
                    }
                    groupCursor.Advance();
                }
            }

            if (fixedCount > 0)
            {
                INodeCursor nodeCursor = graph.GetNodeCursor();
                while (nodeCursor.IsValid)
                {
                    Vertex node = nodeCursor.Node;
                    EnergyModel.NodeEnergy energy = model.GetNodeState(node);
                    // Skips only fixed group nodes whose energy is valid; every other node,
                    // including groups that are not fixed, gets the force list of its nearest
                    // fixed ancestor, or the root list. Example: a node inside non-fixed group H
                    // inside fixed group G gets G's list.
                    if (!energy.IsValid() || !groups.IsGroupNode(node) || !fixedGroups.GetBoolValue(node))
                    {
                        Vertex ancestor = groups.GetParent(node);
                        while (ancestor != groups.Root && !fixedGroups.GetBoolValue(ancestor))
                        {
                            ancestor = groups.GetParent(ancestor);
                        }
                        if (ancestor != groups.Root)
                        {
                            nodeForces.SetObject(node, groupForces.GetValue(ancestor));
                        }
                        else
                        {
                            nodeForces.SetObject(node, rootForces);
                        }
                    }
                    nodeCursor.Advance();
                }

                IEdgeCursor edgeCursor = graph.GetEdgeCursor();
                while (edgeCursor.IsValid)
                {
                    Edge edge = edgeCursor.Edge;
                    // Unlike the node loops, these tests look only at the direct parent of each
                    // end, not at further ancestors.
                    if (!groups.IsGroupEdge(edge))
                    {
                        Vertex source = edge.Source;
                        Vertex target = edge.Target;
                        Vertex sourceParent = groups.GetParent(source);
                        Vertex targetParent = groups.GetParent(target);
                        bool sourceFixed = sourceParent != groups.Root && fixedGroups.GetBoolValue(sourceParent);
                        bool targetFixed = targetParent != groups.Root && fixedGroups.GetBoolValue(targetParent);
                        // Ends in two different fixed groups: the weight becomes the distance
                        // between the group centers, e.g. centers (0, 0) and (300, 400) give 500.
                        if (sourceFixed && targetFixed && targetParent != sourceParent)
                        {
                            double sourceCenterX = graph.GetCenterX(sourceParent);
                            double sourceCenterY = graph.GetCenterY(sourceParent);
                            double targetCenterX = graph.GetCenterX(targetParent);
                            double targetCenterY = graph.GetCenterY(targetParent);
                            double distance = Math.Sqrt((targetCenterX - sourceCenterX) * (targetCenterX - sourceCenterX) + (targetCenterY - sourceCenterY) * (targetCenterY - sourceCenterY));
                            model.GetEdgeState(edge).Weight = distance;
                        }
                        else if (targetFixed && sourceParent == groups.Root)
                        {
                            double halfWidth = graph.GetWidth(targetParent) / 2d;
                            double halfHeight = graph.GetHeight(targetParent) / 2d;
                            double halfDiagonal = Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
                            model.GetEdgeState(edge).Weight = halfDiagonal * 0.3;
                        }
                        else if (targetParent == groups.Root && sourceFixed)
                        {
                            double halfWidth = graph.GetWidth(sourceParent) / 2d;
                            double halfHeight = graph.GetHeight(sourceParent) / 2d;
                            double halfDiagonal = Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
                            model.GetEdgeState(edge).Weight = halfDiagonal * 0.3;
                        }
                    }
                    edgeCursor.Advance();
                }

                // Registered only when fixed groups exist; the provider keeps reading nodeForces
                // during the run, which is why nodeForces is handled in Cleanup and not below.
                dataProvider = new FixedNodeDataProvider(nodeForces);
                layouter.AddPreProcessor(dataProvider);
            }

            // Runs even when no fixed group was found, so both maps created above are always
            // passed to RegisterNodeMap once the graph is not flat.
            graph.RegisterNodeMap(groupForces);
            graph.RegisterNodeMap(boundsForces);
            groups.Dispose();
        }

        /// <summary>
        /// The null checks make this do nothing when it is called a second time, or after a run
        /// that built nothing.
        /// </summary>
        internal virtual void Cleanup(EnergyModel model)
        {
            if (nodeForces != null)
            {
                model.GetBox().RegisterNodeMap(nodeForces);
                nodeForces = null;
            }
            if (dataProvider != null)
            {
                layouter.RemovePreProcessor(dataProvider);
                dataProvider = null;
            }
        }

        /// <summary>
        /// Hands the nodeForces map to PropertyDrivenForce as the per-node property it reads.
        /// </summary>
        internal class FixedNodeDataProvider : PropertyDrivenForce
        {
            private ITypedAccessor provider;

            internal FixedNodeDataProvider(ITypedAccessor provider)
            {
                this.provider = provider;
            }

            protected override ITypedAccessor GetKeyedProperty(LayoutGraph graph) => provider;
        }

        /// <summary>
        /// A rectangle with rounded corners of radius cornerRadius. Its center is cached, and the
        /// constructor, SetBounds and each size or position setter recompute it.
        /// </summary>
        internal class RoundedBoundsForce : IFunctionEvaluator
        {
            private double width;
            private double height;
            private double left;
            private double top;
            private double centerX;
            private double centerY;
            private double cornerRadius = 50d;

            /// <summary>
            /// All bounds start at 0, so the cached center is (0, 0) and cornerRadius keeps its
            /// default of 50.
            /// </summary>
            public RoundedBoundsForce()
            {
                centerX = left + width / 2d;
                centerY = top + height / 2d;
            }

            public RoundedBoundsForce(double left, double top, double width, double height, double cornerRadius)
            {
                // These lines run while the fields are still 0; SetBounds on the next line
                // overwrites the center with the real one.
                centerX = this.left + this.width / 2d;
                centerY = this.top + this.height / 2d;
                SetBounds(left, top, width, height);
                this.cornerRadius = cornerRadius;
            }

            public virtual void SetBounds(double left, double top, double width, double height)
            {
                this.left = left;
                this.top = top;
                this.width = width;
                this.height = height;
                centerX = this.left + this.width / 2d;
                centerY = this.top + this.height / 2d;
            }

            public virtual double CornerRadius
            {
                get => cornerRadius;
                set => cornerRadius = value;
            }

            public virtual double Height
            {
                get => height;
                set
                {
                    height = value;
                    centerY = top + value / 2d;
                }
            }

            public virtual double Width
            {
                get => width;
                set
                {
                    width = value;
                    centerX = left + value / 2d;
                }
            }

            public virtual double Left
            {
                get => left;
                set
                {
                    left = value;
                    centerX = value + width / 2d;
                }
            }

            public virtual double Top
            {
                get => top;
                set
                {
                    top = value;
                    centerY = value + height / 2d;
                }
            }

            /// <summary>
            /// Returns result unchanged if the width or height is not positive. The offset from the
            /// center is shifted by the vertex's GetMaxY on both axes. Outside the box the incoming
            /// result is only normalized.
            /// </summary>
            public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result)
            {
                IVector position = vertex.GetVector();
                if (!(width <= 0d) && height > 0d)
                {
                    double innerWidth = width - 2d * cornerRadius;
                    double innerHeight = height - 2d * cornerRadius;
                    double dx = position.GetX() - centerX - vertex.GetMaxY();
                    double dy = position.GetY() - centerY - vertex.GetMaxY();
                    if (!(Math.Abs(dx) > width / 2d) && Math.Abs(dy) <= height / 2d)
                    {
                        // Inside the inner core, which is the box shrunk by cornerRadius on each
                        // side, the result is the negated offset, i.e. it points from the vertex
                        // toward the center.
                        if (Math.Abs(dx) <= innerWidth / 2d && Math.Abs(dy) <= innerHeight / 2d)
                        {
                            result.Set(dx, dy, 0d);
                            result.Negate();
                            return result;
                        }
                        double pushX = 0d;
                        double pushY = 0d;
                        // In a side band the push is the distance to the near edge divided by
                        // cornerRadius. Example: width 200, radius 20, dx 90, dy 0 gives inner
                        // half-width 80, pushX = 100 - 90 = 10, result (0.5, 0, 0).
                        if (dx > innerWidth / 2d)
                        {
                            pushX = width / 2d - dx;
                            if (Math.Abs(dy) <= innerHeight / 2d)
                            {
                                result.Set(pushX / cornerRadius, 0d, 0d);
                                return result;
                            }
                        }
                        else if (dx < -innerWidth / 2d)
                        {
                            pushX = -width / 2d - dx;
                            if (Math.Abs(dy) <= innerHeight / 2d)
                            {
                                result.Set(pushX / cornerRadius, 0d, 0d);
                                return result;
                            }
                        }
                        if (dy > innerHeight / 2d)
                        {
                            pushY = height / 2d - dy;
                            if (Math.Abs(dx) <= innerWidth / 2d)
                            {
                                result.Set(0d, pushY / cornerRadius, 0d);
                                return result;
                            }
                        }
                        else if (dy < -innerHeight / 2d)
                        {
                            pushY = -height / 2d - dy;
                            if (Math.Abs(dx) <= innerWidth / 2d)
                            {
                                result.Set(0d, pushY / cornerRadius, 0d);
                                return result;
                            }
                        }
                        // Corner zone. Example: width and height 200, radius 20, dx = dy = 90
                        // gives pushes of 10 and cornerX = cornerY = 10, distance about 14.14,
                        // strength about 0.29. At dx = dy = 95 the distance is about 21.2, past
                        // the radius, so the result is only normalized.
                        double cornerX = cornerRadius - Math.Abs(pushX);
                        double cornerY = cornerRadius - Math.Abs(pushY);
                        double cornerDistance = Math.Sqrt(cornerX * cornerX + cornerY * cornerY);
                        if (cornerDistance > cornerRadius)
                        {
                            result.Normalize();
                            return result;
                        }
                        double strength = 1d - cornerDistance / cornerRadius;
                        result.Set(pushX, pushY, 0d);
                        result.Negate();
                        result.Translate(strength);
                        return result;
                    }
                    result.Normalize();
                    return result;
                }
                return result;
            }
        }
    }
}
