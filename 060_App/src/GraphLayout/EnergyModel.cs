/*
 * Keeps simulation state for each node and edge of a layout graph in node and edge maps obtained
 * from that graph. It also keeps running totals of node positions, their squares and each node's
 * damping value, so that means and standard deviations are cheap to read. The NodeEnergy position
 * setters adjust those totals incrementally and then notify registered listeners. Step re-sums the
 * totals and creates state for any node or edge that lacks it. ApplyToGraph writes the simulated
 * centres back into the node rectangles, and Release hands the maps back to the graph.
 */
using App.Maps;
using Collections;
using GraphAlgorithms;
using System;

namespace GraphLayout;

internal class EnergyModel : IDiagram
{
    /// <summary>
    /// Per-edge state linking an edge to the NodeEnergy of both its ends. Those ends are looked up
    /// once in the constructor, so the node states must already exist.
    /// </summary>
    public class EdgeEnergy : IEdgeEnd
    {
        private Edge edge;

        private NodeEnergy sourceEnergy;

        private NodeEnergy targetEnergy;

        private IMutableVector difference;

        private readonly EnergyModel owner;

        /// <summary>
        /// Defaults to 50, the same value as IterativeLayouter.DefaultEdgeLength. GetOffsetX
        /// returns it and GetOffsetY adds it in.
        /// </summary>
        private double weight = 50.0;

        public virtual double GetOffsetX()
        {
            return weight;
        }

        public virtual double Weight
        {
            set
            {
                weight = value;
            }
        }

        /// <summary>
        /// Sum of both end radii plus the weight. For two 40×20 nodes each radius is (40+20)/4 =
        /// 15, so with the default weight the result is 15 + 15 + 50 = 80.
        /// </summary>
        public virtual double GetOffsetY()
        {
            return sourceEnergy.GetMaxY() + targetEnergy.GetMaxY() + weight;
        }

        public virtual Edge Edge
        {
            get
            {
                return edge;
            }
        }

        public virtual Vertex GetSource2()
        {
            return edge.Source;
        }

        public virtual Vertex GetTarget2()
        {
            return edge.Target;
        }

        internal virtual NodeEnergy GetSourceEnergy()
        {
            return sourceEnergy;
        }

        internal virtual NodeEnergy GetTargetEnergy()
        {
            return targetEnergy;
        }

        public virtual IVertex GetSource()
        {
            return sourceEnergy;
        }

        public virtual IVertex GetTarget()
        {
            return targetEnergy;
        }

        /// <summary>
        /// Writes into the single difference vector allocated in the constructor rather than a new
        /// one. Project fills it from the two end positions, and the absolute value of its length
        /// is returned.
        /// </summary>
        public virtual double GetLengthDifference()
        {
            IVector sourcePosition = sourceEnergy.GetVector();
            sourcePosition.Project(targetEnergy.GetVector(), difference);
            return Math.Abs(difference.GetLength());
        }

        /// <summary>
        /// Reads both end states through the owner, so GetNodeState must already return them.
        /// EnergyModel creates node states before edge states, both at construction and in Step.
        /// </summary>
        internal EdgeEnergy(EnergyModel owner, Edge edge)
        {
            this.owner = owner;
            difference = new Point3F();
            this.edge = edge;
            sourceEnergy = this.owner.GetNodeState(edge.Source);
            targetEnergy = this.owner.GetNodeState(edge.Target);
        }
    }

    /// <summary>
    /// Per-node state: centre position, size, an accumulated energy vector and scalar settings.
    /// Every position change made through this class passes through SetPosition or the single-axis
    /// setters, which keep the owner's running totals equal to the sum over all nodes.
    /// </summary>
    public class NodeEnergy : IVertex
    {
        /// <summary>
        /// Bit 1 marks x as fixed and bit 2 marks y as fixed; 3 means both. The FixedX and FixedY
        /// setters set or clear one bit without touching the other.
        /// </summary>
        private const short FlagNone = 0;

        private const short FlagFixedX = 1;

        private const short FlagFixedY = 2;

        private const short FlagFixedBoth = 3;

        private IMutableVector position;

        private double width;

        private double height;

        private IMutableVector energy;

        private Vertex node;

        /// <summary>
        /// Starts at 0.9, equal to ScaleFactor. This is why InitializeNodes can seed the owner's
        /// energy totals without visiting the nodes.
        /// </summary>
        private double damping = 0.9;

        private double mass;

        private double radius;

        private IVertex parent;

        private short flags;

        private double drag;

        private readonly EnergyModel owner;

        public virtual bool IsVisible()
        {
            return parent != null;
        }

        /// <summary>
        /// True only when both bits are set: FixedX and FixedY both true give 1 | 2 = 3.
        /// </summary>
        public virtual bool IsSelected()
        {
            return flags == 3;
        }

        public virtual bool FixedY
        {
            set
            {
                if (value)
                {
                    flags |= 2;
                }
                else
                {
                    // -3 is ~2 in two's complement, so only the y bit is cleared: flags 3 becomes
                    // 1.
                    flags &= -3;
                }
            }
        }

        public virtual IVertex GetParent()
        {
            return parent;
        }

        public virtual IVertex Parent
        {
            set
            {
                parent = value;
            }
        }

        public virtual bool IsValid()
        {
            return flags != 0;
        }

        public virtual bool FixedX
        {
            set
            {
                if (value)
                {
                    flags |= 1;
                }
                else
                {
                    // -2 is ~1, so only the x bit is cleared: flags 3 becomes 2.
                    flags &= -2;
                }
            }
        }

        /// <summary>
        /// Stores the centre of the node's rectangle, not its corner: a 40×20 box at (10, 30) gives
        /// position (30, 40, 0) and radius 15. Because it goes through SetPosition, the owner's sum
        /// vectors and listener list must exist before any NodeEnergy is constructed.
        /// </summary>
        public virtual void Initialize()
        {
            IRectangle bounds = owner.graph.GetNodeLayout(node);
            SetSize(bounds.Width, bounds.Height);
            SetPosition(bounds.X + bounds.Width / 2.0, bounds.Y + bounds.Height / 2.0, 0.0);
        }

        public virtual void SetSize(double newWidth, double newHeight)
        {
            width = newWidth;
            height = newHeight;
            ComputeRadius();
        }

        private void ComputeRadius()
        {
            // A quarter of width plus height, which is the mean of the half-width and half-height;
            // for 40×20 this gives 15.
            radius = (width + height) / 4.0;
        }

        public virtual void UpdateRadius()
        {
            ComputeRadius();
        }

        /// <summary>
        /// Shifts the x totals by the change alone instead of re-summing. Moving from 10 to 30 adds
        /// 20 to the sum and 900 − 100 = 800 to the sum of squares.
        /// </summary>
        private void UpdateSumsX(double oldValue, double newValue)
        {
            owner.positionSum.SetX(owner.positionSum.GetX() - oldValue + newValue);
            owner.positionSquareSum.SetX(owner.positionSquareSum.GetX() + (newValue * newValue - oldValue * oldValue));
        }

        private void UpdateSumsY(double oldValue, double newValue)
        {
            owner.positionSum.SetY(owner.positionSum.GetY() - oldValue + newValue);
            owner.positionSquareSum.SetY(owner.positionSquareSum.GetY() + (newValue * newValue - oldValue * oldValue));
        }

        private void UpdateSumsZ(double oldValue, double newValue)
        {
            owner.positionSum.SetZ(owner.positionSum.GetZ() - oldValue + newValue);
            owner.positionSquareSum.SetZ(owner.positionSquareSum.GetZ() + (newValue * newValue - oldValue * oldValue));
        }

        /// <summary>
        /// On each axis the totals are updated before the coordinate is written, because the old
        /// value is read from position; reversing the order would leave the totals unchanged.
        /// Listeners are told once, after all three axes, with both the old and the new
        /// coordinates.
        /// </summary>
        public virtual void SetPosition(double x, double y, double z)
        {
            double oldX = position.GetX();
            double oldY = position.GetY();
            double oldZ = position.GetZ();
            UpdateSumsX(position.GetX(), x);
            position.SetX(x);
            UpdateSumsY(position.GetY(), y);
            position.SetY(y);
            UpdateSumsZ(position.GetZ(), z);
            position.SetZ(z);
            owner.NotifyEnergyChanged(this, oldX, oldY, oldZ, x, y, z);
        }

        public virtual IVector GetVector()
        {
            return position;
        }

        public virtual void SetPositionFrom(IVector vector)
        {
            SetPosition(vector.GetX(), vector.GetY(), vector.GetZ());
        }

        public virtual void SetX(double x)
        {
            double oldX = position.GetX();
            UpdateSumsX(position.GetX(), x);
            position.SetX(x);
            owner.NotifyEnergyChanged(this, oldX, position.GetY(), position.GetZ(), x, position.GetY(), position.GetZ());
        }

        public virtual void SetY(double y)
        {
            double oldY = position.GetY();
            UpdateSumsY(position.GetY(), y);
            position.SetY(y);
            owner.NotifyEnergyChanged(this, position.GetX(), oldY, position.GetZ(), position.GetX(), y, position.GetZ());
        }

        public virtual void SetZ(double z)
        {
            double oldZ = position.GetZ();
            UpdateSumsZ(position.GetZ(), z);
            position.SetZ(z);
            owner.NotifyEnergyChanged(this, position.GetX(), position.GetY(), oldZ, position.GetX(), position.GetY(), z);
        }

        public virtual double GetX()
        {
            return position.GetX();
        }

        public virtual double GetY()
        {
            return position.GetY();
        }

        public virtual double GetWidth()
        {
            return position.GetZ();
        }

        public virtual double GetHeight()
        {
            return height;
        }

        /// <summary>
        /// Returns the width field. GetMinY returns damping, and GetMaxX, GetMaxY and GetCenterX
        /// return mass, radius and drag.
        /// </summary>
        public virtual double GetMinX()
        {
            return width;
        }

        public virtual double GetMinY()
        {
            return damping;
        }

        /// <summary>
        /// Shifts the owner's energy totals by the difference and refreshes the average
        /// immediately, so the model's GetMaxX reflects the change before the next Step.
        /// </summary>
        public virtual double Damping
        {
            set
            {
                UpdateEnergySums(damping, value);
                damping = value;
            }
        }

        private void UpdateEnergySums(double oldValue, double newValue)
        {
            owner.energySum += newValue - oldValue;
            owner.energySquareSum += newValue * newValue - oldValue * oldValue;
            owner.UpdateAverageEnergy();
        }

        public virtual void ClearEnergy()
        {
            energy.Normalize();
        }

        public virtual IVector GetOrigin()
        {
            return energy;
        }

        public virtual void AddEnergy(IVector vector)
        {
            energy.AddVector(vector);
        }

        public virtual void Translate(IVector offset)
        {
            SetPosition(offset.GetX() + position.GetX(), offset.GetY() + position.GetY(), offset.GetZ() + position.GetZ());
        }

        public virtual void ResetPosition(IVector vector)
        {
            SetPosition(vector.GetX(), vector.GetY(), vector.GetZ());
        }

        public virtual Vertex GetNode()
        {
            return node;
        }

        public virtual double GetMaxX()
        {
            return mass;
        }

        public virtual double Mass
        {
            set
            {
                mass = value;
            }
        }

        public virtual double GetMaxY()
        {
            return radius;
        }

        /// <summary>
        /// Overwrites the radius directly; the value is replaced again the next time SetSize or
        /// UpdateRadius runs.
        /// </summary>
        public virtual double Radius
        {
            set
            {
                radius = value;
            }
        }

        public virtual double GetCenterX()
        {
            return drag;
        }

        public virtual double Drag
        {
            set
            {
                drag = value;
            }
        }

        /// <summary>
        /// Because position holds the centre, this method and the next three return the left,
        /// right, top and bottom edges. With centre x 30 and width 40, this returns 10 and GetAngle
        /// returns 50.
        /// </summary>
        public virtual double GetCenterY()
        {
            return GetX() - width / 2.0;
        }

        public virtual double GetAngle()
        {
            return GetX() + width / 2.0;
        }

        public virtual double GetRadius()
        {
            return GetY() - height / 2.0;
        }

        public virtual double GetLength()
        {
            return GetY() + height / 2.0;
        }

        internal virtual IMutableVector GetEnergyVector()
        {
            return energy;
        }

        /// <summary>
        /// position and energy are allocated before Initialize, because Initialize writes through
        /// SetPosition.
        /// </summary>
        internal NodeEnergy(EnergyModel owner, Vertex node)
        {
            this.owner = owner;
            position = new Point3F();
            energy = new Point3F();
            this.node = node;
            Initialize();
        }
    }

    /// <summary>
    /// Default damping of each new NodeEnergy; InitializeNodes uses it and its square, 0.81, to
    /// seed the energy totals.
    /// </summary>
    public const double ScaleFactor = 0.9;

    protected int iterationCount;

    private int nodeCount;

    private int edgeCount;

    private IMutableVector averagePosition;

    /// <summary>
    /// Paired totals (sum and sum of squares) that PowerMath.StandardDeviation turns into a spread
    /// per axis.
    /// </summary>
    private IMutableVector positionSum;

    private IMutableVector positionSquareSum;

    private double energySum;

    private double energySquareSum;

    private double averageEnergy;

    private LayoutGraph graph;

    private IMutableStore nodeStates;

    private IMutablePropertyStore edgeStates;

    private IObjectList listeners;

    public virtual void AddListener(IEdgeListener listener)
    {
        listeners.Add(listener);
    }

    public virtual void RemoveListener(IEdgeListener listener)
    {
        int index = listeners.IndexOf(listener);
        if (index >= 0)
        {
            listeners.Remove(index);
        }
    }

    /// <summary>
    /// Builds one parameter object shared by all listeners, and builds none when the list is empty.
    /// </summary>
    internal virtual void NotifyEnergyChanged(IVertex vertex, double oldX, double oldY, double oldZ, double newX, double newY, double newZ)
    {
        if (!listeners.Empty)
        {
            ForceModels.ForceModelParameters parameters = new ForceModels.ForceModelParameters(this, vertex, oldX, oldY, oldZ, newX, newY, newZ);
            for (int i = 0; i < listeners.Count; i++)
            {
                ((IEdgeListener)listeners.GetElementAt(i)).OnEdgeChanged(parameters);
            }
        }
    }

    /// <summary>
    /// Each NodeEnergy adds its centre to the position totals as it is constructed. The energy
    /// totals are then seeded directly: with 10 nodes they become 9 and 8.1, for an average of 0.9.
    /// This relies on InitializeAll having set nodeCount first.
    /// </summary>
    private void InitializeNodes(LayoutGraph layoutGraph)
    {
        INodeCursor nodes = layoutGraph.GetNodeCursor();
        while (nodes.IsValid)
        {
            Vertex node = nodes.Node;
            nodeStates.SetObject(node, CreateNodeEnergy(node));
            nodes.Advance();
        }
        energySum = nodeCount * ScaleFactor;
        energySquareSum = 0.81 * nodeCount;
        UpdateAverageEnergy();
    }

    private void InitializeEdges(LayoutGraph layoutGraph)
    {
        IEdgeCursor edges = layoutGraph.GetEdgeCursor();
        while (edges.IsValid)
        {
            Edge edge = edges.Edge;
            edgeStates.SetObject(edge, CreateEdgeEnergy(edge));
            edges.Advance();
        }
    }

    /// <summary>
    /// Nodes are refreshed before edges because a new EdgeEnergy looks up the states of its end
    /// nodes.
    /// </summary>
    protected internal virtual void Step()
    {
        iterationCount++;
        UpdateNodes();
        UpdateEdges();
    }

    private void UpdateEdges()
    {
        edgeCount = graph.EdgeCount;
        IEdgeCursor edges = graph.GetEdgeCursor();
        while (edges.IsValid)
        {
            Edge edge = edges.Edge;
            IEdgeEnd edgeEnd = (IEdgeEnd)edgeStates.GetValue(edge);
            if (edgeEnd == null)
            {
                edgeEnd = CreateEdgeEnergy(edge);
                edgeStates.SetObject(edge, edgeEnd);
            }
            edges.Advance();
        }
    }

    private EdgeEnergy CreateEdgeEnergy(Edge edge)
    {
        return new EdgeEnergy(this, edge);
    }

    /// <summary>
    /// Sets the scalar totals to zero and calls Normalize on the position totals. It then
    /// re-accumulates everything over the graph's current nodes, creating state for nodes that have
    /// none. Each node's damping value, read through GetMinY, feeds the energy totals.
    /// </summary>
    private void UpdateNodes()
    {
        nodeCount = graph.NodeCount;
        energySum = 0.0;
        energySquareSum = 0.0;
        positionSum.Normalize();
        positionSquareSum.Normalize();
        INodeCursor nodes = graph.GetNodeCursor();
        while (nodes.IsValid)
        {
            Vertex node = nodes.Node;
            NodeEnergy nodeEnergy = (NodeEnergy)nodeStates.GetValue(node);
            if (nodeEnergy == null)
            {
                nodeEnergy = CreateNodeEnergy(node);
                nodeStates.SetObject(node, nodeEnergy);
            }
            double energyValue = nodeEnergy.GetMinY();
            energySum += energyValue;
            energySquareSum += energyValue * energyValue;
            IVector position = nodeEnergy.GetVector();
            positionSum.AddVector(position);
            double positionX = position.GetX();
            positionSquareSum.SetX(positionSquareSum.GetX() + positionX * positionX);
            double positionY = position.GetY();
            positionSquareSum.SetY(positionSquareSum.GetY() + positionY * positionY);
            double positionZ = position.GetZ();
            positionSquareSum.SetZ(positionSquareSum.GetZ() + positionZ * positionZ);
            nodes.Advance();
        }
        UpdateAverageEnergy();
    }

    protected virtual NodeEnergy CreateNodeEnergy(Vertex node)
    {
        return new NodeEnergy(this, node);
    }

    public virtual int GetIndex()
    {
        return iterationCount;
    }

    /// <summary>
    /// The deviations use graph.NodeCount as the count, while the averages use the cached
    /// nodeCount, which is updated only at construction and in Step.
    /// </summary>
    public virtual double GetMaxY()
    {
        return PowerMath.StandardDeviation(graph.NodeCount, energySum, energySquareSum);
    }

    /// <summary>
    /// Spread of x positions; GetMinX and GetMinY give the y and z spreads.
    /// </summary>
    public virtual double GetHeight()
    {
        return PowerMath.StandardDeviation(graph.NodeCount, positionSum.GetX(), positionSquareSum.GetX());
    }

    public virtual double GetMinX()
    {
        return PowerMath.StandardDeviation(graph.NodeCount, positionSum.GetY(), positionSquareSum.GetY());
    }

    public virtual double GetMinY()
    {
        return PowerMath.StandardDeviation(graph.NodeCount, positionSum.GetZ(), positionSquareSum.GetZ());
    }

    internal void UpdateAverageEnergy()
    {
        averageEnergy = ((nodeCount <= 0) ? 0.0 : (energySum / nodeCount));
    }

    /// <summary>
    /// Fills and returns the one shared averagePosition vector, so a caller holding the result sees
    /// it change on the next call.
    /// </summary>
    public virtual IVector GetVector()
    {
        averagePosition.SetX(GetX());
        averagePosition.SetY(GetY());
        averagePosition.SetZ(GetWidth());
        return averagePosition;
    }

    public virtual double GetX()
    {
        if (nodeCount <= 0)
        {
            return 0.0;
        }
        return positionSum.GetX() / nodeCount;
    }

    public virtual double GetY()
    {
        if (nodeCount <= 0)
        {
            return 0.0;
        }
        return positionSum.GetY() / nodeCount;
    }

    public virtual double GetWidth()
    {
        if (nodeCount <= 0)
        {
            return 0.0;
        }
        return positionSum.GetZ() / nodeCount;
    }

    public virtual IVertex GetVertex(Vertex node)
    {
        return (IVertex)nodeStates.GetValue(node);
    }

    public virtual NodeEnergy GetNodeState(Vertex node)
    {
        return (NodeEnergy)nodeStates.GetValue(node);
    }

    /// <summary>
    /// Counts are cached before InitializeNodes because its energy seeding multiplies by nodeCount.
    /// </summary>
    private void InitializeAll()
    {
        edgeCount = graph.EdgeCount;
        nodeCount = graph.NodeCount;
        InitializeNodes(graph);
        InitializeEdges(graph);
    }

    /// <summary>
    /// Converts each centre back to a top-left corner and leaves the size unchanged. A centre of
    /// (100, 50) with a 40×20 box gives the location (80, 40).
    /// </summary>
    public virtual void ApplyToGraph()
    {
        INodeCursor nodes = graph.GetNodeCursor();
        while (nodes.IsValid)
        {
            Vertex node = nodes.Node;
            NodeEnergy nodeEnergy = GetNodeState(node);
            IRectangle nodeLayout = graph.GetNodeLayout(node);
            nodeLayout.SetLocation(nodeEnergy.GetX() - nodeLayout.Width / 2.0, nodeEnergy.GetY() - nodeLayout.Height / 2.0);
            nodes.Advance();
        }
    }

    internal virtual int GetEdgeCount()
    {
        return edgeCount;
    }

    public virtual LayoutGraph GetBox()
    {
        return graph;
    }

    public virtual double GetMaxX()
    {
        return averageEnergy;
    }

    public virtual int GetCount()
    {
        return nodeCount;
    }

    /// <summary>
    /// Ratio of the y spread to the x spread; the two factors of 2 cancel. When the x spread is
    /// zero, double division gives infinity or NaN instead of throwing.
    /// </summary>
    public virtual double GetEdgeDensity()
    {
        double numerator = GetMinX() * 2.0;
        double denominator = GetHeight() * 2.0;
        return numerator / denominator;
    }

    public virtual IEdgeEnd GetPoint(Edge edge)
    {
        return (IEdgeEnd)edgeStates.GetValue(edge);
    }

    public virtual EdgeEnergy GetEdgeState(Edge edge)
    {
        return (EdgeEnergy)edgeStates.GetValue(edge);
    }

    /// <summary>
    /// Accepts only the graph this model was built from and throws InvalidOperationException for
    /// any other. The maps are registered back with the graph and the fields are cleared, so later
    /// calls that read the graph or the maps meet null.
    /// </summary>
    public virtual void Release(LayoutGraph layoutGraph)
    {
        if (layoutGraph != graph)
        {
            throw new InvalidOperationException();
        }
        layoutGraph.RegisterNodeMap(nodeStates);
        nodeStates = null;
        layoutGraph.RegisterEdgeMap(edgeStates);
        edgeStates = null;
        graph = null;
    }

    /// <summary>
    /// The vectors, the listener list and the graph are all set before InitializeAll, because
    /// constructing each NodeEnergy reads the graph, updates the totals and calls
    /// NotifyEnergyChanged.
    /// </summary>
    public EnergyModel(LayoutGraph layoutGraph)
    {
        averagePosition = new Point3F();
        positionSum = new Point3F();
        positionSquareSum = new Point3F();
        listeners = new ObjectList();
        graph = layoutGraph;
        nodeStates = layoutGraph.CreateNodeMap();
        edgeStates = layoutGraph.CreateEdgeMap();
        InitializeAll();
    }
}
