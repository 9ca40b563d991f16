/*
 * Pieces for an iterative layout built on an energy model: a base editor that queues commands and
 * stages per-node and per-edge values under one lock, then runs the commands in Attach and writes
 * the staged values into the model in Detach. A base command handler only stores its items, runner
 * and evaluator. Several evaluators each fill a caller-supplied result vector for one vertex: two
 * depth effects walk the graph breadth-first up to a hop limit and sum a decaying term per reached
 * node, and a scale effect derives a factor from the layout's height and minimum X. A group-node
 * animator installs an initial hook that fixes group nodes and links children to parents. A
 * zoom-and-focus animator holds one active evaluator at a time, replaced by each Show or SetSpeed
 * call and cleared by Stop.
 */
using System;
using System.Runtime.CompilerServices;

using App.Maps;
using Collections;
using GraphAlgorithms;
using Ranking;
using Geometry;

namespace GraphLayout
{
    #region AnimationBase
    /// <summary>
    /// Editor base that takes commands and node or edge settings at any time and only touches the
    /// model inside Attach and Detach; subclasses supply the lookup from a vertex or edge to its
    /// energy handle.
    /// </summary>
    internal abstract class AnimationBase : IGraphEditor
    {
        #region Fields

        /// <summary>
        /// Queue of commands waiting for the next Attach; it is also the one lock object guarding
        /// every staged map and list below, so staging and applying never interleave.
        /// </summary>
        private readonly IObjectList pendingCommands;
        protected IterativeLayouter graph;
        /// <summary>
        /// Staged edge values from MoveBy, applied as Weight in Detach; like the other maps here, a
        /// second Put for the same key replaces the first, so the last value wins.
        /// </summary>
        private zaldaNia.yFiles.Util.IMap edgeWeights;
        /// <summary>
        /// Staged values from SetWidthOf, applied as Damping.
        /// </summary>
        private zaldaNia.yFiles.Util.IMap nodeDampings;
        /// <summary>
        /// Staged values from SetHeightOf, applied as Mass.
        /// </summary>
        private zaldaNia.yFiles.Util.IMap nodeMasses;
        private zaldaNia.yFiles.Util.IMap xPositions;
        private zaldaNia.yFiles.Util.IMap yPositions;
        /// <summary>
        /// Staged values from SetLabelWidth, applied through SetZ.
        /// </summary>
        private zaldaNia.yFiles.Util.IMap zPositions;
        /// <summary>
        /// Staged values from SetLabelHeight, applied as Radius.
        /// </summary>
        private zaldaNia.yFiles.Util.IMap nodeRadii;
        /// <summary>
        /// Nodes passed to Remove; a list, not a map, so a node added twice gets UpdateRadius
        /// twice.
        /// </summary>
        private IObjectList nodesToUpdate;
        private zaldaNia.yFiles.Util.IMap positionVectors;
        /// <summary>
        /// Staged (x, y) pairs from SetSize, applied through SetX and SetY together.
        /// </summary>
        private zaldaNia.yFiles.Util.IMap nodeLocations;

        #endregion

        #region Constructors

        public AnimationBase()
        {
            pendingCommands = new ObjectList();
            edgeWeights = new HashMap();
            nodeDampings = new HashMap();
            nodeMasses = new HashMap();
            xPositions = new HashMap();
            yPositions = new HashMap();
            zPositions = new HashMap();
            nodeRadii = new HashMap();
            nodesToUpdate = new ObjectList();
            positionVectors = new HashMap();
            nodeLocations = new HashMap();
        }

        #endregion

        #region Interface Implementations

        #region IGraphEditor

        /// <summary>
        /// Returns the model's handle for an edge, or null; Detach skips a staged edge when this is
        /// null.
        /// </summary>
        public abstract EnergyModel.EdgeEnergy GetStartHandle(EnergyModel model, object key);

        /// <summary>
        /// Returns the model's handle for a node, or null; Detach skips a staged node when this is
        /// null but still clears it.
        /// </summary>
        public abstract EnergyModel.NodeEnergy GetEndHandle(EnergyModel model, object key);

        /// <summary>
        /// Only queues the command; it runs on the next Attach, not here.
        /// </summary>
        public virtual void Execute(IRunnable command)
        {
            lock (this.pendingCommands)
            {
                this.pendingCommands.Add(command);
            }
        }

        /// <summary>
        /// Runs and removes every queued command under the lock, then steps the layout once the
        /// lock is released; with an empty queue it returns early and no step happens.
        /// </summary>
        public virtual void Attach(SimulationContext context)
        {
            var handle = this.pendingCommands;
            lock (handle)
            {
                if (!this.pendingCommands.Empty)
                {
                    var item = this.pendingCommands.GetIterator();
                    while (item.HasNext)
                    {
                        try
                        {
                            var current = (IRunnable) item.Next();
                            // The command leaves the queue before it runs, so one that throws is
                            // not retried, while those after it stay queued for the next Attach.
                            item.Remove();
                            current.Run();
                        }
                        catch (Exception ex)
                        {
                            // Only the message is carried over into the new exception; the
                            // original type and stack are not kept, and the layout is not stepped.
                            throw new Exception(ex.Message);
                        }
                    }
                }
                else
                {
                    return;
                }
            }
            context.GetLayout().Step();
        }

        /// <summary>
        /// Stages an edge value under the shared lock; the null check happens inside the lock, so a
        /// null edge throws before anything is stored.
        /// </summary>
        public virtual void MoveBy(Edge edge, double value)
        {
            var handle = pendingCommands;
            lock (handle)
            {
                if (edge == null)
                {
                    throw new ArgumentNullException("Edge must not be null");
                }
                edgeWeights.Put(edge, value);
            }
        }

        /// <summary>
        /// Each node setter below stages one value per node under the shared lock and rejects a
        /// null node; nothing reaches the model until Detach.
        /// </summary>
        public virtual void SetWidthOf(Vertex node, double value)
        {
            var handle = pendingCommands;
            lock (handle)
            {
                if (node == null)
                {
                    throw new ArgumentNullException("Node must not be null");
                }
                nodeDampings.Put(node, value);
            }
        }

        public virtual void SetHeightOf(Vertex node, double value)
        {
            var handle = pendingCommands;
            lock (handle)
            {
                if (node == null)
                {
                    throw new ArgumentNullException("Node must not be null");
                }
                nodeMasses.Put(node, value);
            }
        }

        public virtual void SetXOf(Vertex node, double value)
        {
            var handle = pendingCommands;
            lock (handle)
            {
                if (node == null)
                {
                    throw new ArgumentNullException("Node must not be null");
                }
                xPositions.Put(node, value);
            }
        }

        public virtual void SetYOf(Vertex node, double value)
        {
            var handle = pendingCommands;
            lock (handle)
            {
                if (node == null)
                {
                    throw new ArgumentNullException("Node must not be null");
                }
                yPositions.Put(node, value);
            }
        }

        public virtual void SetLabelWidth(Vertex node, double value)
        {
            var handle = pendingCommands;
            lock (handle)
            {
                if (node == null)
                {
                    throw new ArgumentNullException("Node must not be null");
                }
                zPositions.Put(node, value);
            }
        }

        public virtual void SetLabelHeight(Vertex node, double value)
        {
            var handle = pendingCommands;
            lock (handle)
            {
                if (node == null)
                {
                    throw new ArgumentNullException("Node must not be null");
                }
                nodeRadii.Put(node, value);
            }
        }

        /// <summary>
        /// Despite its name it does not delete the node; it queues it so that Detach calls
        /// UpdateRadius on its handle after the staged radii are applied.
        /// </summary>
        public virtual void Remove(Vertex node)
        {
            var handle = pendingCommands;
            lock (handle)
            {
                if (node == null)
                {
                    throw new ArgumentNullException("Node must not be null");
                }
                nodesToUpdate.Add(node);
            }
        }

        /// <summary>
        /// The staged vector is applied after the separate X, Y, Z and size values, so it decides
        /// the final position of a node that has both.
        /// </summary>
        public virtual void SetPosition(Vertex node, IVector position)
        {
            var handle = this.pendingCommands;
            lock (handle)
            {
                if (node == null)
                {
                    throw new ArgumentNullException("Node must not be null");
                }
                this.positionVectors.Put(node, position);
            }
        }

        public virtual void SetSize(Vertex node, double x, double y)
        {
            var handle = this.pendingCommands;
            lock (handle)
            {
                if (node == null)
                {
                    throw new ArgumentNullException("Node must not be null");
                }
                // The pair is stored as a new point, so later changes by the caller to x or y
                // cannot alter what Detach applies.
                this.nodeLocations.Put(node, new PointBase.MutablePoint(x, y));
            }
        }

        /// <summary>
        /// True while commands wait for Attach; staged values are not counted here.
        /// </summary>
        public virtual bool IsDirty()
        {
            lock (pendingCommands)
            {
                return pendingCommands.Count > 0;
            }
        }

        /// <summary>
        /// True when any staged map or list holds an entry, that is, when Detach would write
        /// something into the model; queued commands are not counted.
        /// </summary>
        public virtual bool IsAttached()
        {
            lock (pendingCommands)
            {
                return !(nodeLocations.Empty && (zPositions.Size() <= 0) && (yPositions.Size() <= 0) &&
                         (xPositions.Size() <= 0) && (nodeMasses.Size() <= 0) && (nodeDampings.Size() <= 0) &&
                         (edgeWeights.Size() <= 0) && (nodesToUpdate.Count <= 0) && (nodeRadii.Size() <= 0)) ||
                       (positionVectors.Size() > 0);
            }
        }


        /// <summary>
        /// Writes every staged value into the model under the shared lock and empties each store.
        /// The order is fixed and later steps overwrite earlier ones for the same node: dampings,
        /// masses, X, size points (X and Y), Y, Z, radii, position vectors, edge weights, then
        /// UpdateRadius. For example a node given SetXOf(5), SetSize(1, 2) and SetYOf(9) ends at X
        /// 1, Y 9.
        /// </summary>
        public virtual void Detach(SimulationContext context)
        {
            lock (pendingCommands)
            {
                EnergyModel model = context.GetLayout();
                if (!nodeDampings.Empty)
                {
                    IObjectIterator item = nodeDampings.GetKeys().GetIterator();
                    while (item.HasNext)
                    {
                        IMapEntry entry = (IMapEntry) item.Next();
                        Vertex node = (Vertex) entry.Key;
                        EnergyModel.NodeEnergy nodeEnergy = GetEndHandle(model, node);
                        if (nodeEnergy != null)
                        {
                            nodeEnergy.Damping = UtilityHelpers.ConvertToDouble(((double?) entry.Value).Value);
                        }
                    }
                    // Cleared after the pass, so entries whose handle was null are dropped, not
                    // kept for a later Detach.
                    nodeDampings.Clear();
                }

                if (!nodeMasses.Empty)
                {
                    IObjectIterator item = nodeMasses.GetKeys().GetIterator();
                    while (item.HasNext)
                    {
                        IMapEntry entry = (IMapEntry) item.Next();
                        Vertex node = (Vertex) entry.Key;
                        EnergyModel.NodeEnergy nodeEnergy = GetEndHandle(model, node);
                        if (nodeEnergy != null)
                        {
                            nodeEnergy.Mass = UtilityHelpers.ConvertToDouble(((double?) entry.Value).Value);
                        }
                    }
                    nodeMasses.Clear();
                }
                if (!xPositions.Empty)
                {
                    IObjectIterator item = xPositions.GetKeys().GetIterator();
                    while (item.HasNext)
                    {
                        IMapEntry entry = (IMapEntry) item.Next();
                        EnergyModel.NodeEnergy nodeEnergy = GetEndHandle(model, (Vertex) entry.Key);
                        if (nodeEnergy != null)
                        {
                            nodeEnergy.SetX(UtilityHelpers.ConvertToDouble(((double?) entry.Value).Value));
                        }
                    }
                    xPositions.Clear();
                }
                // Runs after the X pass and before the Y pass, so SetSize overrides SetXOf for X
                // but SetYOf overrides SetSize for Y.
                if (!nodeLocations.Empty)
                {
                    IObjectIterator item = nodeLocations.GetKeys().GetIterator();
                    while (item.HasNext)
                    {
                        IMapEntry entry = (IMapEntry) item.Next();
                        Vertex node = (Vertex) entry.Key;
                        EnergyModel.NodeEnergy nodeEnergy = GetEndHandle(model, node);
                        if (nodeEnergy != null)
                        {
                            PointBase.MutablePoint location = (PointBase.MutablePoint) entry.Value;
                            nodeEnergy.SetX(location.pointX);
                            nodeEnergy.SetY(location.pointY);
                        }
                    }
                    nodeLocations.Clear();
                }
                if (!yPositions.Empty)
                {
                    IObjectIterator item = yPositions.GetKeys().GetIterator();
                    while (item.HasNext)
                    {
                        IMapEntry entry = (IMapEntry) item.Next();
                        EnergyModel.NodeEnergy nodeEnergy = GetEndHandle(model, (Vertex) entry.Key);
                        if (nodeEnergy != null)
                        {
                            nodeEnergy.SetY(UtilityHelpers.ConvertToDouble(((double?) entry.Value).Value));
                        }
                    }
                    yPositions.Clear();
                }
                if (!zPositions.Empty)
                {
                    IObjectIterator item = zPositions.GetKeys().GetIterator();
                    while (item.HasNext)
                    {
                        IMapEntry entry = (IMapEntry) item.Next();
                        EnergyModel.NodeEnergy nodeEnergy = GetEndHandle(model, (Vertex) entry.Key);
                        if (nodeEnergy != null)
                        {
                            nodeEnergy.SetZ(UtilityHelpers.ConvertToDouble(((double?) entry.Value).Value));
                        }
                    }
                    zPositions.Clear();
                }
                if (!nodeRadii.Empty)
                {
                    IObjectIterator item = nodeRadii.GetKeys().GetIterator();
                    while (item.HasNext)
                    {
                        IMapEntry entry = (IMapEntry) item.Next();
                        EnergyModel.NodeEnergy nodeEnergy = GetEndHandle(model, (Vertex) entry.Key);
                        if (nodeEnergy != null)
                        {
                            nodeEnergy.Radius = UtilityHelpers.ConvertToDouble(((double?) entry.Value).Value);
                        }
                    }
                    nodeRadii.Clear();
                }
                if (!positionVectors.Empty)
                {
                    IObjectIterator item = positionVectors.GetKeys().GetIterator();
                    while (item.HasNext)
                    {
                        IMapEntry entry = (IMapEntry) item.Next();
                        EnergyModel.NodeEnergy nodeEnergy = GetEndHandle(model, (Vertex) entry.Key);
                        if (nodeEnergy != null)
                        {
                            nodeEnergy.SetPositionFrom((IVector) entry.Value);
                        }
                    }
                    positionVectors.Clear();
                }
                if (!edgeWeights.Empty)
                {
                    IObjectIterator item = edgeWeights.GetKeys().GetIterator();
                    while (item.HasNext)
                    {
                        IMapEntry entry = (IMapEntry) item.Next();
                        Edge edge = (Edge) entry.Key;
                        EnergyModel.EdgeEnergy edgeEnergy = GetStartHandle(model, edge);
                        if (edgeEnergy != null)
                        {
                            edgeEnergy.Weight = UtilityHelpers.ConvertToDouble(((double?) entry.Value).Value);
                        }
                    }
                    edgeWeights.Clear();
                }
                // Last, so UpdateRadius sees the radii set in the pass above.
                if (!nodesToUpdate.Empty)
                {
                    IObjectIterator item = nodesToUpdate.GetIterator();
                    while (item.HasNext)
                    {
                        Vertex node = (Vertex) item.Next();
                        EnergyModel.NodeEnergy nodeEnergy = GetEndHandle(model, node);
                        if (nodeEnergy != null)
                        {
                            nodeEnergy.UpdateRadius();
                        }
                    }
                    nodesToUpdate.Clear();
                }
            }
        }

        #endregion

        #endregion
    }
    #endregion

    #region DataProviderBase
    /// <summary>
    /// Command handler base that only keeps what it is given; subclasses supply Start, and Stop
    /// does nothing unless overridden.
    /// </summary>
    internal abstract class DataProviderBase : ICommandHandler {
		#region Fields

		protected IObjectList items;
		protected IOperationRunner runner;
		protected ICostEvaluator evaluator;

		#endregion

		#region Constructors

		public DataProviderBase() {
			items = new ObjectList();
		}

		#endregion

		#region Interface Implementations

		#region ICommandHandler

		[SpecialName]
		public virtual IObjectList Items() {
			// Callers get a read-only wrapper, so they can change the items only through Handle.
			return CollectionUtils.WrapReadOnlyList(items);
		}

		/// <summary>
		/// Replaces the whole contents rather than merging; passing an empty list leaves no items.
		/// </summary>
		public virtual void Handle(IObjectList newItems) {
			items.Clear();
			items.AddAll(newItems);
		}

		[SpecialName]
		public virtual IOperationRunner DataSource() {
			return runner;
		}

		public virtual void Dispatch(IOperationRunner newRunner) {
			runner = newRunner;
		}

		[SpecialName]
		public virtual ICostEvaluator Options() {
			return evaluator;
		}

		public virtual void Configure(ICostEvaluator newEvaluator) {
			evaluator = newEvaluator;
		}

		public virtual void Stop() {
		}

		public abstract void Start(SimulationContext context);

		#endregion

		#endregion
	}
	#endregion

	#region ScaledFactorEffect
	/// <summary>
	/// Evaluator that stretches a vertex's projected position along X and Y by a factor computed
	/// from the layout's height and minimum X.
	/// </summary>
	internal class ScaledFactorEffect : IFunctionEvaluator {
		#region Fields

		private double factor;

		#endregion

		#region Constructors

		internal ScaledFactorEffect(double initialFactor) {
			factor = initialFactor;
		}

		/// <summary>
		/// Default factor is 0.2.
		/// </summary>
		internal ScaledFactorEffect()
			: this(0.2) {
		}

		#endregion

		#region Interface Methods

		#region IFunctionEvaluator

		/// <summary>
		/// Projects the vertex position onto the layout vector into result, then rewrites X as
		/// X·(s−1) and Y as Y·(1/s−1) with Z 0. For s = 0.5 and a projection (4, 6), result is (−2,
		/// 6, 0). When s is NaN, infinite or below 1e-7, result is returned as the caller passed
		/// it.
		/// </summary>
		public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result) {
			IVector position = vertex.GetVector();
			double scale = ComputeScale(context);
			if (!double.IsNaN(scale) && !double.IsInfinity(scale) && scale >= 1E-07) {
				position.Project(context.Layout.GetVector(), result);
				result.Set(result.GetX() * scale - result.GetX(), result.GetY() / scale - result.GetY(), 0);
				return result;
			} return result;
		}

		#endregion

		[SpecialName]
		public virtual double Factor() {
			return factor;
		}

		[SpecialName]
		public virtual void SetFactor(double value) {
			factor = value;
		}

		#region Private Methods

		/// <summary>
		/// Scale is sqrt(factor / (height / minX)); with factor 0.2, height 100 and minX 50 the
		/// ratio is 2 and the scale is sqrt(0.1) ≈ 0.316. A minX of 0 makes the ratio infinite or
		/// NaN, which gives 0 or NaN, so Evaluate skips it.
		/// </summary>
		internal virtual double ComputeScale(SimulationContext context) {
			double height = context.Layout.GetHeight();
			double minX = context.Layout.GetMinX();
			double ratio = height / minX;
			return System.Math.Sqrt(factor / ratio);
		}

		#endregion

		#endregion
	}
	#endregion

	#region ExponentialDepthEffect
	/// <summary>
	/// Evaluator that sums one term per graph node within MaxDepth hops of the vertex, weighted by
	/// gap over accumulated edge length along the search path and decaying by DecayFactor per extra
	/// hop.
	/// </summary>
	internal class ExponentialDepthEffect : IFunctionEvaluator {
		#region Fields
		private double decayFactor;
		private int mode;
		private int maxDepth;
		#endregion

		#region Accessors
		[SpecialName]
		public virtual int MaxDepth() {
			return maxDepth;
		}

		[SpecialName]
		public virtual void SetMaxDepth(int value) {
			maxDepth = value;
		}

		[SpecialName]
		public virtual int Mode() {
			return mode;
		}

		[SpecialName]
		public virtual void SetMode(int value) {
			mode = value;
		}

		[SpecialName]
		public virtual double DecayFactor() {
			return decayFactor;
		}

		[SpecialName]
		public virtual void SetDecayFactor(double value) {
			decayFactor = value;
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Defaults: decay 0.5, mode 1 (linear), only direct neighbours (depth 1).
		/// </summary>
		public ExponentialDepthEffect() {
			decayFactor = 0.5;
			mode = 1;
			maxDepth = 1;
		}
		#endregion

		#region Interface Methods

		#region IFunctionEvaluator
		/// <summary>
		/// Breadth-first search from the vertex's node; the three arrays are sized by the diagram's
		/// count and indexed by node Index. A node is marked visited when queued, so each node adds
		/// at most once and its depth is its hop count in the search tree. With MaxDepth 0 only the
		/// root is seen and result leaves the method after its Normalize call only.
		/// </summary>
		public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result) {
			IDiagram diagram = context.Layout;
			bool[] visited = new bool[diagram.GetCount()];
			int[] depths = new int[diagram.GetCount()];
			double[] distances = new double[diagram.GetCount()];
			IVector origin = vertex.GetVector();
			Vertex root = vertex.GetNode();
			NodeList queue = new NodeList();
			// Result is normalized before any terms are added to it.
			result.Normalize();
			visited[root.Index] = true;
			depths[root.Index] = 0;
			IMutableVector delta = new Point3F();
			for (Vertex current = root; current != null; current = queue.PopNode()) {
				int depth = depths[current.Index];
				// The root itself contributes nothing.
				if (depth != 0) {
					IVector other = diagram.GetVertex(current).GetVector();
					other.Project(origin, delta);
					double distance = origin.Angle(other);
					// Gap is the measured distance minus both vertices' GetMaxY values, floored at
					// 0.001 so the ratios below stay finite.
					double gap = System.Math.Max(distance - (vertex.GetMaxY() + diagram.GetVertex(current).GetMaxY()), 0.001);
					// Path length is the sum of edge offsets along the search tree from the root,
					// not a shortest weighted path.
					double pathLength = distances[current.Index];
					if (distance > 0.001) {
						delta.Translate(1.0 / distance);
					}
					double strength;
					// Mode 1: gap/path, e.g. gap 10 and path 5 give 2; mode 2: its square, 4; any
					// other mode raises the ratio to that power.
					switch (mode) {
						case 1:
							strength = gap / pathLength;
							break;
						case 2:
							strength = gap * gap / (pathLength * pathLength);
							break;
						default:
							strength = PowerMath.Pow(gap / pathLength, mode);
							break;
					}
					// Decay applies per hop beyond the first: with decay 0.5, depth 1 gets factor
					// 1, depth 3 gets 0.25.
					delta.Translate(strength * PowerMath.Pow(decayFactor, depth - 1));
					result.AddVector(delta);
				}
				if (depth < maxDepth) {
					INodeCursor neighbors = current.EnumerateNeighborNodes();
					while (neighbors.IsValid) {
						Vertex neighbor = neighbors.Node;
						if (!visited[neighbor.Index]) {
							visited[neighbor.Index] = true;
							depths[neighbor.Index] = depth + 1;
							// Each edge offset is floored at 0.001, so a neighbour's path length
							// is never zero.
							distances[neighbor.Index] = distances[current.Index] + System.Math.Max(diagram.GetPoint(current.FindEdgeBetween(neighbor)).GetOffsetX(), 0.001);
							queue.Add(neighbor);
						}
						neighbors.Advance();
					}
				}
				// Stops as soon as nothing is queued, so PopNode is never called on an empty
				// queue.
				if (queue.Empty) {
					break;
				}
			}
			return result;
		}
		#endregion

		#endregion
	}
	#endregion

	#region LinearDepthEffect
	/// <summary>
	/// Evaluator like the exponential depth effect but weighted by the context's view width over
	/// the gap, with no path lengths.
	/// </summary>
	internal class LinearDepthEffect : IFunctionEvaluator {
		#region Fields
		private double decayFactor;
		private int mode;
		private int maxDepth;
		#endregion

		#region Accessors
		[SpecialName]
		public virtual int MaxDepth() {
			return maxDepth;
		}

		[SpecialName]
		public virtual void SetMaxDepth(int value) {
			maxDepth = value;
		}

		[SpecialName]
		public virtual int Mode() {
			return mode;
		}

		[SpecialName]
		public virtual void SetMode(int value) {
			mode = value;
		}

		[SpecialName]
		public virtual double DecayFactor() {
			return decayFactor;
		}

		[SpecialName]
		public virtual void SetDecayFactor(double value) {
			decayFactor = value;
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Defaults: decay 0.5, mode 2 (squared), only direct neighbours.
		/// </summary>
		public LinearDepthEffect() {
			decayFactor = 0.5;
			mode = 2;
			maxDepth = 1;
		}
		#endregion

		#region Interface Methods

		#region IFunctionEvaluator
		/// <summary>
		/// Same breadth-first walk and visited marking as the exponential effect, limited to
		/// MaxDepth hops, with the root adding nothing.
		/// </summary>
		public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result) {
			IDiagram diagram = context.Layout;
			bool[] visited = new bool[diagram.GetCount()];
			int[] depths = new int[diagram.GetCount()];
			IVector origin = vertex.GetVector();
			Vertex root = vertex.GetNode();
			NodeList queue = new NodeList();
			result.Normalize();
			visited[root.Index] = true;
			depths[root.Index] = 0;
			IMutableVector delta = new Point3F();
			for (Vertex current = root; current != null; current = queue.PopNode()) {
				int depth = depths[current.Index];
				if (depth != 0) {
					IVector other = diagram.GetVertex(current).GetVector();
					// Projection arguments are in the opposite order from the exponential effect.
					origin.Project(other, delta);
					double distance = origin.Angle(other);
					double gap = System.Math.Max(distance - (vertex.GetMaxY() + diagram.GetVertex(current).GetMaxY()), 0.001);
					double viewWidth = context.ViewWidth;
					// Uses the floored gap, so the argument is at most 1000.
					delta.Translate(1.0 / gap);
					double strength;
					// Mode 1: view width/gap; mode 2: its square, e.g. width 100 and gap 20 give
					// 25; any other mode uses that power.
					switch (mode) {
						case 1:
							strength = viewWidth / gap;
							break;
						case 2:
							strength = viewWidth * viewWidth / (gap * gap);
							break;
						default:
							strength = PowerMath.Pow(viewWidth / gap, mode);
							break;
					}
					delta.Translate(strength * PowerMath.Pow(decayFactor, depth - 1));
					result.AddVector(delta);
				}
				if (depth < maxDepth) {
					INodeCursor neighbors = current.EnumerateNeighborNodes();
					while (neighbors.IsValid) {
						Vertex node = neighbors.Node;
						if (!visited[node.Index]) {
							visited[node.Index] = true;
							depths[node.Index] = depth + 1;
							queue.Add(node);
						}
						neighbors.Advance();
					}
				}
				if (queue.Empty) {
					break;
				}
			}
			return result;
		}
		#endregion

		#endregion
	}
	#endregion

	#region GroupedNodeAnimator
	internal class GroupedNodeAnimator : GroupNodeAnimatorBase {
		#region Public Methods

		/// <summary>
		/// Keeps group nodes in the layout and registers the state updater so it runs through the
		/// layouter's initial hook.
		/// </summary>
		public override void Initialize(IterativeLayouter layouter) {
			base.Initialize(layouter);
			layouter.HideGroupNodes = false;
			layouter.AddInitialHook(new GroupNodeStateUpdater());
		}
		#endregion


		internal class GroupNodeStateUpdater : IWorkItem
		{
			#region Interface Methods

			/// <summary>
			/// Does nothing for a flat graph. Otherwise every group node with at least one child
			/// gets FixedX set, and every node whose parent is not the tree root gets its model
			/// parent set to that parent's model vertex.
			/// </summary>
			public virtual void Process(SimulationContext context, EnergyModel model)
			{
				LayoutGraph graph = model.GetBox();
				if (GroupTree.IsFlat(graph))
					return;
				GroupTree graphConnectivity = new GroupTree(graph);
				try
				{
					INodeCursor enumerator = graph.GetNodeCursor();
					while (enumerator.IsValid)
					{
						Vertex current = enumerator.Node;
						EnergyModel.NodeEnergy nodeState = model.GetNodeState(current);
						if (graphConnectivity.IsGroupNode(current) && graphConnectivity.GetChildren(current).Count > 0)
							nodeState.FixedX = true;
						if (graphConnectivity.GetParent(current) != graphConnectivity.Root)
							nodeState.Parent = model.GetVertex(graphConnectivity.GetParent(current));
						enumerator.Advance();
					}
				}
				finally
				{
					// The group tree is disposed even when the loop throws.
					graphConnectivity.Dispose();
				}
			}

			#endregion
		}
	}
	#endregion

	#region ZoomAndFocusAnimator
	/// <summary>
	/// Evaluator that delegates to at most one active effect; each Show method or SetSpeed replaces
	/// it and Stop clears it, after which Evaluate returns result as passed.
	/// </summary>
	internal class ZoomAndFocusAnimator : IFunctionEvaluator {
		#region Fields
		private IFunctionEvaluator activeEffect;
		private ScaledFactorEffect scaleEffect;
		private ObstacleBody obstacle;
		private SpringForce2 radialSpring;
		private SpringForce circleSpring;
		#endregion

		#region Constructors
		public ZoomAndFocusAnimator() {
			scaleEffect = new ScaledFactorEffect(1);
			// The obstacle's starting bounds are replaced by ShowRectangle before it is first
			// used.
			obstacle = new ObstacleBody(0, 0, 500, 500, 50);
			radialSpring = new SpringForce2();
			circleSpring = new SpringForce();
		}
		#endregion

		/// <summary>
		/// Changes the factor on the one shared scale effect and wraps it in a fresh linear
		/// weighted calculator scaled by 0.1.
		/// </summary>
		[SpecialName]
		public virtual void SetSpeed(double speed) {
			scaleEffect.SetFactor(speed);
			WeightedCalculator calculator = new WeightedCalculator(scaleEffect, WeightedCalculator.Linear, 0, 1E+03);
			calculator.Factor = 0.1;
			activeEffect = calculator;
		}

		#region Public Methods

		/// <summary>
		/// The margin is one third of the shorter side clamped to [10, 50]: width 300 and height 90
		/// give 30, so the obstacle covers (x−30, y−30, 360, 150). Invalid sizes throw and keep the
		/// previous effect.
		/// </summary>
		public virtual void ShowRectangle(double x, double y, double width, double height) {
			if (width > 0 && height > 0) {
				double margin = System.Math.Max(10.0, System.Math.Min(50.0, System.Math.Min(width, height) / 3.0));
				obstacle.SetBounds(x - margin, y - margin, width + 2.0 * margin, height + 2.0 * margin);
				obstacle.Scale = margin;
				WeightedCalculator calculator = new WeightedCalculator(obstacle, WeightedCalculator.Quad, 0, 1.0);
				calculator.Factor = 1.0;
				activeEffect = calculator;
			} else {
				throw new ArgumentException("Width and height must be > 0");
			}
		}

		/// <summary>
		/// Margin is radius/3 clamped to [10, 50]; radius 90 gives margin 30, limit 120 and length
		/// 30. A non-positive radius throws before the current effect is touched.
		/// </summary>
		public virtual void ShowCircle(double centerX, double centerY, double radius) {
			if (radius <= 0.0) {
				throw new ArgumentException("Radius must be > 0");
			}
			double margin = Math.Max(10.0, Math.Min(50.0, radius / 3.0));
			circleSpring.SetAnchor(new Point3F(centerX, centerY, 0.0));
			circleSpring.SetLimit(radius + margin);
			circleSpring.SetLength(margin);
			WeightedCalculator calculator = new WeightedCalculator(circleSpring, WeightedCalculator.Quad, 0, 1.0);
			calculator.Factor = 1.0;
			activeEffect = calculator;
		}

		public virtual void Stop() {
			activeEffect = null;
		}

		public virtual IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result) {
			if (activeEffect != null) {
				return activeEffect.Evaluate(vertex, context, result);
			} return result;
		}

		/// <summary>
		/// Centres the spring on the rectangle; margin is min(width, height)/3 clamped to [10, 50].
		/// Width 200 and height 120 give margin 40, NaturalLength 60 and Stiffness 20.
		/// </summary>
		public virtual void ShowRadial(double x, double y, double width, double height) {
			if (width > 0 && height > 0) {
				double margin = System.Math.Max(10.0, System.Math.Min(50.0, System.Math.Min(width / 3.0, height / 3.0)));
				radialSpring.MinimumDistance = margin;
				radialSpring.Anchor = new Point3F(x + width * 0.5, y + height * 0.5, 0.0);
				radialSpring.NaturalLength = width * 0.5 - margin;
				radialSpring.Stiffness = height * 0.5 - margin;
				WeightedCalculator calculator = new WeightedCalculator(radialSpring, WeightedCalculator.Quad, 0, 1.0);
				calculator.Factor = 1.0;
				activeEffect = calculator;
			} else {
				throw new ArgumentException("width and height must be > 0");
			}
		}
		#endregion
	}
	#endregion
}
