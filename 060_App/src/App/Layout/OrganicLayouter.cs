/*
 * Lays out a graph with a force-directed simulation in three dimensions and writes the resulting x
 * and y back as node centers. ApplyLayout first prepares state: PrepareGroups handles grouped
 * graphs by adding temporary hierarchy edges and hiding edges inside fixed groups, and
 * InitializeNodes builds one OrganicNode per node. The loop then repeatedly picks an active node
 * and sums jitter, gravity, a flattening pull in z, edge forces and repulsion into one shared
 * Displacement. It adapts that node's temperature and moves the node by a step of that length.
 * Members of fixed groups are stored as offsets from their group, so the group moves as a rigid
 * unit. WriteBackPositions and RestoreGroupedGraph run in finally blocks, and GroupAwareStage,
 * added in the constructor, picks the group handling before this core layouter runs.
 */
namespace App.Layout
{
    using Algorithms;
    using App.Geometry;
    using App.Maps;
    using Collections;
    using GraphAlgorithms;
    using GraphLayout;
    using Ranking;
    using System;
    using CompositeLayouter = GroupLayouting.CompositeLayouter;

    internal class OrganicLayouter : CanonicalMultiStageLayouter
    {
        /// <summary>
        /// Number of breadth-first layers around the sphere nodes that still move in
        /// sphere-of-action mode 1, matching the layer below 5 tests in InitializeNodes.
        /// </summary>
        internal const int MaximumTreeDepth = 5;
        /// <summary>
        /// Data provider key for a per-node boolean that names the nodes the layout may move.
        /// InitializeNodes, PlaceNewNodes and GetEdgeLength read it whenever sphereOfAction is not
        /// 0, so a provider must be registered in those modes.
        /// </summary>
        public static readonly object SphereOfActionNodesKey = "SPHERE_OF_ACTION_NODES";
        /// <summary>
        /// Data provider key for a per-node boolean that marks group nodes which move as rigid
        /// units. GroupAwareStage may create a provider under this key for one run and remove it
        /// afterwards.
        /// </summary>
        public static readonly object FixedGroupNodesKey = "y.layout.organic.OrganicLayouter.FIXED_GROUP_NODES_DPKEY";
        /// <summary>
        /// Data provider key for per-edge integer lengths. Values of 1 or more replace
        /// preferredEdgeLength for that edge, and the mere presence of the provider switches
        /// ApplyLayout to the edge-length force path.
        /// </summary>
        public static readonly object EdgeLengthDataKey = "OrganicLayouter.EDGE_LENGTH_DATA";
        /// <summary>
        /// maxTemperature is this factor times preferredEdgeLength, but at least 10. With the
        /// default length of 80 the cap is 1600.
        /// </summary>
        private const double MaxTemperatureFactor = 20.0;
        /// <summary>
        /// Lower clamp for the temperature of a node in UpdateStepLength, so an active node keeps
        /// moving by at least this step. PrepareGroups also compares compactness against this
        /// value.
        /// </summary>
        private const double MinTemperature = 0.1;
        /// <summary>
        /// Scales the random jitter. It is also the starting ForceLength of each OrganicNode, which
        /// keeps the first cosine in UpdateStepLength from dividing by zero.
        /// </summary>
        private const double Epsilon = 0.0001;
        private const sbyte KindNormal = 0;
        private const sbyte KindGroup = 1;
        private const sbyte KindHidden = 2;
        private const sbyte KindFixedGroup = 3;
        private const sbyte EdgeKindNormal = 0;
        private const sbyte EdgeKindToParent = 1;
        private const sbyte EdgeKindBetweenGroups = 3;
        /// <summary>
        /// Placement mode handed to every OrganicNode. 0 places nodes randomly in a cube, 1 puts
        /// all nodes at the origin, and any other value keeps the current centers. The value 2 also
        /// lowers the start temperature by a quarter.
        /// </summary>
        private sbyte initialPlacement = 1;
        /// <summary>
        /// 0 lays out all nodes. 1 moves the sphere nodes plus the nodes in their first four
        /// breadth-first layers. 2 moves only the sphere nodes.
        /// </summary>
        private sbyte sphereOfAction;
        private double initialTemperature = 0.65;
        /// <summary>
        /// The loop stops once totalTemperature is at most finalTemperature squared times the
        /// active node count.
        /// </summary>
        private double finalTemperature;
        /// <summary>
        /// preferredEdgeLength squared, computed in InitializeNodes.
        /// </summary>
        private double squaredEdgeLength;
        private double preferredEdgeLength = 80.0;
        /// <summary>
        /// Running sum of Temperature over the active nodes. UpdateStepLength keeps it current by
        /// subtracting the old value and adding the new one. It feeds the stop test.
        /// </summary>
        private double totalTemperature;
        /// <summary>
        /// Running sum of squared temperatures over the active nodes. AddPlanarForce divides by it,
        /// so the pull in z strengthens as the nodes cool.
        /// </summary>
        private double squaredTemperatureSum;
        private double maxTemperature;
        private double iterationFactor = 3.0;
        private bool obeyNodeSize = true;
        private bool useEdgeLengths = true;
        /// <summary>
        /// Holds the sum of the active node positions, not their mean. MoveNode updates it
        /// incrementally, and AddGravity and AddPlanarForce divide it by the active count.
        /// </summary>
        private Displacement barycenter;
        private double gravityFactor;
        /// <summary>
        /// gravityFactor divided by six times preferredEdgeLength. It stays 0, and gravity is
        /// skipped, while gravityFactor is 0.
        /// </summary>
        private double gravityStrength;
        /// <summary>
        /// preferredEdgeLength to the power -(attraction+1). For length 80 at level 1 this is
        /// 1/6400.
        /// </summary>
        private double attractionFactor;
        /// <summary>
        /// preferredEdgeLength to the power repulsion+1, for example 6400. At level 1 the pull
        /// d²/L² and the push L²/d² balance exactly at distance L.
        /// </summary>
        private double repulsionFactor;
        private long maximumDuration = 30000L;
        /// <summary>
        /// Incremented at the start of each force pass. The moved node and the partners whose
        /// forces are already counted get this stamp, so the repulsion pass can skip them without
        /// clearing any flags.
        /// </summary>
        private int visitCounter;
        private LayoutGraph graph;
        /// <summary>
        /// Indexed by node index and holds every node, movable or not. Positions of members of
        /// fixed groups are offsets from their group.
        /// </summary>
        private OrganicNode[] nodes;
        private int nodeCount;
        /// <summary>
        /// Only the nodes that may move. PickRandomNode reorders this array in place.
        /// </summary>
        private OrganicNode[] activeNodes;
        private RandomSampler random;
        private PausableTimer timer;
        private sbyte attraction = 1;
        private sbyte repulsion = 1;
        private double groupAttractionFactor;
        private double groupRepulsionFactor;
        /// <summary>
        /// Per edge index, the edge length to the power -(attraction+1). Filled only on the
        /// edge-length path, so each edge's pull and push cancel when its gap equals that edge's
        /// own length.
        /// </summary>
        private double[] edgeAttraction;
        /// <summary>
        /// Per edge index, the edge length to the power repulsion+1. It is the push term paired
        /// with edgeAttraction.
        /// </summary>
        private double[] edgeRepulsion;
        private bool treeBeautifier;
        private bool deterministicMode;
        private GroupTree groupTree;
        /// <summary>
        /// Temporary edges from each node in a non-fixed group to each of its group ancestors.
        /// PrepareGroups adds them and RestoreGroupedGraph removes them.
        /// </summary>
        private IObjectList hierarchyEdges;
        /// <summary>
        /// Edges whose two ends lie under the same topmost fixed group. They are taken out of the
        /// graph during the run and put back afterwards.
        /// </summary>
        private IObjectList hiddenEdges;
        /// <summary>
        /// Location of each fixed group before the run. RestoreGroupedGraph uses it to shift the
        /// bend points of hidden edges by the distance the group moved.
        /// </summary>
        private zaldaNia.yFiles.Util.IMap fixedGroupPositions;
        /// <summary>
        /// Per edge index. 1 marks a hierarchy edge to the direct parent group, 2 a hierarchy edge
        /// to a higher ancestor, 3 an edge that GroupTree.IsGroupEdge rejects, and 0 the remaining
        /// edges. It is null for ungrouped graphs.
        /// </summary>
        private sbyte[] edgeKinds;
        /// <summary>
        /// Number of iterations between time-limit and abort checks. InitializeNodes resets it to 1
        /// + 100000 / nodeCount, so 100 nodes give 1001.
        /// </summary>
        private int checkInterval = 1000;
        /// <summary>
        /// Exponents and mode chosen in PrepareGroups from GroupNodeCompactness. They set the
        /// distance powers of the group forces.
        /// </summary>
        private int groupAttractionExponent = 1;
        private int groupCompactnessMode = 1;
        private int groupRepulsionExponent = 1;
        private IRanker groupBoundsCalculator;
        /// <summary>
        /// Per node index, the index of the topmost fixed group that encloses the node, or -1.
        /// Nodes with a value of 0 or more never enter activeNodes.
        /// </summary>
        private int[] fixedAncestors;
        private double groupNodeCompactness = 0.2;
        private sbyte groupNodePolicy;

        public OrganicLayouter()
        {
            // Evaluates to 1.0. With the default, the loop therefore stops once the mean
            // temperature of the active nodes has fallen to 1.
            finalTemperature = Math.Max(MinTemperature, 1.0);
            groupBoundsCalculator = new DefaultGroupBoundsCalculator();
            // Runs GroupAwareStage ahead of the core layout so that GroupNodePolicy can decide how
            // group nodes reach ApplyLayout.
            base.AddLeadingStage(new GroupAwareStage(this));
            // Keeps group nodes in the graph, which lets PrepareGroups and GroupAwareStage see the
            // group hierarchy.
            HideGroupNodes = false;
            ((SelfLoopLayouter)SelfLoopLayouter).LayoutStyle = Visibility.DifferentNodeSize;
        }

        /// <summary>
        /// Get/set repulsion level for node forces.
        /// </summary>
        /// <p> This specifies the repulsion level for node forces. Repulsion forces serve to keep nodes further apart. Admitted
        /// values are 0, 1 and 2 representing low, medium and high repulsion forces respectively. The default is 1.
        /// </p>
        /// <value> Repulsion in the range [0,2] </value>
        /// <returns> Repulsion in the range [0,2] </returns>
        public virtual int Repulsion
        {
            get
            {
                return repulsion;
            }

            set
            {
                // Only 0, 1 and 2 are stored. The level becomes the exponent repulsion+1 in
                // repulsionFactor and selects the gap power in every repulsion law.
                if (value <= 2 && value >= 0)
                {
                    repulsion = (sbyte)value;
                }
                else
                {
                    throw new System.ArgumentException("Repulsion must lie within [0,2]");
                }
            }
        }


        /// <summary>
        /// Get/set attraction level for edge forces.
        /// </summary>
        /// <p> This specifies the attraction level for edge forces. Admitted values are 0, 1 and 2 representing low, medium and
        /// high attraction forces respectively. The default is 1.
        /// </p>
        /// <value> Attraction in the range [0,2] </value>
        /// <returns> Attraction in the range [0,2] </returns>
        public virtual int Attraction
        {
            get
            {
                return attraction;
            }

            set
            {
                // Only 0, 1 and 2 are stored. The level becomes the exponent attraction+1 in
                // attractionFactor and selects the gap power in every attraction law.
                if (value <= 2 && value >= 0)
                {
                    attraction = (sbyte) value;
                }
                else
                {
                    throw new System.ArgumentException("Attraction must lie within [0,2]");
                }
            }
        }


        /// <summary> Returns the instance responsible to determine the bounds of a group node representing a group cluster.</summary>
        /// <returns> the group bounds calculator.</returns>
        /// <value> the group bounds calculator</value>
        public virtual IRanker GroupBoundsCalculator
        {
            get
            {
                return groupBoundsCalculator;
            }

            set
            {
                // GroupAwareStage and RestoreGroupedGraph wrap this calculator in a
                // CenteredBoundsCalculator, so the value must not be null for grouped graphs under
                // those paths.
                groupBoundsCalculator = value;
            }
        }


        /// <summary>
        /// Get/set the group node compactness.
        /// </summary>
        /// <p> By configuring this property the compactness of group nodes can be adjusted. Higher numbers result in more
        /// compact group nodes, while lower numbers result in an expanded appearance of group nodes. The greater the number of
        /// nodes within a group node, the more distinct the effect of adjusting compactness is likely to appear. </p>
        /// <p> The value returned from this getter ranges between 0 and 1. </p>
        /// <value> Compactness value between 0 and 1.</value>
        /// <returns> compactness value. Default is 0.2.</returns>
        public virtual double GroupNodeCompactness
        {
            get
            {
                return groupNodeCompactness;
            }

            set
            {
                // The value is read only in PrepareGroups, so a change takes effect on the next
                // grouped run. A value of exactly 0 selects a separate mode with attraction
                // exponent 2.
                if (value >= 0.0 && value <= 1.0)
                {
                    groupNodeCompactness = value;
                }
                else
                {
                    throw new System.ArgumentException("GroupNodeCompatcness must lie within [0,1]");
                }
            }
        }


        /// <summary>
        /// Get/set the processing policy for group nodes.
        /// </summary>
        /// <value>Policy, one of the three supported values.</value>
        /// <returns>Policy</returns>
        public virtual Spacing GroupNodePolicy
        {
            get
            {
                return (Spacing) groupNodePolicy;
            }

            set
            {
                // Any other value throws with its numeric value as the message. GroupAwareStage
                // checks the stored number for 1 and 2.
                if (value != Spacing.UnfixedNodeLayout && value != Spacing.UnfixedLabelLayout && value != Spacing.UnfixedPortLayout)
                {
                    throw new System.ArgumentException(System.Convert.ToString((sbyte)value));
                }
                groupNodePolicy = (sbyte) value;
            }
        }


        /// <summary>
        /// Get/set the initial temperature value which is used to limit the amount of displacement caused by forces.
        /// </summary>
        /// <value> Positive float value </value>
        /// <returns> Initial temperature value limits displacement caused by forces </returns>
        public virtual double InitialTemperature
        {
            get
            {
                return initialTemperature;
            }

            set
            {
                // Not validated. InitializeNodes multiplies it by preferredEdgeLength and clamps
                // the result to [MinTemperature, maxTemperature], so 0.65 with length 80 gives a
                // starting step of 52.
                initialTemperature = value;
            }
        }


        /// <summary>
        /// Get/set the final temperature value which is used to limit the amount of displacement caused by forces.
        /// </summary>
        /// <p>
        /// The final temperature value is usually very close to zero to start the final fade out phase of the iterated layout.
        /// </p>
        /// <value> Positive float value close to zero </value>
        /// <returns> Final temperature value limits displacement caused by forces </returns>
        public virtual double FinalTemperature
        {
            get
            {
                return finalTemperature;
            }

            set
            {
                // Not validated. With 40 active nodes, 1.0 ends the loop at a temperature sum of
                // 40 and 0.5 ends it at 10.
                finalTemperature = value;
            }
        }


        /// <summary>
        /// Get/set whether deterministic mode is activated.
        /// </summary>
        /// <p>
        /// When the deterministic mode is activated repeated runs on the same graph will produce
        /// the same layout. This setting disables randomization of the layout. The default value is <c>false</c>.
        /// </p>
        /// <value> Activation of deterministic mode</value>
        /// <returns> Indication if deterministic mode is activated</returns>
        public virtual bool ActivateDeterministicMode
        {
            get
            {
                return deterministicMode;
            }

            set
            {
                // Read in InitializeNodes, which then seeds RandomSampler with a constant. Both
                // jitter and node picking then repeat across runs.
                deterministicMode = value;
            }
        }


        /// <summary>
        /// Get/set whether optimization for tree like structures is activated.
        /// </summary>
        /// <p>
        /// The default value is <c>false</c>.
        /// </p>
        /// <value> Activation of tree beautifier</value>
        /// <returns> Indication if tree beautifier is activated</returns>
        public virtual bool ActivateTreeBeautifier
        {
            get
            {
                return treeBeautifier;
            }

            set
            {
                // Affects only ungrouped graphs. ApplyLayout then initializes a CompactionContext
                // before the run and compacts after it.
                treeBeautifier = value;
            }
        }


        /// <summary>
        /// Get/set the gravity factor.
        /// </summary>
        /// <p>
        /// The gravity factor helps to pull the graph towards the center. This is necessary for some graphs with irregular
        /// structures. Usually this gravity factor is very small. Setting the value to 0 has the effect that no gravity is
        /// used. The default is 0.
        /// </p>
        /// <value> The gravity factor. </value>
        /// <returns> The gravity factor. </returns>
        public virtual double GravityFactor
        {
            get
            {
                return gravityFactor;
            }

            set
            {
                // Divided by six times preferredEdgeLength in InitializeNodes. For example, 0.48
                // with length 80 adds 1/1000 of the node's offset from the mean position to its
                // force.
                gravityFactor = value;
            }
        }


        /// <summary>
        /// Stored as an sbyte. Values 0, 1 and 2 select the modes handled in InitializeNodes.
        /// </summary>
        public virtual Justification SphereOfAction
        {
            get
            {
                return (Justification) sphereOfAction;
            }

            set
            {
                sphereOfAction = (sbyte)value;
                // Any mode other than 0 overwrites InitialPlacement. Setting InitialPlacement
                // afterwards changes it again.
                if (sphereOfAction != 0)
                    InitialPlacement = Alignment2.UnfixedPortLayout;
            }
        }


        public virtual Alignment2 InitialPlacement
        {
            get
            {
                return (Alignment2) initialPlacement;
            }

            set
            {
                // Read by each OrganicNode constructor and by the start-temperature choice in
                // InitializeNodes.
                initialPlacement = (sbyte) value;
            }
        }


        public virtual long MaximumDuration
        {
            get
            {
                return maximumDuration;
            }

            set
            {
                // Compared with the PausableTimer created in InitializeNodes once per
                // checkInterval iterations. Exceeding the limit ends the loop after the current
                // step.
                maximumDuration = value;
            }
        }


        public virtual double IterationFactor
        {
            get
            {
                return iterationFactor;
            }

            set
            {
                // Multiplies the squared active node count in the iteration cap computed by
                // ApplyLayout.
                iterationFactor = value;
            }
        }


        public virtual int PreferredEdgeLength
        {
            get
            {
                // Stored as a double, so the getter truncates toward zero.
                return (int) preferredEdgeLength;
            }

            set
            {
                // The base length L behind nearly every derived factor. InitializeNodes and
                // PrepareGroups read it, so it must be set before ApplyLayout.
                preferredEdgeLength = value;
            }
        }


        public virtual bool ObeyNodeSize
        {
            get
            {
                return obeyNodeSize;
            }

            set
            {
                // When true, forces use the gap between node circles of radius (width+height)/4
                // instead of the distance between centers.
                obeyNodeSize = value;
            }
        }


        public override bool CanApplyLayout(LayoutGraph layoutGraph)
        {
            // Accepts every graph. ApplyLayout itself returns early on null input or when no node
            // can move.
            return true;
        }


        public override void ApplyLayout(LayoutGraph layoutGraph)
        {
            // Null input leaves all state unchanged, including the graph field.
            if (layoutGraph == null)
            {
                return;
            }
            graph = layoutGraph;
            // Grouped graphs get the full preparation with hierarchy edges. PrepareGroups calls
            // InitializeNodes itself, so only the ungrouped branch calls it here.
            bool grouped = GroupTree.IsGrouped(layoutGraph);
            CompactionContext compaction = null;
            if (grouped)
            {
                if (!PrepareGroups(layoutGraph))
                {
                    return;
                }
            }
            else
            {
                // Created for every ungrouped run, but used only when the tree beautifier is on.
                compaction = new CompactionContext(layoutGraph);
                if (ActivateTreeBeautifier)
                {
                    compaction.Initialize();
                }
                // Returns before the try blocks, so on failure no positions are written and no
                // compaction runs.
                if (!InitializeNodes(layoutGraph, null))
                {
                    return;
                }
            }
            try
            {
                Displacement displacement = new Displacement();
                long iteration = 0L;
                // Iteration cap. With IterationFactor 3 and 100 active nodes this is 3·10000 +
                // 2000 = 32000. The next line raises small graphs to at least 10000.
                long maxIterations = (long) (iterationFactor * (double) Square(activeNodes.Length) + 20.0 * (double) activeNodes.Length);
                maxIterations = Math.Max(maxIterations, 10000L);
                // The stop test compares the sum of temperatures with finalTemperature² times the
                // active count, which amounts to a test on the mean temperature.
                double threshold = finalTemperature * finalTemperature * (double) activeNodes.Length;
                // countdown must be read after InitializeNodes has recomputed checkInterval from
                // the node count.
                int countdown = checkInterval;
                try
                {
                    // Three things end the loop: cooling to the threshold, reaching maxIterations,
                    // or the time limit, which forces iteration up to the cap.
                    while (!(totalTemperature <= threshold))
                    {
                        if (iteration >= maxIterations)
                        {
                            break;
                        }
                        // Masking to 31 bits keeps the int cast non-negative, which
                        // PickRandomNode's modulo needs.
                        OrganicNode node = PickRandomNode((int) (iteration & 2147483647L));
                        // Post-decrement, so the first check runs after checkInterval + 1
                        // iterations, and later checks run at the same spacing.
                        if (countdown-- == 0)
                        {
                            if (timer.Elapsed() > maximumDuration)
                            {
                                // The node just picked is still moved. Iteration then exceeds the
                                // cap and the loop exits at the next check.
                                iteration = maxIterations;
                            }
                            // An abort leaves through the catch below. The finally still writes
                            // back the positions reached so far.
                            zaldaNia.yFiles.Algorithms.AlgorithmAbortedException.ThrowIfAborted();
                            countdown = checkInterval;
                        }
                        // In sphere mode 1, nodes outside the sphere skip jitter, gravity and the
                        // planar force and react only to edges and repulsion.
                        if (sphereOfAction != 1 || node.IsFree)
                        {
                            // SetRandomJitter assigns rather than adds, so it also clears the
                            // shared displacement left over from the previous step.
                            SetRandomJitter(node, displacement);
                            AddGravity(node, displacement);
                            AddPlanarForce(node, displacement);
                        }
                        // The edge-length path is chosen in InitializeNodes. It uses per-edge
                        // balanced forces and repulsion that skips stamped nodes. The other path
                        // uses one global attraction law and the exponent repulsion.
                        if (useEdgeLengths)
                        {
                            ComputeEdgeLengthForces(node, displacement);
                            ComputeRepulsion(node, displacement);
                        }
                        else
                        {
                            ComputeAttraction(attraction, node, displacement);
                            ComputeExponentRepulsion(repulsion, node, displacement);
                        }
                        // Euclidean length of the summed force. It feeds both the temperature
                        // update and the normalization of the step.
                        double forceLength = Math.Sqrt(displacement.DeltaX * displacement.DeltaX + displacement.DeltaY * displacement.DeltaY + displacement.DeltaZ * displacement.DeltaZ);
                        // Must run before MoveNode, because it compares the new force with the
                        // force that MoveNode stored on the previous visit of this node.
                        UpdateStepLength(node, displacement, forceLength);
                        MoveNode(node, displacement, forceLength);
                        if (grouped)
                        {
                            // Updates the parent group's extent from its members' current
                            // positions, then eases the moved node's own radius toward its group
                            // target.
                            UpdateGroupExtent(node);
                            AdjustGroupRadius(node);
                        }
                        iteration += 1L;
                    }
                }
                catch (zaldaNia.yFiles.Algorithms.AlgorithmAbortedException)
                {
                }
                finally
                {
                    // Runs after a normal exit, an abort or any other exception from the loop.
                    // Positions reached so far are always copied to the graph.
                    WriteBackPositions();
                }
            }
            finally
            {
                if (grouped)
                {
                    // Removes the temporary hierarchy edges, restores hidden edges and recomputes
                    // group bounds even when the loop threw.
                    RestoreGroupedGraph();
                }
                else if (ActivateTreeBeautifier)
                {
                    // Only the ungrouped branch created the CompactionContext, which is why this
                    // sits in the else.
                    compaction.Compact();
                }
            }
        }

        private bool PrepareGroups(LayoutGraph layoutGraph)
        {
            // graph is set before the null check, so RestoreGroupedGraph and the helpers can rely
            // on it later.
            graph = layoutGraph;
            if (layoutGraph == null)
            {
                return false;
            }
            groupTree = new GroupTree(layoutGraph);
            // Initial capacity only; the list grows as hierarchy edges are added.
            hierarchyEdges = new ObjectList(500);
            ITypedAccessor fixedGroups = layoutGraph.GetDataProvider(OrganicLayouter.FixedGroupNodesKey);
            int[] layers = null;
            // In mode 1, the breadth-first layers from the sphere nodes are computed here and
            // passed to InitializeNodes so it does not compute them again.
            if (sphereOfAction == 1)
            {
                layers = new int[layoutGraph.NodeCount];
                IMutableStore layerMap = MapFactory.NodeMapFromInts(layers);
                BreadthFirstLayers.ComputeLayers(layoutGraph, layoutGraph.GetDataProvider(OrganicLayouter.SphereOfActionNodesKey), layerMap);
            }
            fixedAncestors = new int[layoutGraph.NodeCount];
            Vertex root = groupTree.Root;
            if (fixedGroups != null)
            {
                fixedGroupPositions = new HashMap();
            }
            INodeCursor nodeCursor = layoutGraph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Vertex node = nodeCursor.Node;
                // Start every node as not enclosed by any fixed group.
                fixedAncestors[node.Index] = -1;
                Vertex ancestor = groupTree.GetParent(node);
                // Top-level nodes get neither hierarchy edges nor a fixed ancestor.
                if (ancestor != root)
                {
                    bool insideFixedGroup = false;
                    if (fixedGroups != null)
                    {
                        // Scans all ancestors for a fixed group and stops at the first one found,
                        // the lowest.
                        while (ancestor != root)
                        {
                            if (fixedGroups.GetBoolValue(ancestor))
                            {
                                insideFixedGroup = true;
                                break;
                            }
                            ancestor = groupTree.GetParent(ancestor);
                        }
                    }
                    // A node outside every fixed group gets one new edge to each ancestor. For
                    // example, a node in group B inside top-level group A gets edges to B and to
                    // A, and B gets its own edge to A.
                    if (!insideFixedGroup)
                    {
                        ancestor = groupTree.GetParent(node);
                        while (ancestor != root)
                        {
                            hierarchyEdges.Add(layoutGraph.CreateEdge(node, ancestor));
                            ancestor = groupTree.GetParent(ancestor);
                        }
                    }
                    else
                    {
                        // Continues upward from the first fixed ancestor and keeps the highest
                        // fixed group found. That group is the rigid unit the node belongs to.
                        Vertex topFixedGroup = ancestor;
                        Vertex current = groupTree.GetParent(ancestor);
                        while (current != root)
                        {
                            if (fixedGroups.GetBoolValue(current))
                            {
                                topFixedGroup = current;
                            }
                            current = groupTree.GetParent(current);
                        }
                        fixedAncestors[node.Index] = topFixedGroup.Index;
                    }
                }
                nodeCursor.Advance();
            }
            if (fixedGroups != null)
            {
                hiddenEdges = new ObjectList(32);
                IEdgeCursor edgeCursor = layoutGraph.GetEdgeCursor();
                while (edgeCursor.IsValid)
                {
                    Edge edge = edgeCursor.Edge;
                    // The cursor is advanced before the edge may be removed, so removal does not
                    // disturb the iteration.
                    edgeCursor.Advance();
                    int sourceGroup = fixedAncestors[edge.Source.Index];
                    if (sourceGroup >= 0)
                    {
                        int targetGroup = fixedAncestors[edge.Target.Index];
                        if (targetGroup == sourceGroup)
                        {
                            // An edge inside one rigid unit cannot change its shape, so it leaves
                            // the graph for the run. It is kept for RestoreGroupedGraph and for
                            // the failure path below.
                            layoutGraph.RemoveEdgeSilently(edge);
                            hiddenEdges.Add(edge);
                        }
                    }
                }
            }
            // Sized after the hierarchy edges were added, so their indices fit.
            edgeKinds = new sbyte[layoutGraph.EdgeCount];
            for (int i = 0; i < hierarchyEdges.Count; i++)
            {
                Edge edge = (Edge)hierarchyEdges.GetElementAt(i);
                // Hierarchy edges always run from a node to an ancestor, so a target equal to the
                // direct parent means kind 1 and any other target means kind 2.
                if (groupTree.GetParent(edge.Source) == edge.Target)
                {
                    edgeKinds[edge.Index] = 1;
                }
                else
                {
                    edgeKinds[edge.Index] = 2;
                }
            }
            IEdgeCursor edgeCursor2 = layoutGraph.GetEdgeCursor();
            while (edgeCursor2.IsValid)
            {
                Edge edge = edgeCursor2.Edge;
                int index = edge.Index;
                // Non-hierarchy edges still have kind 0 here. They keep 0 if GroupTree.IsGroupEdge
                // accepts them and become 3 otherwise.
                if (edgeKinds[index] == 0)
                {
                    if (groupTree.IsGroupEdge(edge))
                    {
                        edgeKinds[index] = 0;
                    }
                    else
                    {
                        edgeKinds[index] = 3;
                    }
                }
                edgeCursor2.Advance();
            }
            double compactness = GroupNodeCompactness;
            double strength = 0.3;
            // Compactness 0 uses mode 0, attraction exponent 2 and the weakest strength, 0.001.
            if (compactness == 0.0)
            {
                groupCompactnessMode = 0;
                groupAttractionExponent = 2;
                groupRepulsionExponent = 0;
                strength = 0.001;
            }
            else if (compactness < OrganicLayouter.MinTemperature)
            {
                groupCompactnessMode = 1;
                groupAttractionExponent = 0;
                groupRepulsionExponent = 0;
                strength = 0.001 + 0.01 * compactness;
            }
            else
            {
                groupCompactnessMode = 1;
                groupAttractionExponent = 0;
                groupRepulsionExponent = 0;
                // At or above 0.1, strength grows with the cube. The default 0.2 gives 0.011 +
                // 0.08 = 0.091, and 1.0 gives 10.011.
                strength = 0.011 + compactness * compactness * compactness * 10.0;
            }
            // With exponent 0 and length 80 this is 1/80.
            groupAttractionFactor = Math.Pow(preferredEdgeLength, -(double) (groupAttractionExponent + 1));
            // For example 0.091 / 80 ≈ 0.00114 at the default compactness. Members' pull toward
            // their group is scaled from this.
            groupRepulsionFactor = strength * Math.Pow(preferredEdgeLength, -(double) (groupRepulsionExponent + 1));
            // On failure every graph change made above is undone here, because ApplyLayout returns
            // before its finally blocks.
            if (!InitializeNodes(layoutGraph, layers))
            {
                for (int i = 0; i < hierarchyEdges.Count; i++)
                {
                    layoutGraph.RemoveEdge((Edge)hierarchyEdges.GetElementAt(i));
                }
                hierarchyEdges = null;
                fixedAncestors = null;
                edgeKinds = null;
                if (groupTree != null)
                {
                    groupTree.Dispose();
                    groupTree = null;
                }
                if (hiddenEdges != null)
                {
                    for (int i = 0; i < hiddenEdges.Count; i++)
                    {
                        layoutGraph.AddEdgeSilently((Edge)hiddenEdges.GetElementAt(i));
                    }
                    hiddenEdges.Clear();
                }
                return false;
            }
            INodeCursor nodeCursor2 = layoutGraph.GetNodeCursor();
            while (nodeCursor2.IsValid)
            {
                Vertex node = nodeCursor2.Node;
                OrganicNode organicNode = nodes[node.Index];
                // Kind 0 is set for plain nodes, 1 for groups with children, and 3 for fixed
                // groups.
                if (!groupTree.IsGroupNode(node))
                {
                    organicNode.Kind = 0;
                }
                else if (fixedGroups != null && fixedGroups.GetBoolValue(node))
                {
                    // The position before the run is kept to shift hidden edge bends afterwards.
                    fixedGroupPositions.Put(node, layoutGraph.GetLocation(node));
                    organicNode.Kind = 3;
                    // Every descendant, at any depth, points to this group as Parent. Its position
                    // becomes an offset from the group center, with z set to 0, which makes it
                    // move with the group.
                    ObjectLinkedList descendants = groupTree.GetDescendants(node);
                    organicNode.Children = descendants;
                    for (ChainLink cell = descendants.FirstCell; cell != null; cell = cell.GetPrevious())
                    {
                        Vertex child = (Vertex) cell.Info;
                        OrganicNode childNode = nodes[child.Index];
                        childNode.Parent = organicNode;
                        childNode.PositionX = layoutGraph.GetCenterX(child) - layoutGraph.GetCenterX(node);
                        childNode.PositionY = layoutGraph.GetCenterY(child) - layoutGraph.GetCenterY(node);
                        childNode.PositionZ = 0.0;
                    }
                }
                else
                {
                    // A group node without children is treated as a plain node.
                    NodeList children = groupTree.GetChildren(node);
                    if (children != null && children.Count != 0)
                    {
                        organicNode.Kind = 1;
                        organicNode.Children = children;
                    }
                    else
                    {
                        organicNode.Kind = 0;
                    }
                }
                // Nodes not already attached to a fixed group take their direct group parent as
                // Parent.
                if (organicNode.Parent == null && groupTree.GetParent(node) != groupTree.Root)
                {
                    organicNode.Parent = nodes[groupTree.GetParent(node).Index];
                }
                nodeCursor2.Advance();
            }
            // Fills GroupSize and Radius of every non-empty, non-fixed group from the leaves
            // upward.
            ComputeGroupRadius(groupTree, groupTree.Root);
            return true;
        }

        /// <summary>
        /// Estimates the size of a group recursively, with nested groups first. For three leaf
        /// children of radius 10 and length 80: sum 900, /4 = 225, √225 + 72 = 87, 87² · 3 = 22707,
        /// √ ≈ 150.7, half ≈ 75.3, plus 80 ≈ 155.3.
        /// </summary>
        private double ComputeGroupRadius(GroupTree tree, Vertex group)
        {
            NodeList children = tree.GetChildren(group);
            double sum = 0.0;
            for (ChainLink cell = children.FirstCell; cell != null; cell = cell.GetPrevious())
            {
                Vertex child = (Vertex) cell.Info;
                OrganicNode organicNode = nodes[child.Index];
                double radius;
                // Fixed groups and empty groups keep their node radius and get no GroupSize, so
                // AdjustGroupRadius leaves them alone.
                if (tree.IsGroupNode(child) && !tree.GetChildren(child).Empty && organicNode.Kind != 3)
                {
                    radius = ComputeGroupRadius(tree, child);
                    organicNode.GroupSize = radius;
                    organicNode.Radius = radius;
                }
                else
                {
                    radius = nodes[child.Index].Radius;
                }
                // Three times the squared radius per child, to be averaged below.
                sum += radius * radius * 3.0;
            }
            // Divides by the child count plus one, so a single child of radius r contributes
            // 1.5r².
            double size = sum / (double) (children.Count + 1);
            size = Square(Math.Sqrt(size) + preferredEdgeLength * 0.9);
            // Grows with the square root of the child count and never falls below
            // preferredEdgeLength.
            return Math.Sqrt(size * (double) children.Count) * 0.5 + preferredEdgeLength;
        }

        /// <summary>
        /// Undoes PrepareGroups after the loop and then lets a CompositeLayouter recompute the
        /// group bounds.
        /// </summary>
        private void RestoreGroupedGraph()
        {
            if (hierarchyEdges != null)
            {
                for (int i = 0; i < hierarchyEdges.Count; i++)
                {
                    Edge edge = (Edge)hierarchyEdges.GetElementAt(i);
                    // The check lets a hierarchy edge already removed elsewhere be skipped.
                    if (graph.Contains(edge))
                    {
                        graph.RemoveEdge(edge);
                    }
                }
            }
            if (hiddenEdges != null)
            {
                for (int i = 0; i < hiddenEdges.Count; i++)
                {
                    Edge edge = (Edge)hiddenEdges.GetElementAt(i);
                    // Puts the hidden edge back without notification, mirroring its silent
                    // removal.
                    graph.AddEdgeSilently(edge);
                    IPathLayout path = graph.GetEdgeLayout(edge);
                    // Only bent edges need shifting. Straight routes follow the moved endpoints on
                    // their own.
                    if (path.GetPointCount() > 0)
                    {
                        // Both ends share one topmost fixed group, which is the source's Parent,
                        // so the bends move by the same offset as that group.
                        Vertex group = nodes[edge.Source.Index].Parent.Node;
                        Point2 current = graph.GetLocation(group);
                        Point2 original = (Point2)fixedGroupPositions.Get(group);
                        double dx = current.XCoord - original.XCoord;
                        double dy = current.YCoord - original.YCoord;
                        for (int j = 0; j < path.GetPointCount(); j++)
                        {
                            Point2 point = path.GetPoint(j);
                            path.SetPoint(j, point.XCoord + dx, point.YCoord + dy);
                        }
                    }
                }
            }
            // Runs with no core step and the configured bounds calculator wrapped in a
            // CenteredBoundsCalculator, so the grouped graph is finished after the hierarchy edges
            // are gone.
            new CompositeLayouter((ILayoutStep)null, (IRanker)new GroupAwareOrganicLayouter.CenteredBoundsCalculator(groupBoundsCalculator)).Apply(graph);
            // Releasing the state lets a later ungrouped run see null edgeKinds and
            // fixedAncestors.
            hierarchyEdges = null;
            fixedAncestors = null;
            edgeKinds = null;
            if (groupTree != null)
            {
                groupTree.Dispose();
                groupTree = null;
            }
            hiddenEdges = null;
        }

        /// <summary>
        /// Builds an OrganicNode per node, fills activeNodes and derives the force constants. It
        /// returns false when nothing can move, or in mode 1 when no node is marked as a sphere
        /// node.
        /// </summary>
        private bool InitializeNodes(LayoutGraph layoutGraph, int[] layers)
        {
            if (layoutGraph == null || layoutGraph.NodeCount < 1)
            {
                return false;
            }
            graph = layoutGraph;
            // The stamps of new nodes are 0, so starting at 1 keeps fresh nodes from matching a
            // stamp before the first pass.
            visitCounter = 1;
            timer = new PausableTimer();
            nodeCount = layoutGraph.NodeCount;
            squaredEdgeLength = Square(preferredEdgeLength);
            nodes = new OrganicNode[nodeCount];
            // Integer division. 10 nodes give 10001 iterations between checks and 200000 nodes
            // give 1.
            checkInterval = 1 + 100000 / nodeCount;
            // Gravity weakens as the preferred edge length grows.
            gravityStrength = gravityFactor / (preferredEdgeLength * 6.0);
            attractionFactor = Math.Pow(preferredEdgeLength, -(double) (attraction + 1));
            repulsionFactor = Math.Pow(preferredEdgeLength, (double) (repulsion + 1));
            totalTemperature = 0.0;
            squaredTemperatureSum = 0.0;
            barycenter = new Displacement();
            // For length 80 the cap is 1600. For length 0.2 the cap would be 4, so the 10 floor
            // applies.
            maxTemperature = Math.Max(MaxTemperatureFactor * preferredEdgeLength, 10.0);
            // A fixed seed makes the jitter and the picking order repeat across runs.
            if (ActivateDeterministicMode)
            {
                random = new RandomSampler(666L);
            }
            else
            {
                random = new RandomSampler();
            }
            double startTemperature;
            // For the default length 80: 0.65 · 80 = 52, or 39 with the extra factor 0.75, each
            // clamped to [0.1, maxTemperature].
            if (initialPlacement == 2)
            {
                startTemperature = Math.Max(MinTemperature, Math.Min(initialTemperature * preferredEdgeLength * 0.75, maxTemperature));
            }
            else
            {
                startTemperature = Math.Max(MinTemperature, Math.Min(initialTemperature * preferredEdgeLength, maxTemperature));
            }
            ITypedAccessor sphere = layoutGraph.GetDataProvider(OrganicLayouter.SphereOfActionNodesKey);
            // Ungrouped graphs in mode 1 reach here without layers, so they are computed from the
            // sphere nodes now.
            if (layers == null && sphereOfAction == 1)
            {
                layers = new int[nodeCount];
                IMutableStore layerMap = MapFactory.NodeMapFromInts(layers);
                BreadthFirstLayers.ComputeLayers(layoutGraph, sphere, layerMap);
            }
            int count = nodeCount;
            int sphereCount = 0;
            // The first pass only counts movable nodes and resets the routes of edges that may
            // change. The creation pass below must then fill exactly that many slots.
            switch ((sbyte) SphereOfAction)
            {
                // All nodes move, so every route is reset. Only members of fixed groups are not
                // counted.
                case 0:
                    LayoutUtilities.ResetAllEdgeRoutes(layoutGraph);
                    if (fixedAncestors != null)
                    {
                        for (int i = 0; i < fixedAncestors.Length; i++)
                        {
                            if (fixedAncestors[i] >= 0)
                            {
                                count--;
                            }
                        }
                    }
                    break;
                // Counts sphere nodes plus nodes in layers 0 to 4. touched marks them, so only the
                // edges at those nodes lose their routes.
                case 1:
                {
                    bool[] touched = new bool[layoutGraph.NodeCount];
                    count = 0;
                    INodeCursor nodeCursor = layoutGraph.GetNodeCursor();
                    while (nodeCursor.IsValid)
                    {
                        Vertex node = nodeCursor.Node;
                        if (fixedAncestors == null || fixedAncestors[node.Index] < 0)
                        {
                            if (sphere.GetBoolValue(node))
                            {
                                sphereCount++;
                                touched[node.Index] = true;
                            }
                            if (sphere.GetBoolValue(node) || (layers[node.Index] < 5 && layers[node.Index] >= 0))
                            {
                                count++;
                                touched[node.Index] = true;
                            }
                        }
                        nodeCursor.Advance();
                    }
                    // Without any sphere node there is nothing to anchor mode 1, so initialization
                    // fails and the run ends.
                    if (sphereCount < 1)
                    {
                        return false;
                    }
                    IEdgeCursor edgeCursor = layoutGraph.GetEdgeCursor();
                    while (edgeCursor.IsValid)
                    {
                        Edge edge = edgeCursor.Edge;
                        if (touched[edge.Source.Index] || touched[edge.Target.Index])
                        {
                            LayoutUtilities.ResetEdgeRoute(layoutGraph, edge);
                        }
                        edgeCursor.Advance();
                    }
                    break;
                }
                // Only sphere nodes move. Edges at them are reset, whether or not the node belongs
                // to a fixed group.
                case 2:
                {
                    count = 0;
                    IEdgeCursor edgeCursor = layoutGraph.GetEdgeCursor();
                    while (edgeCursor.IsValid)
                    {
                        Edge edge = edgeCursor.Edge;
                        if (sphere.GetBoolValue(edge.Source) || sphere.GetBoolValue(edge.Target))
                        {
                            LayoutUtilities.ResetEdgeRoute(layoutGraph, edge);
                        }
                        edgeCursor.Advance();
                    }
                    INodeCursor nodeCursor = layoutGraph.GetNodeCursor();
                    while (nodeCursor.IsValid)
                    {
                        Vertex node = nodeCursor.Node;
                        if (sphere.GetBoolValue(node) && (fixedAncestors == null || fixedAncestors[node.Index] < 0))
                        {
                            count++;
                        }
                        nodeCursor.Advance();
                    }
                    break;
                }
            }
            // Filled from the end through --count, so the array ends up full exactly when count
            // returns to 0.
            activeNodes = new OrganicNode[count];
            INodeCursor nodeCursor3 = layoutGraph.GetNodeCursor();
            while (nodeCursor3.IsValid)
            {
                Vertex node = nodeCursor3.Node;
                OrganicNode organicNode;
                // IsFree is true for sphere nodes in mode 1 and mode 2 and for every node in mode
                // 0. In mode 1, UpdateStepLength damps the others.
                if (sphereOfAction == 1)
                {
                    if (sphere.GetBoolValue(node))
                    {
                        organicNode = new OrganicNode(node, startTemperature, true, preferredEdgeLength, nodeCount, random, layoutGraph, initialPlacement);
                        if (fixedAncestors == null || fixedAncestors[node.Index] < 0)
                        {
                            activeNodes[--count] = organicNode;
                        }
                        else
                        {
                            organicNode.Temperature = 0.0;
                        }
                    }
                    else
                    {
                        // Nodes further out start cooler. With a start of 52, layer 0 gets 26 and
                        // layer 3 gets 10.4. Depth is later used for damping.
                        organicNode = new OrganicNode(node, startTemperature / (double)(layers[node.Index] + 2), false, preferredEdgeLength, nodeCount, random, layoutGraph, initialPlacement);
                        organicNode.Depth = layers[node.Index];
                        if (fixedAncestors == null || fixedAncestors[node.Index] < 0)
                        {
                            // Nodes beyond four layers stay in place with temperature 0 but still
                            // attract and repel the moving nodes.
                            if (layers[node.Index] < 5 && layers[node.Index] >= 0)
                            {
                                activeNodes[--count] = organicNode;
                            }
                            else
                            {
                                organicNode.Temperature = 0.0;
                            }
                        }
                        else
                        {
                            organicNode.Temperature = 0.0;
                        }
                    }
                }
                else if (sphereOfAction == 2)
                {
                    if (sphere.GetBoolValue(node))
                    {
                        organicNode = new OrganicNode(node, startTemperature, true, preferredEdgeLength, nodeCount, random, layoutGraph, initialPlacement);
                        if (fixedAncestors == null || fixedAncestors[node.Index] < 0)
                        {
                            activeNodes[--count] = organicNode;
                        }
                        else
                        {
                            organicNode.Temperature = 0.0;
                        }
                    }
                    else
                    {
                        // Non-sphere nodes in mode 2 are fixed obstacles with temperature 0.
                        organicNode = new OrganicNode(node, 0.0, false, preferredEdgeLength, nodeCount, random, layoutGraph, initialPlacement);
                    }
                }
                else
                {
                    organicNode = new OrganicNode(node, startTemperature, true, preferredEdgeLength, nodeCount, random, layoutGraph, initialPlacement);
                    // Members of fixed groups do not move themselves and are flattened to z 0.
                    // Their group moves them.
                    if (fixedAncestors != null && fixedAncestors[node.Index] >= 0)
                    {
                        organicNode.Temperature = 0.0;
                        organicNode.PositionZ = 0.0;
                    }
                    else
                    {
                        activeNodes[--count] = organicNode;
                    }
                }
                nodes[node.Index] = organicNode;
                nodeCursor3.Advance();
            }
            // Seeds the running temperature sums and the position sum from the active nodes only.
            for (int j = 0; j < activeNodes.Length; j++)
            {
                OrganicNode activeNode = activeNodes[j];
                totalTemperature += activeNode.Temperature;
                squaredTemperatureSum += Square(activeNode.Temperature);
                barycenter.DeltaX += activeNode.PositionX;
                barycenter.DeltaY += activeNode.PositionY;
                barycenter.DeltaZ += activeNode.PositionZ;
            }
            // Guards that the counting pass and the creation pass agreed.
            if (count > 0)
            {
                throw new System.Exception("Unexpected number of nodes allocated!");
            }
            // Mode 1 always takes the edge-length path, because GetEdgeLength keeps the current
            // length of edges outside the sphere.
            if (layoutGraph.GetDataProvider(OrganicLayouter.EdgeLengthDataKey) != null || sphereOfAction == 1)
            {
                useEdgeLengths = true;
            }
            else
            {
                useEdgeLengths = false;
            }
            if (useEdgeLengths)
            {
                edgeAttraction = new double[layoutGraph.EdgeCount];
                edgeRepulsion = new double[layoutGraph.EdgeCount];
                IEdgeCursor edgeCursor3 = layoutGraph.GetEdgeCursor();
                while (edgeCursor3.IsValid)
                {
                    Edge edge = edgeCursor3.Edge;
                    double length = GetEdgeLength(edge);
                    // For length 80 and level 1 these are 1/6400 and 6400, so an edge of gap g
                    // feels g²/6400 − 6400/g², which is zero at g = 80.
                    edgeAttraction[edge.Index] = Math.Pow(length, -(double)(attraction + 1));
                    edgeRepulsion[edge.Index] = Math.Pow(length, (double)(repulsion + 1));
                    edgeCursor3.Advance();
                }
            }
            if ((sbyte)SphereOfAction != 0)
            {
                // Runs after all nodes exist, because it averages neighbor positions from the
                // nodes array.
                PlaceNewNodes();
            }
            // A graph where nothing may move still returns false here, after nodes and routes were
            // already set up.
            return activeNodes.Length > 0;
        }

        /// <summary>
        /// Moves sphere nodes to the mean x and y of neighbors that are already positioned, in
        /// breadth-first order from the sphere nodes that touch other sphere nodes. z is left as it
        /// was.
        /// </summary>
        private void PlaceNewNodes()
        {
            ObjectLinkedList queue = new ObjectLinkedList();
            IMutableStore marks = graph.CreateNodeMap();
            object queued = new object();
            object placed = new object();
            ITypedAccessor sphere = graph.GetDataProvider(OrganicLayouter.SphereOfActionNodesKey);
            INodeCursor nodeCursor = graph.GetNodeCursor();
            while (nodeCursor.IsValid)
            {
                Vertex node = nodeCursor.Node;
                // Seeds the queue with every sphere node that has a sphere neighbor. The mark
                // keeps each node from being queued twice.
                if (sphere.GetBoolValue(node))
                {
                    INodeCursor neighbors = node.EnumerateNeighborNodes();
                    while (neighbors.IsValid)
                    {
                        Vertex neighbor = neighbors.Node;
                        if (sphere.GetBoolValue(neighbor) && marks.GetValue(neighbor) == null)
                        {
                            marks.SetObject(neighbor, queued);
                            queue.AddLast(neighbor);
                        }
                        neighbors.Advance();
                    }
                }
                nodeCursor.Advance();
            }
            // Each dequeued node queues its unmarked sphere neighbors, then averages the neighbors
            // that are sphere nodes or already placed.
            while (!queue.Empty)
            {
                Vertex node = (Vertex) queue.PopFirst();
                int neighborCount = 0;
                int sumX = 0;
                int sumY = 0;
                INodeCursor neighbors = node.EnumerateNeighborNodes();
                while (neighbors.IsValid)
                {
                    Vertex neighbor = neighbors.Node;
                    if (marks.GetValue(neighbor) == null && sphere.GetBoolValue(neighbor))
                    {
                        marks.SetObject(neighbor, queued);
                        queue.AddLast(neighbor);
                    }
                    if (sphere.GetBoolValue(neighbor) || marks.GetValue(neighbor) == placed)
                    {
                        // The running sums are truncated to int at each step. Neighbors at x 10.7
                        // and 20.6 give 10, then 30, and the integer mean 15.
                        sumX = (int)((double)sumX + nodes[neighbor.Index].PositionX);
                        sumY = (int)((double)sumY + nodes[neighbor.Index].PositionY);
                        neighborCount++;
                    }
                    neighbors.Advance();
                }
                // With no qualifying neighbor the node keeps its initial position.
                if (neighborCount > 0)
                {
                    nodes[node.Index].PositionX = sumX / neighborCount;
                    nodes[node.Index].PositionY = sumY / neighborCount;
                }
                // Marked as placed only after averaging, so a node never counts itself.
                marks.SetObject(node, placed);
            }
            graph.RegisterNodeMap(marks);
        }

        /// <summary>
        /// Picks a random node without repetition within each block of activeNodes.Length
        /// iterations, like a Fisher–Yates shuffle.
        /// </summary>
        private OrganicNode PickRandomNode(int iteration)
        {
            int length = activeNodes.Length;
            // The last unused slot. With 5 nodes, iterations 0 to 4 give slots 4, 3, 2, 1, 0, and
            // iteration 5 starts again at 4.
            int last = length - iteration % length - 1;
            // A random slot in [0, last]. Swapping it into last keeps it from being picked again
            // until the block ends.
            int picked = random.NextInt(last + 1);
            OrganicNode result = activeNodes[picked];
            activeNodes[picked] = activeNodes[last];
            activeNodes[last] = result;
            return result;
        }

        /// <summary>
        /// Edge-length path. Each edge gets a pull and a push tuned to that edge's own length,
        /// hierarchy edges pull members and groups together, and every partner is stamped so
        /// ComputeRepulsion skips it.
        /// </summary>
        private void ComputeEdgeLengthForces(OrganicNode node, Displacement displacement)
        {
            double sumX = 0.0;
            double sumY = 0.0;
            double sumZ = 0.0;
            // A new stamp per pass marks the node and its edge partners as handled.
            visitCounter++;
            node.VisitStamp = visitCounter;
            double ownGroupFactor;
            // Only groups with a computed GroupSize pull their members. The factor grows with the
            // cube of OriginalStep/GroupSize, so a group whose extent is twice its size pulls 8
            // times harder.
            if (node.Children != null && node.GroupSize > 0.0)
            {
                ownGroupFactor = Math.Pow(node.OriginalStep / node.GroupSize, 3.0) * groupRepulsionFactor;
            }
            else
            {
                ownGroupFactor = 0.0;
            }
            bool noEdgeKinds = edgeKinds == null;
            // For a fixed group, the edges that the group tree lists as leaving or entering it are
            // added with the group attraction law, combining member offsets with group positions.
            if (node.Kind == 3)
            {
                for (ChainLink cell = groupTree.GetEdgesGoingOut(node.Node).FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    Edge edge = (Edge) cell.Info;
                    OrganicNode source = nodes[edge.Source.Index];
                    OrganicNode target = nodes[edge.Target.Index];
                    target.VisitStamp = visitCounter;
                    double dx;
                    double dy;
                    double dz;
                    // A member of a fixed group has an offset for a position, so its group's
                    // position is added to get absolute coordinates.
                    if (source.Parent != null && source.Parent.Kind == 3)
                    {
                        dx = source.Parent.PositionX + source.PositionX - (node.PositionX + target.PositionX);
                        dy = source.Parent.PositionY + source.PositionY - (node.PositionY + target.PositionY);
                        dz = source.Parent.PositionZ + source.PositionZ - (node.PositionZ + target.PositionZ);
                    }
                    else
                    {
                        dx = source.PositionX - (node.PositionX + target.PositionX);
                        dy = source.PositionY - (node.PositionY + target.PositionY);
                        dz = source.PositionZ - (node.PositionZ + target.PositionZ);
                    }
                    double squared = dx * dx + dy * dy + dz * dz;
                    double force = 1.0;
                    if (obeyNodeSize)
                    {
                        double distance = Math.Sqrt(squared);
                        double gap = distance - (source.Radius + target.Radius);
                        // Overlapping endpoint circles get no group pull, so the pull never drives
                        // them further into each other.
                        if (gap <= 0.0)
                        {
                            continue;
                        }
                        // The division by distance lets dx · force carry the magnitude
                        // gap^(exponent+1) · factor along the edge direction.
                        force = groupAttractionFactor * Math.Pow(gap, (double)(groupAttractionExponent + 1)) / distance;
                    }
                    else
                    {
                        // Without node sizes, the factor times distance^exponent times dx gives a
                        // pull of magnitude factor · d^(exponent+1).
                        force = groupAttractionFactor * Math.Pow(squared, (double) groupAttractionExponent * 0.5);
                    }
                    sumX += dx * force;
                    sumY += dy * force;
                    sumZ += dz * force;
                }
                for (ChainLink cell = groupTree.GetEdgesGoingIn(node.Node).FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    Edge edge = (Edge) cell.Info;
                    OrganicNode target = nodes[edge.Target.Index];
                    OrganicNode source = nodes[edge.Source.Index];
                    source.VisitStamp = visitCounter;
                    double dx;
                    double dy;
                    double dz;
                    if (target.Parent != null && target.Parent.Kind == 3)
                    {
                        dx = target.Parent.PositionX + target.PositionX - (node.PositionX + source.PositionX);
                        dy = target.Parent.PositionY + target.PositionY - (node.PositionY + source.PositionY);
                        dz = target.Parent.PositionZ + target.PositionZ - (node.PositionZ + source.PositionZ);
                    }
                    else
                    {
                        dx = target.PositionX - (node.PositionX + source.PositionX);
                        dy = target.PositionY - (node.PositionY + source.PositionY);
                        dz = target.PositionZ - (node.PositionZ + source.PositionZ);
                    }
                    double squared = dx * dx + dy * dy + dz * dz;
                    double force = 1.0;
                    if (obeyNodeSize)
                    {
                        double distance = Math.Sqrt(squared);
                        double gap = distance - (target.Radius + source.Radius);
                        if (gap <= 0.0)
                        {
                            continue;
                        }
                        force = groupAttractionFactor * Math.Pow(gap, (double)(groupAttractionExponent + 1)) / distance;
                    }
                    else
                    {
                        force = groupAttractionFactor * Math.Pow(squared, (double) groupAttractionExponent * 0.5);
                    }
                    sumX += dx * force;
                    sumY += dy * force;
                    sumZ += dz * force;
                }
            }
            // In-edges. The vector points from this node toward the source, so a positive force
            // pulls the node toward it.
            for (Edge edge = node.Node.FirstInEdge; edge != null; edge = edge.NextInEdge)
            {
                int index = edge.Index;
                OrganicNode other = nodes[edge.Source.Index];
                other.VisitStamp = visitCounter;
                OrganicNode otherParent = other.Parent;
                double dx;
                double dy;
                double dz;
                if (otherParent != null && otherParent.Kind == 3)
                {
                    dx = otherParent.PositionX + other.PositionX - node.PositionX;
                    dy = otherParent.PositionY + other.PositionY - node.PositionY;
                    dz = otherParent.PositionZ + other.PositionZ - node.PositionZ;
                }
                else
                {
                    dx = other.PositionX - node.PositionX;
                    dy = other.PositionY - node.PositionY;
                    dz = other.PositionZ - node.PositionZ;
                }
                double squared = dx * dx + dy * dy + dz * dz;
                double force = 1.0;
                double distance = Math.Sqrt(squared);
                // Two nodes at the same point give no direction, so the edge is skipped.
                if (distance != 0.0)
                {
                    double gap;
                    if (obeyNodeSize)
                    {
                        // The 1E-06 floor keeps overlapping nodes from dividing by zero or by a
                        // negative gap.
                        gap = Math.Max(1E-06, distance - (node.Radius + other.Radius));
                    }
                    else
                    {
                        gap = distance;
                    }
                    // Plain edges, and all edges of ungrouped graphs, use the balanced edge law
                    // further below.
                    if (!noEdgeKinds && edgeKinds[index] != 0)
                    {
                        sbyte kind = edgeKinds[index];
                        // Edges to higher ancestors only mark the ancestor as visited. They add no
                        // force, and the ancestor adds no repulsion.
                        if (kind == 2)
                        {
                            continue;
                        }
                        // A member pulls its own group. ownGroupFactor is 0 unless this node is a
                        // group with a GroupSize.
                        if (kind == 1)
                        {
                            force = ownGroupFactor * Math.Pow(distance, (double)(groupRepulsionExponent + 1));
                        }
                        else if (kind == 3)
                        {
                            // Kind 3 edges pull with the group attraction law plus the usual edge
                            // push.
                            force = groupAttractionFactor * Math.Pow(distance, (double)(groupAttractionExponent + 1));
                            int repulsionLevel = repulsion;
                            if (repulsionLevel != 0)
                            {
                                if (repulsionLevel != 1)
                                {
                                    if (repulsionLevel != 2)
                                    {
                                        force -= edgeRepulsion[index] / Math.Pow(gap, (double)(repulsion + 1));
                                    }
                                    else
                                    {
                                        force -= edgeRepulsion[index] / (gap * gap * gap);
                                    }
                                }
                                else
                                {
                                    force -= edgeRepulsion[index] / (gap * gap);
                                }
                            }
                            else
                            {
                                force -= edgeRepulsion[index] / gap;
                            }
                        }
                        else
                        {
                            // Any other kind contributes nothing.
                            force = 0.0;
                        }
                    }
                    else
                    {
                        // Balanced law: gap^(a+1)/len^(a+1) − len^(r+1)/gap^(r+1). It is zero at
                        // gap = len, pulls when the gap is longer and pushes when it is shorter.
                        int attractionLevel = attraction;
                        if (attractionLevel != 0)
                        {
                            if (attractionLevel != 1)
                            {
                                if (attractionLevel != 2)
                                {
                                    force = Math.Pow(gap, (double)(attraction + 1)) * edgeAttraction[index];
                                }
                                else
                                {
                                    force = gap * gap * gap * edgeAttraction[index];
                                }
                            }
                            else
                            {
                                force = gap * gap * edgeAttraction[index];
                            }
                        }
                        else
                        {
                            force = gap * edgeAttraction[index];
                        }
                        int repulsionLevel = repulsion;
                        if (repulsionLevel != 0)
                        {
                            if (repulsionLevel != 1)
                            {
                                if (repulsionLevel != 2)
                                {
                                    force -= edgeRepulsion[index] / Math.Pow(gap, (double)(repulsion + 1));
                                }
                                else
                                {
                                    force -= edgeRepulsion[index] / (gap * gap * gap);
                                }
                            }
                            else
                            {
                                force -= edgeRepulsion[index] / (gap * gap);
                            }
                        }
                        else
                        {
                            force -= edgeRepulsion[index] / gap;
                        }
                    }
                    // Turns the scalar into a factor on (dx, dy, dz) so that the added vector has
                    // length |force|.
                    force /= distance;
                    sumX += dx * force;
                    sumY += dy * force;
                    sumZ += dz * force;
                }
            }
            // Out-edges mirror the in-edge logic. Here the other end is the target, and for kind 1
            // the other end is the parent group.
            for (Edge edge = node.Node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
            {
                int index = edge.Index;
                OrganicNode other = nodes[edge.Target.Index];
                other.VisitStamp = visitCounter;
                OrganicNode otherParent = other.Parent;
                double dx;
                double dy;
                double dz;
                if (otherParent != null && otherParent.Kind == 3)
                {
                    dx = otherParent.PositionX + other.PositionX - node.PositionX;
                    dy = otherParent.PositionY + other.PositionY - node.PositionY;
                    dz = otherParent.PositionZ + other.PositionZ - node.PositionZ;
                }
                else
                {
                    dx = other.PositionX - node.PositionX;
                    dy = other.PositionY - node.PositionY;
                    dz = other.PositionZ - node.PositionZ;
                }
                double squared = dx * dx + dy * dy + dz * dz;
                double force = 1.0;
                double distance = Math.Sqrt(squared);
                if (distance != 0.0)
                {
                    double gap;
                    if (obeyNodeSize)
                    {
                        gap = Math.Max(1E-06, distance - (node.Radius + other.Radius));
                    }
                    else
                    {
                        gap = distance;
                    }
                    if (!noEdgeKinds && edgeKinds[index] != 0)
                    {
                        sbyte kind = edgeKinds[index];
                        if (kind == 2)
                        {
                            continue;
                        }
                        if (kind == 1)
                        {
                            // The pull toward the parent is scaled by how far the parent's extent
                            // exceeds its GroupSize.
                            double parentGroupFactor = Math.Pow(other.OriginalStep / other.GroupSize, 3.0) * groupRepulsionFactor;
                            force = parentGroupFactor * Math.Pow(distance, (double)(groupRepulsionExponent + 1));
                        }
                        else if (kind == 3)
                        {
                            force = groupAttractionFactor * Math.Pow(distance, (double)(groupAttractionExponent + 1));
                            int repulsionLevel = repulsion;
                            if (repulsionLevel != 0)
                            {
                                if (repulsionLevel != 1)
                                {
                                    if (repulsionLevel != 2)
                                    {
                                        force -= edgeRepulsion[index] / Math.Pow(gap, (double)(repulsion + 1));
                                    }
                                    else
                                    {
                                        force -= edgeRepulsion[index] / (gap * gap * gap);
                                    }
                                }
                                else
                                {
                                    force -= edgeRepulsion[index] / (gap * gap);
                                }
                            }
                            else
                            {
                                force -= edgeRepulsion[index] / gap;
                            }
                        }
                        else
                        {
                            force = 0.0;
                        }
                    }
                    else
                    {
                        int attractionLevel = attraction;
                        if (attractionLevel != 0)
                        {
                            if (attractionLevel != 1)
                            {
                                if (attractionLevel != 2)
                                {
                                    force = Math.Pow(gap, (double)(attraction + 1)) * edgeAttraction[index];
                                }
                                else
                                {
                                    force = gap * gap * gap * edgeAttraction[index];
                                }
                            }
                            else
                            {
                                force = gap * gap * edgeAttraction[index];
                            }
                        }
                        else
                        {
                            force = gap * edgeAttraction[index];
                        }
                        int repulsionLevel = repulsion;
                        if (repulsionLevel != 0)
                        {
                            if (repulsionLevel != 1)
                            {
                                if (repulsionLevel != 2)
                                {
                                    force -= edgeRepulsion[index] / Math.Pow(gap, (double)(repulsion + 1));
                                }
                                else
                                {
                                    force -= edgeRepulsion[index] / (gap * gap * gap);
                                }
                            }
                            else
                            {
                                force -= edgeRepulsion[index] / (gap * gap);
                            }
                        }
                        else
                        {
                            force -= edgeRepulsion[index] / gap;
                        }
                    }
                    force /= distance;
                    sumX += dx * force;
                    sumY += dy * force;
                    sumZ += dz * force;
                }
            }
            // Adds, rather than assigns, onto the jitter, gravity and planar forces already in the
            // displacement.
            displacement.DeltaX += sumX;
            displacement.DeltaY += sumY;
            displacement.DeltaZ += sumZ;
        }

        /// <summary>
        /// Repulsion for the edge-length path. A fixed group repels through each of its members at
        /// their absolute positions, and all of that is added to the group's own displacement, so
        /// the whole unit moves.
        /// </summary>
        private void ComputeRepulsion(OrganicNode node, Displacement displacement)
        {
            OrganicNode group = node;
            if (group != null && group.Kind == 3)
            {
                for (ChainLink cell = group.Children.FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    OrganicNode child = nodes[((Vertex)cell.Info).Index];
                    double savedX = child.PositionX;
                    double savedY = child.PositionY;
                    double savedZ = child.PositionZ;
                    // Shifts the member to absolute coordinates for the call. The saved offset is
                    // restored right after.
                    child.PositionX += group.PositionX;
                    child.PositionY += group.PositionY;
                    child.PositionZ += group.PositionZ;
                    // Gives the member the group's stamp, so nodes already counted through the
                    // group's edges are skipped for it too.
                    child.VisitStamp = node.VisitStamp;
                    ComputeRepulsionForNode(child, displacement);
                    child.PositionX = savedX;
                    child.PositionY = savedY;
                    child.PositionZ = savedZ;
                }
            }
            // The group node, or a plain node, adds its own repulsion last.
            ComputeRepulsionForNode(node, displacement);
        }

        /// <summary>
        /// Pushes the node away from every unstamped node, using repulsionFactor / gap^(r+1). At
        /// level 1 with length 80 and gap 160 the push is 6400/25600 = 0.25.
        /// </summary>
        private void ComputeRepulsionForNode(OrganicNode node, Displacement displacement)
        {
            double sumX = 0.0;
            double sumY = 0.0;
            double sumZ = 0.0;
            for (int i = nodeCount - 1; i >= 0; i--)
            {
                OrganicNode other = nodes[i];
                // Stamped nodes are the node itself and its edge partners, whose push was already
                // included in the edge law.
                if (other.VisitStamp != node.VisitStamp)
                {
                    OrganicNode otherParent = other.Parent;
                    double dx;
                    double dy;
                    double dz;
                    if (otherParent != null && otherParent.Kind == 3)
                    {
                        // Members of the same fixed group, or of the fixed group being moved,
                        // exert no push on each other.
                        if (otherParent == node || otherParent == node.Parent)
                        {
                            continue;
                        }
                        dx = node.PositionX - (otherParent.PositionX + other.PositionX);
                        dy = node.PositionY - (otherParent.PositionY + other.PositionY);
                        dz = node.PositionZ - (otherParent.PositionZ + other.PositionZ);
                    }
                    else
                    {
                        dx = node.PositionX - other.PositionX;
                        dy = node.PositionY - other.PositionY;
                        dz = node.PositionZ - other.PositionZ;
                    }
                    double squared = dx * dx + dy * dy + dz * dz;
                    // A node at exactly the same point has no direction and is skipped.
                    if (squared != 0.0)
                    {
                        double force = 1.0;
                        double distance = Math.Sqrt(squared);
                        double gap;
                        if (obeyNodeSize)
                        {
                            // Overlap is floored at 1E-06, giving a very large push. MoveNode
                            // limits the resulting step to the temperature anyway.
                            gap = Math.Max(1E-06, distance - (node.Radius + other.Radius));
                        }
                        else
                        {
                            gap = distance;
                        }
                        int repulsionLevel = repulsion;
                        if (repulsionLevel != 0)
                        {
                            if (repulsionLevel != 1)
                            {
                                if (repulsionLevel != 2)
                                {
                                    // The extra division by distance makes dx · force have
                                    // magnitude repulsionFactor / gap^(r+1).
                                    force = repulsionFactor / (Math.Pow(gap, (double)(repulsion + 1)) * distance);
                                }
                                else
                                {
                                    force = repulsionFactor / (gap * gap * gap * distance);
                                }
                            }
                            else
                            {
                                force = repulsionFactor / (gap * gap * distance);
                            }
                        }
                        else
                        {
                            force = repulsionFactor / (gap * distance);
                        }
                        sumX += dx * force;
                        sumY += dy * force;
                        sumZ += dz * force;
                    }
                }
            }
            displacement.DeltaX += sumX;
            displacement.DeltaY += sumY;
            displacement.DeltaZ += sumZ;
        }

        /// <summary>
        /// Global-law attraction path. Each edge pulls with attractionFactor · d^(exponent+1), or
        /// with gap^(exponent+1) when node sizes count. Hierarchy and fixed-group edges use the
        /// group laws.
        /// </summary>
        private void ComputeAttraction(int exponent, OrganicNode node, Displacement displacement)
        {
            double sumX = 0.0;
            double sumY = 0.0;
            double sumZ = 0.0;
            // Only the node, fixed-group partners and partners over kind 1 or kind 2 edges are
            // stamped here. Plain neighbors still repel it in ComputeExponentRepulsionForNode.
            visitCounter++;
            node.VisitStamp = visitCounter;
            double ownGroupFactor;
            // Only groups with children (Kind 1) pull their members here. The ratio uses
            // OriginalStep, the current extent updated by UpdateGroupExtent.
            if (node.Kind == 1)
            {
                ownGroupFactor = Math.Pow(node.OriginalStep / node.GroupSize, 3.0) * groupRepulsionFactor;
            }
            else
            {
                ownGroupFactor = 0.0;
            }
            bool hasEdgeKinds = edgeKinds != null;
            // Same fixed-group handling as in ComputeEdgeLengthForces.
            if (node.Kind == 3)
            {
                for (ChainLink cell = groupTree.GetEdgesGoingOut(node.Node).FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    Edge edge = (Edge) cell.Info;
                    OrganicNode source = nodes[edge.Source.Index];
                    OrganicNode target = nodes[edge.Target.Index];
                    target.VisitStamp = visitCounter;
                    double dx;
                    double dy;
                    double dz;
                    if (source.Parent != null && source.Parent.Kind == 3)
                    {
                        dx = source.Parent.PositionX + source.PositionX - (node.PositionX + target.PositionX);
                        dy = source.Parent.PositionY + source.PositionY - (node.PositionY + target.PositionY);
                        dz = source.Parent.PositionZ + source.PositionZ - (node.PositionZ + target.PositionZ);
                    }
                    else
                    {
                        dx = source.PositionX - (node.PositionX + target.PositionX);
                        dy = source.PositionY - (node.PositionY + target.PositionY);
                        dz = source.PositionZ - (node.PositionZ + target.PositionZ);
                    }
                    double squared = dx * dx + dy * dy + dz * dz;
                    double force = 1.0;
                    if (obeyNodeSize)
                    {
                        double distance = Math.Sqrt(squared);
                        double gap = distance - (source.Radius + target.Radius);
                        if (gap <= 0.0)
                        {
                            continue;
                        }
                        force = groupAttractionFactor * Math.Pow(gap, (double)(groupAttractionExponent + 1)) / distance;
                    }
                    else
                    {
                        force = groupAttractionFactor * Math.Pow(squared, (double) groupAttractionExponent * 0.5);
                    }
                    sumX += dx * force;
                    sumY += dy * force;
                    sumZ += dz * force;
                }
                for (ChainLink cell = groupTree.GetEdgesGoingIn(node.Node).FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    Edge edge = (Edge) cell.Info;
                    OrganicNode target = nodes[edge.Target.Index];
                    OrganicNode source = nodes[edge.Source.Index];
                    source.VisitStamp = visitCounter;
                    double dx;
                    double dy;
                    double dz;
                    if (target.Parent != null && target.Parent.Kind == 3)
                    {
                        dx = target.Parent.PositionX + target.PositionX - (node.PositionX + source.PositionX);
                        dy = target.Parent.PositionY + target.PositionY - (node.PositionY + source.PositionY);
                        dz = target.Parent.PositionZ + target.PositionZ - (node.PositionZ + source.PositionZ);
                    }
                    else
                    {
                        dx = target.PositionX - (node.PositionX + source.PositionX);
                        dy = target.PositionY - (node.PositionY + source.PositionY);
                        dz = target.PositionZ - (node.PositionZ + source.PositionZ);
                    }
                    double squared = dx * dx + dy * dy + dz * dz;
                    double force = 1.0;
                    if (obeyNodeSize)
                    {
                        double distance = Math.Sqrt(squared);
                        double gap = distance - (target.Radius + source.Radius);
                        if (gap <= 0.0)
                        {
                            continue;
                        }
                        force = groupAttractionFactor * Math.Pow(gap, (double)(groupAttractionExponent + 1)) / distance;
                    }
                    else
                    {
                        force = groupAttractionFactor * Math.Pow(squared, (double) groupAttractionExponent * 0.5);
                    }
                    sumX += dx * force;
                    sumY += dy * force;
                    sumZ += dz * force;
                }
            }
            for (Edge edge = node.Node.FirstInEdge; edge != null; edge = edge.NextInEdge)
            {
                int index = edge.Index;
                OrganicNode other = nodes[edge.Source.Index];
                OrganicNode otherParent = other.Parent;
                double dx;
                double dy;
                double dz;
                if (otherParent != null && otherParent.Kind == 3)
                {
                    dx = otherParent.PositionX + other.PositionX - node.PositionX;
                    dy = otherParent.PositionY + other.PositionY - node.PositionY;
                    dz = otherParent.PositionZ + other.PositionZ - node.PositionZ;
                }
                else
                {
                    dx = other.PositionX - node.PositionX;
                    dy = other.PositionY - node.PositionY;
                    dz = other.PositionZ - node.PositionZ;
                }
                double squared = dx * dx + dy * dy + dz * dz;
                double force = 1.0;
                // Plain edges and ungrouped graphs fall through to the global attraction law
                // below.
                if (hasEdgeKinds && edgeKinds[index] != 0)
                {
                    sbyte kind = edgeKinds[index];
                    // The member pulls its group with strength ownGroupFactor ·
                    // d^(groupRepulsionExponent+1).
                    if (kind == 1)
                    {
                        other.VisitStamp = visitCounter;
                        force = ownGroupFactor * Math.Pow(squared, (double)groupRepulsionExponent * 0.5);
                    }
                    else if (kind == 2)
                    {
                        other.VisitStamp = visitCounter;
                        continue;
                    }
                    else if (kind == 3)
                    {
                        if (obeyNodeSize)
                        {
                            double distance = Math.Sqrt(squared);
                            double gap = distance - (other.Radius + node.Radius);
                            if (!(gap > 0.0))
                            {
                                continue;
                            }
                            force = groupAttractionFactor * Math.Pow(gap, (double)(groupAttractionExponent + 1)) / distance;
                        }
                        else
                        {
                            force = groupAttractionFactor * Math.Pow(squared, (double) groupAttractionExponent * 0.5);
                        }
                    }
                    else
                    {
                        // Kinds other than 1, 2 and 3 add nothing.
                        continue;
                    }
                }
                else if (obeyNodeSize)
                {
                    double distance = Math.Sqrt(squared);
                    double gap = distance - (other.Radius + node.Radius);
                    if (gap <= 0.0)
                    {
                        continue;
                    }
                    // Cases 0 to 2 spell out the powers. Other exponents use Math.Pow.
                    switch (exponent)
                    {
                        case 0:
                            force = gap * attractionFactor / distance;
                            break;
                        case 1:
                            force = gap * gap * attractionFactor / distance;
                            break;
                        case 2:
                            force = gap * gap * gap * attractionFactor / distance;
                            break;
                        default:
                            force = attractionFactor * Math.Pow(gap, (double) (exponent + 1)) / distance;
                            break;
                    }
                }
                else
                {
                    // Without node sizes, attractionFactor · d^exponent · dx gives magnitude
                    // d^(exponent+1)/L^(exponent+1), which is 1 at d = L for any level.
                    switch (exponent)
                    {
                        case 0:
                            force = attractionFactor;
                            break;
                        case 1:
                            force = attractionFactor * Math.Sqrt(squared);
                            break;
                        case 2:
                            force = attractionFactor * squared;
                            break;
                        default:
                            force = attractionFactor * Math.Pow(squared, (double) exponent * 0.5);
                            break;
                    }
                }
                sumX += dx * force;
                sumY += dy * force;
                sumZ += dz * force;
            }
            // Out-edges mirror the in-edge logic with the target as the other end. For kind 1 the
            // pull uses the parent group's ratio.
            for (Edge edge = node.Node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
            {
                int index = edge.Index;
                OrganicNode other = nodes[edge.Target.Index];
                OrganicNode otherParent = other.Parent;
                double dx;
                double dy;
                double dz;
                if (otherParent != null && otherParent.Kind == 3)
                {
                    dx = otherParent.PositionX + other.PositionX - node.PositionX;
                    dy = otherParent.PositionY + other.PositionY - node.PositionY;
                    dz = otherParent.PositionZ + other.PositionZ - node.PositionZ;
                }
                else
                {
                    dx = other.PositionX - node.PositionX;
                    dy = other.PositionY - node.PositionY;
                    dz = other.PositionZ - node.PositionZ;
                }
                double squared = dx * dx + dy * dy + dz * dz;
                double force = 1.0;
                if (hasEdgeKinds && edgeKinds[index] != 0)
                {
                    sbyte kind = edgeKinds[index];
                    if (kind == 1)
                    {
                        other.VisitStamp = visitCounter;
                        force = Math.Pow(other.OriginalStep / other.GroupSize, 3.0) * groupRepulsionFactor * Math.Pow(squared, (double)groupRepulsionExponent * 0.5);
                    }
                    else if (kind == 2)
                    {
                        other.VisitStamp = visitCounter;
                        continue;
                    }
                    else if (kind == 3)
                    {
                        if (obeyNodeSize)
                        {
                            double distance = Math.Sqrt(squared);
                            double gap = distance - (other.Radius + node.Radius);
                            if (!(gap > 0.0))
                            {
                                continue;
                            }
                            force = groupAttractionFactor * Math.Pow(gap, (double)(groupAttractionExponent + 1)) / distance;
                        }
                        else
                        {
                            force = groupAttractionFactor * Math.Pow(squared, (double) groupAttractionExponent * 0.5);
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (obeyNodeSize)
                {
                    double distance = Math.Sqrt(squared);
                    double gap = distance - (other.Radius + node.Radius);
                    if (gap <= 0.0)
                    {
                        continue;
                    }
                    switch (exponent)
                    {
                        case 0:
                            force = gap * attractionFactor / distance;
                            break;
                        case 1:
                            force = gap * gap * attractionFactor / distance;
                            break;
                        case 2:
                            force = gap * gap * gap * attractionFactor / distance;
                            break;
                        default:
                            force = attractionFactor * Math.Pow(gap, (double) (exponent + 1)) / distance;
                            break;
                    }
                }
                else
                {
                    switch (exponent)
                    {
                        case 0:
                            force = attractionFactor;
                            break;
                        case 1:
                            force = attractionFactor * Math.Sqrt(squared);
                            break;
                        case 2:
                            force = attractionFactor * squared;
                            break;
                        default:
                            force = attractionFactor * Math.Pow(squared, (double) exponent * 0.5);
                            break;
                    }
                }
                sumX += dx * force;
                sumY += dy * force;
                sumZ += dz * force;
            }
            displacement.DeltaX += sumX;
            displacement.DeltaY += sumY;
            displacement.DeltaZ += sumZ;
        }

        /// <summary>
        /// Exponent repulsion for the global-law path. A fixed group's members repel at absolute
        /// positions into the group's displacement, as in ComputeRepulsion.
        /// </summary>
        private void ComputeExponentRepulsion(int exponent, OrganicNode node, Displacement displacement)
        {
            OrganicNode group = node;
            if (group != null && group.Kind == 3)
            {
                for (ChainLink cell = group.Children.FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    OrganicNode child = nodes[((Vertex)cell.Info).Index];
                    double savedX = child.PositionX;
                    double savedY = child.PositionY;
                    double savedZ = child.PositionZ;
                    child.PositionX += group.PositionX;
                    child.PositionY += group.PositionY;
                    child.PositionZ += group.PositionZ;
                    child.VisitStamp = node.VisitStamp;
                    ComputeExponentRepulsionForNode(exponent, child, displacement);
                    child.PositionX = savedX;
                    child.PositionY = savedY;
                    child.PositionZ = savedZ;
                }
            }
            ComputeExponentRepulsionForNode(exponent, node, displacement);
        }

        /// <summary>
        /// For ungrouped graphs every node repels this one, neighbors included. In grouped graphs,
        /// nodes stamped during attraction are skipped.
        /// </summary>
        private void ComputeExponentRepulsionForNode(int exponent, OrganicNode node, Displacement displacement)
        {
            double sumX = 0.0;
            double sumY = 0.0;
            double sumZ = 0.0;
            bool hasEdgeKinds = edgeKinds != null;
            for (int i = nodeCount - 1; i >= 0; i--)
            {
                OrganicNode other = nodes[i];
                // Without edge kinds the stamp is ignored. The node itself is then excluded only
                // by the zero-distance test below.
                if (!hasEdgeKinds || other.VisitStamp != node.VisitStamp)
                {
                    OrganicNode otherParent = other.Parent;
                    double dx;
                    double dy;
                    double dz;
                    if (otherParent != null && otherParent.Kind == 3)
                    {
                        // Members of the same fixed group, or of the group being moved, do not
                        // repel each other.
                        if (otherParent == node || otherParent == node.Parent)
                        {
                            continue;
                        }
                        dx = node.PositionX - (otherParent.PositionX + other.PositionX);
                        dy = node.PositionY - (otherParent.PositionY + other.PositionY);
                        dz = node.PositionZ - (otherParent.PositionZ + other.PositionZ);
                    }
                    else
                    {
                        dx = node.PositionX - other.PositionX;
                        dy = node.PositionY - other.PositionY;
                        dz = node.PositionZ - other.PositionZ;
                    }
                    double squared = dx * dx + dy * dy + dz * dz;
                    if (squared != 0.0)
                    {
                        double force = 1.0;
                        if (obeyNodeSize)
                        {
                            double distance = Math.Sqrt(squared);
                            double gap = distance - (node.Radius + other.Radius);
                            // Overlapping circles use a fixed tiny gap of 1E-08, producing a very
                            // strong push that separates them.
                            if (gap <= 0.0)
                            {
                                force = repulsionFactor / (1E-08 * distance);
                            }
                            else
                            {
                                // The magnitude is repulsionFactor / gap^(exponent+1). With
                                // exponent 1, length 80 and gap 40 this is 6400/1600 = 4.
                                switch (exponent)
                                {
                                    case 0:
                                        force = repulsionFactor / (gap * distance);
                                        break;
                                    case 1:
                                        force = repulsionFactor / (gap * gap * distance);
                                        break;
                                    case 2:
                                        force = repulsionFactor / (gap * gap * gap * distance);
                                        break;
                                    default:
                                        force = repulsionFactor / (Math.Pow(gap, (double) (exponent + 1)) * distance);
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Without node sizes the force is repulsionFactor / d^(exponent+2), so
                            // dx · force has magnitude L^(e+1)/d^(e+1). This equals the attraction
                            // at d = L.
                            switch (exponent)
                            {
                                case 0:
                                    force = repulsionFactor / squared;
                                    break;
                                case 1:
                                    force = repulsionFactor / (squared * Math.Sqrt(squared));
                                    break;
                                case 2:
                                    force = repulsionFactor / (squared * squared);
                                    break;
                                default:
                                    force = repulsionFactor / Math.Pow(squared, (double) (exponent + 2) * 0.5);
                                    break;
                            }
                        }
                        sumX += dx * force;
                        sumY += dy * force;
                        sumZ += dz * force;
                    }
                }
            }
            displacement.DeltaX += sumX;
            displacement.DeltaY += sumY;
            displacement.DeltaZ += sumZ;
        }

        /// <summary>
        /// Pulls the node toward the mean z of the active nodes. The pull grows as the nodes cool,
        /// so the three-dimensional layout flattens toward a plane before z is dropped.
        /// </summary>
        private void AddPlanarForce(OrganicNode node, Displacement displacement)
        {
            double offset = barycenter.DeltaZ / (double) activeNodes.Length - node.PositionZ;
            // Scaled by the active count over the sum of squared temperatures. For 10 nodes at 52
            // the factor is 10/27040 ≈ 0.00037, and at temperature 1 it is 1.
            displacement.DeltaZ += offset * (double)activeNodes.Length / squaredTemperatureSum;
        }

        /// <summary>
        /// Adds gravityStrength times the node's offset from the mean position of the active nodes,
        /// and does nothing while the strength is 0.
        /// </summary>
        private void AddGravity(OrganicNode node, Displacement displacement)
        {
            if (gravityStrength != 0.0)
            {
                double offsetX = barycenter.DeltaX / (double) activeNodes.Length - node.PositionX;
                double offsetY = barycenter.DeltaY / (double) activeNodes.Length - node.PositionY;
                double offsetZ = barycenter.DeltaZ / (double) activeNodes.Length - node.PositionZ;
                displacement.DeltaX += offsetX * gravityStrength;
                displacement.DeltaY += offsetY * gravityStrength;
                displacement.DeltaZ += offsetZ * gravityStrength;
            }
        }

        /// <summary>
        /// Assigns a random vector with components in ±Epsilon·(temperature+2), so hot nodes jitter
        /// slightly more. For temperature 52 the range is ±0.0054.
        /// </summary>
        private void SetRandomJitter(OrganicNode node, Displacement displacement)
        {
            double range = Epsilon * (node.Temperature + 2.0);
            if (range > 0.0)
            {
                displacement.DeltaX = (double) random.NextDoubleInRange(-range, range);
                displacement.DeltaY = (double) random.NextDoubleInRange(-range, range);
                displacement.DeltaZ = (double) random.NextDoubleInRange(-range, range);
            }
        }

        /// <summary>
        /// Eases a group node's radius toward the smaller of its current extent and its computed
        /// GroupSize. The dead band of ±10 avoids constant small changes.
        /// </summary>
        private void AdjustGroupRadius(OrganicNode node)
        {
            if (node.GroupSize == 0.0)
            {
                return;
            }
            // A target of 0 or less leaves the radius unchanged.
            double target = Math.Min(node.OriginalStep, node.GroupSize);
            if (target > 0.0)
            {
                int growDivisor = 10;
                int shrinkDivisor = 4;
                // Grows by a tenth of the difference. A radius of 100 with target 155 becomes
                // 105.5.
                if (node.Radius < target - 10.0)
                {
                    node.Radius = ((double) (growDivisor - 1) * node.Radius + target) / (double) growDivisor;
                    return;
                }
                // Shrinks faster, by a quarter. A radius of 200 with target 155 becomes 188.75.
                if (node.Radius > target + 10.0)
                {
                    node.Radius = ((double) (shrinkDivisor - 1) * node.Radius + target) / (double) shrinkDivisor;
                }
            }
        }

        /// <summary>
        /// Recomputes the parent group's OriginalStep as the farthest member reach, which is center
        /// distance plus radius, and at least preferredEdgeLength + 1. Members at 50 with radius 10
        /// and at 120 with radius 15 give 135.
        /// </summary>
        private void UpdateGroupExtent(OrganicNode node)
        {
            OrganicNode group = node.Parent;
            if (group != null && group.Kind == 1)
            {
                ObjectLinkedList children = group.Children;
                double extent = preferredEdgeLength + 1.0;
                for (ChainLink cell = children.FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    OrganicNode child = nodes[((Vertex)cell.Info).Index];
                    double dx = group.PositionX - child.PositionX;
                    double dy = group.PositionY - child.PositionY;
                    double dz = group.PositionZ - child.PositionZ;
                    double reach = Math.Sqrt(dx * dx + dy * dy + dz * dz) + child.Radius;
                    if (reach > extent)
                    {
                        extent = reach;
                    }
                }
                group.OriginalStep = extent;
            }
        }

        /// <summary>
        /// Adapts the step length of the node from the angle between the new force and the force
        /// stored on its previous visit. Temperatures rise while forces keep their direction and
        /// fall when they reverse.
        /// </summary>
        internal virtual void UpdateStepLength(OrganicNode node, Displacement displacement, double forceLength)
        {
            // A zero new force leaves the temperature and LastForceDot untouched.
            if (forceLength != 0.0 && node.ForceLength != 0.0)
            {
                // Cosine between the current and previous force vectors. On the first visit the
                // stored force is zero, so the cosine is 0 and the temperature stays.
                double cosine = (displacement.DeltaX * node.ForceX + displacement.DeltaY * node.ForceY + displacement.DeltaZ * node.ForceZ) / (forceLength * node.ForceLength);
                // Removes the old value from both running sums before changing it, so the sums
                // stay exact.
                squaredTemperatureSum -= node.Temperature * node.Temperature;
                totalTemperature -= node.Temperature;
                // If the cosine keeps the sign of the previous one, the change is three times
                // larger. At 40, a cosine of 0.8 after a positive cosine gives 40.36. A cosine of
                // −0.5 after a positive one gives 39.925.
                if (node.LastForceDot * cosine > 0.0)
                {
                    node.Temperature += cosine * 0.45;
                }
                else
                {
                    node.Temperature += cosine * 0.15;
                }
                // Clamped to [MinTemperature, maxTemperature].
                if (node.Temperature > maxTemperature)
                {
                    node.Temperature = maxTemperature;
                }
                else if (node.Temperature < MinTemperature)
                {
                    node.Temperature = MinTemperature;
                }
                // In mode 1, damping applies after the clamp and may take nodes outside the sphere
                // below MinTemperature. Depth 0 keeps 93.4%, depth 4 keeps 67%.
                if (sphereOfAction == 1 && !node.IsFree)
                {
                    node.Temperature *= 1.0 - 0.066 * (double) (node.Depth + 1);
                }
                totalTemperature += node.Temperature;
                squaredTemperatureSum += node.Temperature * node.Temperature;
                // Stored for the sign comparison on the node's next visit.
                node.LastForceDot = cosine;
            }
        }

        /// <summary>
        /// Moves the node by exactly its temperature along the force direction, so the force's
        /// magnitude matters only for the temperature update.
        /// </summary>
        internal virtual void MoveNode(OrganicNode node, Displacement displacement, double forceLength)
        {
            if (forceLength > 0.0)
            {
                // For example, a force of length 500 and a temperature of 52 scale the vector by
                // 0.104.
                double scale = node.Temperature / forceLength;
                double moveX = displacement.DeltaX * scale;
                node.PositionX += moveX;
                // Updates the position sum incrementally instead of summing over all nodes again.
                barycenter.DeltaX += moveX;
                double moveY = displacement.DeltaY * scale;
                node.PositionY += moveY;
                barycenter.DeltaY += moveY;
                double moveZ = displacement.DeltaZ * scale;
                node.PositionZ += moveZ;
                barycenter.DeltaZ += moveZ;
                // Kept for the next UpdateStepLength call on this node.
                node.ForceLength = forceLength;
                node.ForceX = displacement.DeltaX;
                node.ForceY = displacement.DeltaY;
                node.ForceZ = displacement.DeltaZ;
            }
        }

        /// <summary>
        /// Drops references to the graph and node arrays. Group state is cleared separately in
        /// RestoreGroupedGraph.
        /// </summary>
        public virtual void Dispose()
        {
            graph = null;
            nodes = null;
            activeNodes = null;
            edgeRepulsion = null;
            edgeAttraction = null;
        }

        /// <summary>
        /// Copies the simulated x and y to the graph as node centers and discards z.
        /// </summary>
        private void WriteBackPositions()
        {
            // Turns fixed-group member offsets into absolute positions before writing. This must
            // happen before RestoreGroupedGraph reads the group locations.
            if (groupTree != null)
            {
                for (ChainLink cell = groupTree.GetDescendants(groupTree.Root).FirstCell; cell != null; cell = cell.GetPrevious())
                {
                    OrganicNode organicNode = nodes[((Vertex)cell.Info).Index];
                    OrganicNode group = organicNode.Parent;
                    if (group != null && group.Kind == 3)
                    {
                        organicNode.PositionX += group.PositionX;
                        organicNode.PositionY += group.PositionY;
                        organicNode.PositionZ += group.PositionZ;
                    }
                }
            }
            for (int i = nodes.Length - 1; i >= 0; i--)
            {
                OrganicNode organicNode = nodes[i];
                graph.SetCenter(organicNode.Node, organicNode.PositionX, organicNode.PositionY);
            }
        }

        /// <summary>
        /// Used for the iteration cap with the active node count.
        /// </summary>
        private static int Square(int value)
        {
            return value * value;
        }

        private static double Square(double value)
        {
            return value * value;
        }

        /// <summary>
        /// Returns the target length of an edge, in this order: preferredEdgeLength, a positive
        /// value from the edge-length provider, and in mode 1 the current length for edges with no
        /// sphere node at either end.
        /// </summary>
        private double GetEdgeLength(Edge edge)
        {
            double length = preferredEdgeLength;
            ITypedAccessor lengths = graph.GetDataProvider(OrganicLayouter.EdgeLengthDataKey);
            // Zero or negative entries keep the default length.
            if (lengths != null && lengths.GetIntValue(edge) > 0)
            {
                length = lengths.GetIntValue(edge);
            }
            // In mode 1, edges outside the sphere keep close to their current length, so their
            // part of the drawing hardly changes.
            if (sphereOfAction == 1)
            {
                ITypedAccessor sphere = graph.GetDataProvider(OrganicLayouter.SphereOfActionNodesKey);
                if (!sphere.GetBoolValue(edge.Source) && !sphere.GetBoolValue(edge.Target))
                {
                    double dx = graph.GetCenterX(edge.Source) - graph.GetCenterX(edge.Target);
                    double dy = graph.GetCenterY(edge.Source) - graph.GetCenterY(edge.Target);
                    // Slightly shorter than now, plus 1. Centers 200 apart give 191.
                    length = Math.Sqrt(dx * dx + dy * dy) * 0.95 + 1.0;
                    if (obeyNodeSize)
                    {
                        // Subtracts both radii, floored at 1. Radii 15 and 25 turn 191 into 151.
                        length -= nodes[edge.Source.Index].Radius + nodes[edge.Target.Index].Radius;
                        length = Math.Max(1.0, length);
                    }
                }
            }
            return length;
        }

        /// <summary>
        /// Internal storage for the force vector.
        /// </summary>
        internal sealed class Displacement
        {
            /// <summary>
            /// Force vector, summed over a step. ApplyLayout reuses one instance, and
            /// SetRandomJitter resets it by assignment. As barycenter it holds summed positions.
            /// </summary>
            public double DeltaX;

            public double DeltaY;

            public double DeltaZ;
        }

        /// <summary>
        /// Leading stage that chooses the group handling from GroupNodePolicy before the core
        /// layouter runs.
        /// </summary>
        private sealed class GroupAwareStage : LayoutStageBase
        {
            private readonly OrganicLayouter layouter;

            /// <summary>
            /// Delegates to the core layouter when there is one, and otherwise reports success,
            /// also for null input.
            /// </summary>
            public override bool TryApply(LayoutGraph layoutGraph)
            {
                if (layoutGraph != null)
                {
                    if (CoreLayouter != null)
                    {
                        return CoreLayouter.TryApply(layoutGraph);
                    }
                    return true;
                }
                return true;
            }

            /// <summary>
            /// Without a core layouter nothing runs. Ungrouped graphs go straight to the core.
            /// </summary>
            public override void Apply(LayoutGraph layoutGraph)
            {
                if (CoreLayouter != null)
                {
                    if (GroupTree.IsGrouped(layoutGraph))
                    {
                        int policy = (sbyte)layouter.GroupNodePolicy;
                        // Policy 1 treats each top-level group as fixed, unless a fixed-group
                        // provider is already registered. An existing provider is used as it is
                        // and left in place.
                        if (policy == 1)
                        {
                            IMutableStore fixedGroups = null;
                            if (layoutGraph.GetDataProvider(OrganicLayouter.FixedGroupNodesKey) == null)
                            {
                                fixedGroups = layoutGraph.CreateNodeMap();
                                layoutGraph.SetDataProvider(OrganicLayouter.FixedGroupNodesKey, fixedGroups);
                                GroupTree tree = new GroupTree(layoutGraph);
                                // Only direct children of the root that are group nodes are
                                // marked. Nested groups move inside them as members.
                                for (ChainLink cell = tree.GetChildren(tree.Root).FirstCell; cell != null; cell = cell.GetPrevious())
                                {
                                    Vertex node = (Vertex) cell.Info;
                                    fixedGroups.SetBool(node, tree.IsGroupNode(node));
                                }
                                tree.Dispose();
                            }
                            CoreLayouter.Apply(layoutGraph);
                            // Removes only the provider created here.
                            if (fixedGroups != null)
                            {
                                layoutGraph.RemoveDataProvider(OrganicLayouter.FixedGroupNodesKey);
                                layoutGraph.RegisterNodeMap(fixedGroups);
                            }
                        }
                        else if (policy == 2)
                        {
                            // Policy 2 runs the core through a GroupNodeHiderStage that uses the
                            // centered bounds calculator for the group nodes.
                            GroupNodeHiderStage hider = new GroupNodeHiderStage(CoreLayouter);
                            hider.GroupBoundsCalculator = new GroupAwareOrganicLayouter.CenteredBoundsCalculator(layouter.GroupBoundsCalculator);
                            hider.Apply(layoutGraph);
                        }
                        else
                        {
                            CoreLayouter.Apply(layoutGraph);
                        }
                    }
                    else
                    {
                        CoreLayouter.Apply(layoutGraph);
                    }
                }
            }

            /// <summary>
            /// Keeps the owning layouter to read GroupNodePolicy and GroupBoundsCalculator at apply
            /// time.
            /// </summary>
            internal GroupAwareStage(OrganicLayouter owner)
            {
                layouter = owner;
            }
        }

        /// <summary>
        /// Per-node simulation state. It holds position, the last force, an adaptive temperature
        /// used as step length, a radius for size-aware gaps, and the group links set up by
        /// PrepareGroups.
        /// </summary>
        internal class OrganicNode
        {
            public readonly Vertex Node;

            public double ForceX;

            public double ForceY;

            public double ForceZ;

            public double ForceLength;

            /// <summary>
            /// Equal to the layouter's visitCounter when this node was already handled in the
            /// current pass.
            /// </summary>
            public int VisitStamp;

            /// <summary>
            /// Step length used by MoveNode. 0 keeps the node in place.
            /// </summary>
            public double Temperature;

            /// <summary>
            /// Absolute coordinate, or an offset from the group when Parent is a fixed group.
            /// </summary>
            public double PositionX;

            public double PositionY;

            public double PositionZ;

            /// <summary>
            /// Half the mean of width and height, so a 40 by 20 node gets 15. Group radii are
            /// replaced by ComputeGroupRadius and AdjustGroupRadius.
            /// </summary>
            public double Radius;

            /// <summary>
            /// Previous cosine between successive forces. It starts at 1.0.
            /// </summary>
            public double LastForceDot;

            /// <summary>
            /// False for nodes outside the sphere. In mode 1 they are damped and skip jitter,
            /// gravity and the planar force.
            /// </summary>
            public readonly bool IsFree;

            /// <summary>
            /// Breadth-first layer from the sphere nodes, set only in mode 1.
            /// </summary>
            public int Depth;

            /// <summary>
            /// 0 for plain nodes, 1 for groups with children and 3 for fixed groups, as assigned in
            /// PrepareGroups.
            /// </summary>
            public sbyte Kind;

            /// <summary>
            /// The direct group, or for any member of a fixed group the topmost fixed group.
            /// </summary>
            public OrganicNode Parent;

            /// <summary>
            /// Starts as the preferred edge length. For groups with children, UpdateGroupExtent
            /// overwrites it with the current extent.
            /// </summary>
            public double OriginalStep;

            /// <summary>
            /// Computed size of a non-fixed group. It stays 0 for other nodes, which turns off
            /// their group pull and radius easing.
            /// </summary>
            public double GroupSize;

            /// <summary>
            /// Direct children for Kind 1 groups, or all descendants for fixed groups.
            /// </summary>
            public ObjectLinkedList Children;

            internal OrganicNode(Vertex node, double temperature, bool isFree, double edgeLength, int nodeCount, RandomSampler random, LayoutGraph layoutGraph, sbyte placement)
            {
                Node = node;
                // A nonzero start lets the first UpdateStepLength compute a cosine while the
                // stored force is still zero.
                ForceLength = OrganicLayouter.Epsilon;
                IsFree = isFree;
                Temperature = temperature;
                LastForceDot = 1.0;
                Radius = (double) (layoutGraph.GetWidth(node) + layoutGraph.GetHeight(node)) / 4.0;
                OriginalStep = edgeLength;
                // Chooses the initial position from the placement mode.
                switch (placement)
                {
                    case 0:
                    {
                        // Random in a cube whose half-width grows with the square root of the node
                        // count. For 100 nodes and length 80 it is ±360 per axis.
                        double range = 0.45 * edgeLength * Math.Sqrt((double) nodeCount);
                        PositionX = random.NextDoubleInRange(-range, range);
                        PositionY = random.NextDoubleInRange(-range, range);
                        PositionZ = random.NextDoubleInRange(-range, range);
                        break;
                    }
                    // All nodes start at the origin, and the random jitter separates them.
                    case 1:
                        PositionZ = 0.0;
                        PositionY = 0.0;
                        PositionX = 0.0;
                        break;
                    // Keeps the current center. Only free nodes get a random depth of
                    // ±0.3·edgeLength, ±24 for length 80, so they can pass each other in z.
                    default:
                        PositionX = layoutGraph.GetCenter(node).X;
                        PositionY = layoutGraph.GetCenter(node).Y;
                        if (IsFree)
                        {
                            PositionZ = random.NextDoubleInRange(-edgeLength * 0.3, edgeLength * 0.3);
                            break;
                        }
                        PositionZ = 0.0;
                        break;
                }
            }
        }
    }
}
