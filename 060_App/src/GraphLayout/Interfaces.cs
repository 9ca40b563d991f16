/*
 * Internal contracts for the graph layout code. They cover sorted map and set views, generic
 * numeric and vector arithmetic, cursors over nodes and lists, layout stepping, edge routing,
 * geometry and view queries, graph editing, simulation-context callbacks and
 * orthogonal-representation visitors. Most are signatures over shared types such as Vertex, Edge,
 * LayoutGraph, SimulationContext and OrthogonalRepresentation, so one object from a layout run can
 * pass through several of them. ICursor, INodeLookup and IGraphEditor exist both here and in
 * imported namespaces, and inside this namespace the unqualified name always resolves to the local
 * type.
 */
using App.Geometry;
using App.Grid.Layout;
using App.Maps;
using GraphAlgorithms;

namespace GraphLayout
{
    /// <summary>
    /// Sorted map over the imported IMap. WithKey, WithEntry and WithoutKey return an ISortedMap,
    /// which allows chained calls, but whether the receiver changes or a new map comes back is left
    /// to implementations.
    /// </summary>
    internal interface ISortedMap : zaldaNia.yFiles.Util.IMap
    {
        System.Collections.IComparer GetComparer();
        object GetKey();
        ISortedMap WithKey(object key);
        object GetValue();
        ISortedMap WithEntry(object key, object value);
        ISortedMap WithoutKey(object key);
    }

    /// <summary>
    /// Set counterpart of ISortedMap built on Collections.IObjectSet, with item, range and removal
    /// views that each return ISortedSet.
    /// </summary>
    internal interface ISortedSet : Collections.IObjectSet
    {
        System.Collections.IComparer GetComparer();
        object GetItem();
        ISortedSet WithItem(object item);
        object GetFirst();
        ISortedSet WithRange(object from, object to);
        ISortedSet WithoutItem(object item);
    }

    /// <summary>
    /// Local ICursor, distinct from GraphAlgorithms.ICursor. Insert and Remove take the node
    /// together with an int index, so callers supply both.
    /// </summary>
    internal interface ICursor
    {
        Vertex GetNode();
        bool HasNext();
        void Reset();
        void Insert(Vertex node, int index);
        void Remove(Vertex node, int index);
    }

    /// <summary>
    /// Arithmetic on untyped values. Operands are object, so nothing in the signatures keeps first
    /// and second of the same kind. Negate, Reciprocal and Invert return INumber, whereas Add,
    /// Multiply, Square, Abs, Min and Max return object.
    /// </summary>
    internal interface IValueOperations
    {
        INumber Negate(object value);
        INumber Reciprocal(object value);
        /// <summary>
        /// Operators come back as IComparer, whose only method returns int, so any richer result
        /// cannot pass through that method.
        /// </summary>
        System.Collections.IComparer GetAddOperator();
        System.Collections.IComparer GetSubtractOperator();
        System.Collections.IComparer GetMultiplyOperator();
        object Add(object first, object second);
        double Distance(object first, object second);
        /// <summary>
        /// Clamp returns int rather than object, unlike Min and Max.
        /// </summary>
        int Clamp(object value, object min, object max);
        int Compare(object first, object second);
        bool IsBetween(object value, object min, object max);
        bool IsWithin(object value, object min, object max);
        bool IsInRange(object value, object min, object max);
        object Multiply(object first, object second);
        object Square(object value);
        object Abs(object value);
        object Min(object first, object second);
        object Max(object first, object second);
        System.Collections.IComparer GetDivideOperator();
        bool IsLess(object first, object second);
        bool IsGreater(object first, object second);
        bool IsZero(object value);
        INumber Invert(object value);
        bool IsEqual(object first, object second);
        object[] Split(object first, object second);
    }

    /// <summary>
    /// Arithmetic members take and return INumber, so calls can be chained. CompareTo takes INumber
    /// and the type does not extend IComparable, so default sorting cannot use it.
    /// </summary>
    internal interface INumber
    {
        INumber GetZero();
        INumber GetOne();
        INumber Add(INumber other);
        INumber Subtract(INumber other);
        INumber Multiply(INumber other);
        INumber Divide(INumber other);
        INumber Negate();
        INumber Power(INumber exponent);
        int GetSign();
        int CompareTo(INumber other);
        double ToDouble();
    }

    /// <summary>
    /// Adds construction to IValueOperations: values can be built from two doubles, from two or
    /// three INumbers, or from an object array.
    /// </summary>
    internal interface IExpressionFactory : IValueOperations
    {
        object Create(double first, double second);
        object Combine(INumber first, INumber second);
        object Combine3(INumber first, INumber second, INumber third);
        object CreateFromArray(object[] values);
    }

    /// <summary>
    /// Hands out two IExpressionFactory sources and four object-to-object steps, and no order for
    /// Evaluate, Transform, Reduce and Simplify is set by this contract.
    /// </summary>
    internal interface IExpressionSource
    {
        IExpressionFactory GetFirstSource();
        IExpressionFactory GetSecondSource();
        object Evaluate(object value);
        object Transform(object value);
        object Reduce(object value);
        object Simplify(object value);
    }

    internal interface IConstantFactory
    {
        /// <summary>
        /// Turns a plain double into an INumber.
        /// </summary>
        INumber CreateConstant(double value);
    }

    internal interface IFunctionEvaluator
    {
        /// <summary>
        /// The caller supplies result; an implementation may write into it and return it, or return
        /// a different IVector.
        /// </summary>
        IVector Evaluate(IVertex vertex, SimulationContext context, IMutableVector result);
    }

    /// <summary>
    /// Every member takes a LayoutGraph and two mutable stores in the same order, and CreateBend
    /// also takes an Edge and returns a Vertex.
    /// </summary>
    internal interface IEdgeRouter
    {
        void RouteEdge(LayoutGraph graph, IMutableStore first, IMutableStore second);
        Vertex CreateBend(LayoutGraph graph, Edge edge, IMutableStore first, IMutableStore second);
        void ClearRoute(LayoutGraph graph, IMutableStore first, IMutableStore second);
    }

    /// <summary>
    /// Setters and getters for bounds, size and position, plus a point list edited per Edge and
    /// read back as an EdgeList2.
    /// </summary>
    internal interface IGeometryOptions
    {
        void SetMinX(double value);
        void SetMinY(double value);
        void SetMaxX(double value);
        void SetMaxY(double value);
        void SetWidth(double value);
        void SetHeight(double value);
        void SetX(double value);
        void SetY(double value);
        int GetCount();
        void AddPoint(Edge edge);
        void RemovePoint(Edge edge);
        EdgeList2 GetPoints();
        double GetMinX();
        double GetMinY();
        double GetMaxX();
        double GetMaxY();
        double GetWidth();
        double GetHeight();
        /// <summary>
        /// CreateSize and CreatePoint both return Point2, so a size and a location share one type.
        /// </summary>
        Point2 CreateSize(double width, double height);
        Point2 CreatePoint(double x, double y);
        double Offset(double first, double second);
        double Scale(double first, double second);
    }

    /// <summary>
    /// Initialize, Enter, Exit, Advance, Rewind, Pause and Resume take the graph with a layer
    /// collection and a lookup. StepForward and StepBackward act on one node and edge with a layer
    /// list and an edge descriptor. The lookup and editor here are the App.Grid.Layout types, not
    /// the same-named interfaces in this namespace.
    /// </summary>
    internal interface ILayoutStepper
    {
        void Initialize(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup);
        void StepForward(LayoutGraph graph, ILayerList layerList, IEdgeDescriptor descriptor, App.Grid.Layout.IGraphEditor editor, Vertex node, Edge edge);
        void StepBackward(LayoutGraph graph, ILayerList layerList, IEdgeDescriptor descriptor, App.Grid.Layout.IGraphEditor editor, Vertex node, Edge edge);
        void Enter(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor);
        void Exit(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor);
        void Advance(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor);
        void Rewind(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor);
        void Pause(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor);
        void Resume(LayoutGraph graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor editor);
    }

    /// <summary>
    /// IsConnected takes a source and target pair. GetComparer builds an IComparer from the graph,
    /// an array of linked lists and an int array, and SetVisible and SetEnabled take the imported
    /// lookup.
    /// </summary>
    internal interface IPathFinder
    {
        bool IsConnected(Graph2 graph, Vertex source, Vertex target);
        void Collect(Graph2 graph, int[] first, int[] second);
        System.Collections.IComparer GetComparer(Graph2 graph, ObjectLinkedList[] lists, int[] values);
        void SetVisible(Graph2 graph, App.Grid.Layout.INodeLookup lookup, bool value);
        void SetEnabled(Graph2 graph, App.Grid.Layout.INodeLookup lookup, bool value);
        void Link(Graph2 graph, ILayerCollection layers, App.Grid.Layout.INodeLookup lookup);
        void Reset();
    }

    /// <summary>
    /// Local lookup from a Vertex to its ILayerCollection, distinct from the
    /// App.Grid.Layout.INodeLookup used by ILayoutStepper and IPathFinder.
    /// </summary>
    internal interface INodeLookup
    {
        ILayerCollection FindNode(Vertex node);
    }

    /// <summary>
    /// Rows, columns and cells are addressed by int index, and each returns an IGeometryOptions,
    /// while widths and heights can also be read directly.
    /// </summary>
    internal interface IGraphView
    {
        IGeometryOptions GetRow(int index);
        IGeometryOptions GetColumn(int index);
        IGeometryOptions GetCell(int index);
        double GetRowHeight(int index);
        double GetColumnWidth(int index);
        double GetCellWidth(int index);
        int GetCount(int index);
        EdgeList2 GetBounds();
        void SetOrigin(Edge edge);
        ChainLink GetSelection();
    }

    internal interface IVisitor
    {
        void Visit(IterativeLayouter layouter);
    }

    /// <summary>
    /// Local editor contract. Attach and Detach take a SimulationContext and IsAttached reports the
    /// state, while the setters change a Vertex's size, position and label size. Execute runs an
    /// IRunnable, and the two handle getters return nested EnergyModel types.
    /// </summary>
    internal interface IGraphEditor
    {
        void Execute(IRunnable runnable);
        void Attach(SimulationContext context);
        bool IsAttached();
        void Detach(SimulationContext context);
        bool IsDirty();
        void MoveBy(Edge edge, double distance);
        void SetWidthOf(Vertex node, double value);
        void SetHeightOf(Vertex node, double value);
        void SetXOf(Vertex node, double value);
        void SetYOf(Vertex node, double value);
        void SetLabelWidth(Vertex node, double value);
        void SetLabelHeight(Vertex node, double value);
        void SetPosition(Vertex node, IVector position);
        void SetSize(Vertex node, double width, double height);
        void Remove(Vertex node);
        EnergyModel.EdgeEnergy GetStartHandle(EnergyModel model, object item);
        EnergyModel.NodeEnergy GetEndHandle(EnergyModel model, object item);
    }

    /// <summary>
    /// Start takes a SimulationContext and Stop takes nothing, while Dispatch, Handle and Configure
    /// receive a runner, an object list and a cost evaluator.
    /// </summary>
    internal interface ICommandHandler
    {
        void Start(SimulationContext context);
        void Dispatch(IOperationRunner runner);
        void Handle(Collections.IObjectList list);
        void Configure(ICostEvaluator evaluator);
        void Stop();
    }

    internal interface IPredicate
    {
        bool Matches(SimulationContext context);
        double GetWeight(SimulationContext context);
    }

    /// <summary>
    /// Returns void, so any computed vector reaches the caller only through result or other side
    /// effects.
    /// </summary>
    internal interface IOperationRunner
    {
        void Run(EnergyModel.NodeEnergy node, SimulationContext context, IMutableVector result);
    }

    internal interface ICostEvaluator
    {
        double Evaluate(IVertex vertex, SimulationContext context);
    }

    /// <summary>
    /// Per-node IVertex and per-edge IEdgeEnd lookups plus overall position, size and bounds, with
    /// GetBox returning a LayoutGraph.
    /// </summary>
    internal interface IDiagram
    {
        IVertex GetVertex(Vertex node);
        IEdgeEnd GetPoint(Edge edge);
        int GetCount();
        double GetX();
        double GetY();
        double GetWidth();
        double GetHeight();
        double GetMinX();
        double GetMinY();
        double GetMaxX();
        double GetMaxY();
        IVector GetVector();
        int GetIndex();
        LayoutGraph GetBox();
    }

    /// <summary>
    /// An edge end described by x and y offsets and its source and target IVertex.
    /// </summary>
    internal interface IEdgeEnd
    {
        double GetOffsetX();
        double GetOffsetY();
        IVertex GetSource();
        IVertex GetTarget();
    }

    internal interface IVertex
    {
        IVector GetVector();
        double GetX();
        double GetY();
        double GetWidth();
        double GetHeight();
        double GetMinX();
        double GetMinY();
        IVector GetOrigin();
        double GetMaxX();
        double GetMaxY();
        double GetCenterX();
        double GetCenterY();
        double GetRadius();
        Vertex GetNode();
        bool IsValid();
        IVertex GetParent();
        double GetAngle();
        double GetLength();
        bool IsVisible();
        bool IsSelected();
    }

    /// <summary>
    /// Read-only three-component vector. Project writes into a caller-supplied IMutableVector and
    /// returns an IMutableVector, the same pattern IFunctionEvaluator uses.
    /// </summary>
    internal interface IVector
    {
        double Dot(IVector other);
        double GetLength();
        IMutableVector Project(IVector other, IMutableVector result);
        double Angle(IVector other);
        double Distance(IVector other);
        double GetX();
        double GetY();
        double GetZ();
        bool IsZero();
    }

    /// <summary>
    /// GetX, GetY and GetZ are redeclared with new, so one public GetX in a class satisfies both
    /// IVector.GetX and this one. Set and SetCoordinates take the same three parameters.
    /// </summary>
    internal interface IMutableVector : IVector
    {
        void Normalize();
        void AddVector(IVector other);
        void SetCoordinates(double x, double y, double z);
        void ScaleAdd(IVector other, double factor);
        void Negate();
        void Scale(double factor);
        new double GetX();
        void SetX(double value);
        new double GetY();
        void SetY(double value);
        new double GetZ();
        void SetZ(double value);
        void Set(double x, double y, double z);
        void Translate(double amount);
    }

    internal interface IEdgeListener
    {
        void OnEdgeChanged(ForceModels.ForceModelParameters parameters);
    }

    /// <summary>
    /// IStateMachine and IStateReader share SetState(OrthogonalRepresentation). One sets the index
    /// and the other reads it through GetIndex, and Enter and Exit are split between them.
    /// </summary>
    internal interface IStateMachine
    {
        void Enter();
        void SetState(OrthogonalRepresentation representation);
        void SetIndex(int index);
        void SetOwner(LayoutStatistics statistics);
    }

    internal interface IStateReader
    {
        void SetState(OrthogonalRepresentation representation);
        void Exit();
        int GetIndex();
    }

    internal interface IVisitable
    {
        void Accept(IListCursor cursor);
    }

    internal interface IListCursor
    {
        IListCursor Clone();
        /// <summary>
        /// Fully qualified, because the unqualified ICursor here would mean the local
        /// GraphLayout.ICursor.
        /// </summary>
        GraphAlgorithms.ICursor GetItem();
        bool IsFirst();
        bool IsLast();
        int GetPosition();
    }

    /// <summary>
    /// SetOwner takes an EdgeRecoverer, and IRangeBoundary extends this contract with SetLimit.
    /// </summary>
    internal interface IBoundary
    {
        void SetOwner(EdgeRecoverer owner);
        void Expand();
        void Collapse();
    }

    internal interface IValueHolder
    {
        object GetValue();
    }

    internal interface ICursorOwner
    {
        IListCursor GetCursor();
    }

    /// <summary>
    /// InsertAfter and InsertBefore take the single edge and the array in opposite parameter
    /// orders.
    /// </summary>
    internal interface IArrayMutator
    {
        void InsertAfter(Edge edge, Edge[] edges);
        void InsertBefore(Edge[] edges, Edge edge);
        void ReplaceRange(Edge edge, Face[] first, Face[] second);
        void SwapRange(Edge edge, Face[] first, Face[] second);
    }

    /// <summary>
    /// IEditableContainer extends this with root, model, style, and source and sink node access.
    /// </summary>
    internal interface IContainerView
    {
        void AddChild(EdgeRecoverer child);
        EdgeList2 GetContent();
    }

    internal interface IPaintable
    {
        void Paint(PlanarOrdering ordering);
        EdgeList2 GetGraphics();
    }

    internal interface ICopyable
    {
        Edge Copy(Edge edge);
    }

    /// <summary>
    /// Selection over EdgeRecoverer items, by item or by int index.
    /// </summary>
    internal interface ISelectionModel
    {
        void Select(EdgeRecoverer item);
        void SetSelectedIndex(int index);
        void ClearSelection();
        EdgeRecoverer GetSelected();
        void SelectAll();
    }

    internal interface ISegmentAction
    {
        void Apply(OrthogonalRepresentation representation, ConstraintGraph first, ConstraintGraph second);
    }

    internal interface ISegmentVisitor
    {
        void Visit(OrthogonalRepresentation representation, ConstraintGraph first, ConstraintGraph second);
    }

    /// <summary>
    /// Takes a source and target with an int limit, two object lists and four mutable property
    /// stores, and the signature does not say which stores are read or written.
    /// </summary>
    internal interface IPathCost
    {
        int ComputeCost(Graph2 graph, Vertex source, Vertex target, IMutablePropertyStore first, IMutablePropertyStore second, int limit, ObjectList firstList, ObjectList secondList, IMutablePropertyStore third, IMutablePropertyStore fourth);
    }

    /// <summary>
    /// Add takes an OrthogonalRepresentation, while the lookup members from Contains through Rank
    /// take a Vertex.
    /// </summary>
    internal interface IItemCollection
    {
        void Add(OrthogonalRepresentation representation);
        bool IsEmpty();
        double GetLoad();
        int GetSize();
        bool IsFull();
        void Clear();
        bool Contains(Vertex node);
        bool ContainsAny(Vertex node);
        int IndexOf(Vertex node);
        int CountOf(Vertex node);
        int Degree(Vertex node);
        int Rank(Vertex node);
    }

    internal interface IRangeBoundary : IBoundary
    {
        void SetLimit(EdgeOrientation orientation);
    }

    internal interface IEditableContainer : IContainerView
    {
        EdgeList2 GetRoot();
        IEdgeCursor GetModel();
        void SetModel(EdgeOrientation orientation);
        void SetStyle(IMutablePropertyStore style);
        Vertex GetSinkNode();
        Vertex GetSourceNode();
    }

    /// <summary>
    /// Extends GraphAlgorithms.ICursor, qualified because the local ICursor would otherwise be
    /// chosen, and IDescriptor below does the same.
    /// </summary>
    internal interface IMultiAddable : GraphAlgorithms.ICursor
    {
        void AddRange(Edge[] edges);
    }

    internal interface IDescriptor : GraphAlgorithms.ICursor
    {
        Face GetEntry();
    }

    /// <summary>
    /// Face-keyed typed setters on top of ITypedAccessor.
    /// </summary>
    internal interface IPropertyWriter : ITypedAccessor
    {
        void SetValue(Face face, object value);
        void SetBool(Face face, bool value);
        void SetDouble(Face face, double value);
        void SetInt(Face face, int value);
    }

    internal interface IPredicateTest
    {
        bool Accepts(Graph2 graph);
        bool AcceptsNode(EdgeRecoverer item);
    }

    /// <summary>
    /// Attach and Detach take a single Vertex, Apply takes a whole NodeList, and GetOwner returns a
    /// Vertex.
    /// </summary>
    internal interface IBoundsEditor
    {
        void Apply(NodeList nodes);
        void Attach(Vertex node);
        void Detach(Vertex node);
        bool IsActive();
        Vertex GetOwner();
        void SetSize(Vertex node, double size);
    }

    internal interface IFilter
    {
        bool Matches(object item);
    }

    /// <summary>
    /// Single-method callback, the type that IGraphEditor.Execute takes.
    /// </summary>
    internal interface IRunnable
    {
        void Run();
    }

    internal interface IWorkItem
    {
        /// <summary>
        /// Receives both the SimulationContext and the EnergyModel for each call.
        /// </summary>
        void Process(SimulationContext context, EnergyModel model);
    }
}
