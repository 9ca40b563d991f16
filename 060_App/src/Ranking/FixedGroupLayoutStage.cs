/*
 * Runs a core layouter while treating fixed groups as rigid units, then puts their content back
 * relative to the group nodes. PrepareGroups visits the groups selected by the FixedGroupNodesKey
 * provider and redirects edges that cross a fixed group's boundary to the group node. It records
 * their original ends and each group's content offset in maps, registers the groups' descendants
 * with a graph mutator, and removes or filters the group data providers. RestoreGroups reverses
 * these steps after the core layout and then handles the reconnected edges according to the
 * routing style. PrepareGroups must come first, since RestoreGroups reads its maps and then clears
 * them.
 */
using App.Maps;
using OrthogonalRouting;
using Algorithms;
using GraphAlgorithms;
using App.Geometry;
using Collections;
using Geometry;
using GraphLayout;
using zaldaNia.yFiles.Util;

namespace Ranking;
#nullable disable
internal class FixedGroupLayoutStage : LayoutStageBase
{
  /// <summary>
  /// Key of a provider whose boolean per group node marks the group as fixed; when it is absent,
  /// every group is treated as fixed.
  /// </summary>
  public static readonly object FixedGroupNodesKey = (object) "y.layout.grouping.FixedGroupLayoutStage.FIXED_GROUP_NODES_DPKEY";
  private GraphMutator graphMutator;
  private IMap originalSources;
  private IMap originalTargets;
  private IMap groupOffsets;
  private ITypedAccessor savedNodeIds;
  private ITypedAccessor savedParentNodeIds;
  private ITypedAccessor savedGroupFlags;
  /// <summary>
  /// RestoreGroups handles styles 0, 3 and 4; any other value leaves reconnected edges with the
  /// points they had after reconnection.
  /// </summary>
  private sbyte routingStyle;
  private ILayoutStep orthogonalEdgeRouter;

  public virtual Tier InterEdgeRoutingStyle
  {
    get => (Tier) this.routingStyle;
    set => this.routingStyle = (sbyte) value;
  }

  public virtual ILayoutStep OrthogonalEdgeRouter
  {
    get
    {
      if (this.orthogonalEdgeRouter == null)
        this.orthogonalEdgeRouter = this.CreateOrthogonalEdgeRouter();
      return this.orthogonalEdgeRouter;
    }
    set => this.orthogonalEdgeRouter = value;
  }

  /// <summary>
  /// Built on the first read of OrthogonalEdgeRouter and used only for routing style 3, where
  /// RestoreGroups selects just the reconnected edges.
  /// </summary>
  private ILayoutStep CreateOrthogonalEdgeRouter()
  {
    OrthogonalRouting.OrthogonalEdgeRouter router = new OrthogonalRouting.OrthogonalEdgeRouter();
    router.SphereOfAction = Stroke.Parallel;
    router.LocalCrossingMinimization = true;
    router.MinimumDistance = 4.0;
    router.MinimumDistanceToNode = 0.0;
    router.CenterToSpaceRatio = 0.8;
    router.InnerPorts = false;
    return (ILayoutStep) new LayoutPipeline((ICoreLayouterHolder) new GroupNodeHiderStage(), router);
  }

  public override bool TryApply(LayoutGraph graph)
  {
    if (this.CoreLayouter == null)
      return true;
    // Groups are restored after the core's attempt whatever its result, and the core's flag is
    // returned.
    this.PrepareGroups(graph);
    bool flag = this.CoreLayouter.TryApply(graph);
    this.RestoreGroups(graph);
    return flag;
  }

  public override void Apply(LayoutGraph graph)
  {
    if (this.CoreLayouter == null)
      return;
    this.PrepareGroups(graph);
    // The finally block puts the saved providers and edge ends back even when the core layouter
    // throws.
    try
    {
      this.LayoutCore(graph);
    }
    finally
    {
      this.RestoreGroups(graph);
    }
  }

  internal virtual void PrepareGroups(LayoutGraph graph)
  {
    this.graphMutator = new GraphMutator(graph);
    this.originalSources = (IMap) new HashMap();
    this.originalTargets = (IMap) new HashMap();
    this.groupOffsets = (IMap) new HashMap();
    GroupTree groupTree = new GroupTree(graph);
    ITypedAccessor fixedGroups = graph.GetDataProvider(FixedGroupLayoutStage.FixedGroupNodesKey) ?? (ITypedAccessor) new FixedGroupLayoutStage.AcceptAllNodes();
    // A one-element array lets GroupNodeVisitor clear the flag; it stays true when no visited
    // group is rejected, including when there are no groups.
    bool[] allFixed = new bool[1]{ true };
    NodeList fixedNodes = new NodeList();
    this.VisitGroups(groupTree, (FixedGroupLayoutStage.IGroupVisitor) new FixedGroupLayoutStage.GroupNodeVisitor(this, fixedGroups, fixedNodes, allFixed, groupTree, graph));
    NodeList nodes = new NodeList();
    INodeCursor fixedCursor = fixedNodes.GetNodeCursor();
    while (fixedCursor.IsValid)
    {
      // Collects every descendant of each fixed group and registers them with the mutator, whose
      // pending work RestoreGroups processes.
      nodes.AddAll(groupTree.GetDescendants(fixedCursor.Node));
      fixedCursor.Advance();
    }
    INodeCursor nodeCursor = nodes.GetNodeCursor();
    while (nodeCursor.IsValid)
    {
      this.graphMutator.AddVertex(nodeCursor.Node);
      nodeCursor.Advance();
    }
    groupTree.Dispose();
    // Providers are saved before being removed or replaced, so RestoreGroups can put back each one
    // that existed.
    this.savedGroupFlags = graph.GetDataProvider(DataKeys.GroupDpKey);
    this.savedNodeIds = graph.GetDataProvider(DataKeys.NodeIdDpKey);
    this.savedParentNodeIds = graph.GetDataProvider(DataKeys.ParentNodeIdDpKey);
    // With every group fixed, the core sees no group, node-id or parent-id data. Otherwise only
    // the group flags are filtered so that fixed groups stop counting as groups, and nothing
    // changes when no group flags exist.
    if (allFixed[0])
    {
      graph.RemoveDataProvider(DataKeys.GroupDpKey);
      graph.RemoveDataProvider(DataKeys.NodeIdDpKey);
      graph.RemoveDataProvider(DataKeys.ParentNodeIdDpKey);
    }
    else
    {
      if (this.savedGroupFlags == null)
        return;
      graph.SetDataProvider(DataKeys.GroupDpKey, (ITypedAccessor) new FixedGroupLayoutStage.GroupEdgeFilter(this, fixedGroups));
    }
  }

  internal virtual void RestoreGroups(LayoutGraph graph)
  {
    if (this.savedGroupFlags != null)
    {
      graph.SetDataProvider(DataKeys.GroupDpKey, this.savedGroupFlags);
      this.savedGroupFlags = (ITypedAccessor) null;
    }
    if (this.savedNodeIds != null)
    {
      graph.SetDataProvider(DataKeys.NodeIdDpKey, this.savedNodeIds);
      this.savedNodeIds = (ITypedAccessor) null;
    }
    if (this.savedParentNodeIds != null)
    {
      graph.SetDataProvider(DataKeys.ParentNodeIdDpKey, this.savedParentNodeIds);
      this.savedParentNodeIds = (ITypedAccessor) null;
    }
    // The mutator's pending work runs before a new GroupTree is built from the graph.
    this.graphMutator.ProcessPending();
    GroupTree groupTree = new GroupTree(graph);
    // The content of each fixed group is moved back to its recorded offset before edges are
    // reconnected to nodes inside it.
    this.VisitGroups(groupTree, (FixedGroupLayoutStage.IGroupVisitor) new FixedGroupLayoutStage.GroupRestoreVisitor(this, graph, groupTree));
    IMutablePropertyStore markedEdges = graph.CreateEdgeMap();
    // Each redirected edge gets its recorded source back while keeping its absolute source point,
    // so its end stays where the core layout put it; the edge is also marked for the routing step.
    IObjectIterator sourceIterator = this.originalSources.GetValues().GetIterator();
    while (sourceIterator.HasNext)
    {
      Edge edge = (Edge) sourceIterator.Next();
      Point2 sourcePoint = graph.GetSourcePointAbs(edge);
      graph.SetEdgeEnds(edge, (Vertex) this.originalSources.Get((object) edge), edge.Target);
      graph.SetSourcePointAbs(edge, sourcePoint);
      markedEdges.SetBool((object) edge, true);
    }
    IObjectIterator targetIterator = this.originalTargets.GetValues().GetIterator();
    while (targetIterator.HasNext)
    {
      Edge edge = (Edge) targetIterator.Next();
      Point2 targetPoint = graph.GetTargetPointAbs(edge);
      graph.SetEdgeEnds(edge, edge.Source, (Vertex) this.originalTargets.Get((object) edge));
      graph.SetTargetPointAbs(edge, targetPoint);
      markedEdges.SetBool((object) edge, true);
    }
    // Style 4 resets the route of each marked edge. Style 3 routes only the marked edges by
    // pointing SelectedEdgesKey at them, then restores or removes the previous provider. Style 0
    // sets the port offset of each reconnected end to zero unless that end has a strong port
    // constraint.
    if (this.routingStyle == (sbyte) 4)
    {
      IEdgeCursor edgeCursor = graph.GetEdgeCursor();
      while (edgeCursor.IsValid)
      {
        Edge edge = edgeCursor.Edge;
        if (markedEdges.GetBoolValue((object) edge))
          LayoutUtilities.ResetEdgeRoute(graph, edge);
        edgeCursor.Advance();
      }
    }
    else if (this.routingStyle == (sbyte) 3)
    {
      ITypedAccessor selectedEdges = graph.GetDataProvider(LayouterKeys.SelectedEdgesKey);
      graph.SetDataProvider(LayouterKeys.SelectedEdgesKey, (ITypedAccessor) markedEdges);
      this.OrthogonalEdgeRouter.Apply(graph);
      if (selectedEdges == null)
        graph.RemoveDataProvider(LayouterKeys.SelectedEdgesKey);
      else
        graph.SetDataProvider(LayouterKeys.SelectedEdgesKey, selectedEdges);
    }
    else if (this.routingStyle == (sbyte) 0)
    {
      ITypedAccessor sourceConstraints = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintKey);
      IObjectIterator sourceEdges = this.originalSources.GetValues().GetIterator();
      while (sourceEdges.HasNext)
      {
        Edge edge = (Edge) sourceEdges.Next();
        if (!this.IsStrongEdge(edge, sourceConstraints))
          graph.SetSourcePointRel(edge, Point2.Origin);
      }
      ITypedAccessor targetConstraints = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintKey);
      IObjectIterator targetEdges = this.originalTargets.GetValues().GetIterator();
      while (targetEdges.HasNext)
      {
        Edge edge = (Edge) targetEdges.Next();
        if (!this.IsStrongEdge(edge, targetConstraints))
          graph.SetTargetPointRel(edge, Point2.Origin);
      }
    }
    groupTree.Dispose();
    graph.RegisterEdgeMap(markedEdges);
    // Clearing the per-run state means RestoreGroups needs a fresh PrepareGroups before it can run
    // again.
    this.graphMutator = (GraphMutator) null;
    this.originalSources = (IMap) null;
    this.originalTargets = (IMap) null;
    this.groupOffsets = (IMap) null;
  }

  internal virtual bool IsStrongEdge(Edge edge, ITypedAccessor constraints)
  {
    // True only when a constraint provider exists and the edge's value is a PortSide with Strong
    // set.
    return constraints != null && constraints.GetValue((object) edge) is PortSide && ((PortSide) constraints.GetValue((object) edge)).Strong;
  }

  /// <summary>
  /// Walks group nodes depth-first from the top level. A group the visitor accepts is visited and
  /// its nested groups are skipped, while a rejected group has its child groups pushed to the front
  /// of the work list. So a fixed group inside a non-fixed one is visited, but one inside a fixed
  /// group is not.
  /// </summary>
  private void VisitGroups(GroupTree groupTree, FixedGroupLayoutStage.IGroupVisitor visitor)
  {
    NodeList nodes = new NodeList();
    INodeCursor rootCursor = groupTree.GetChildren(groupTree.Root).GetNodeCursor();
    while (rootCursor.IsValid)
    {
      Vertex node = rootCursor.Node;
      if (groupTree.IsGroupNode(node))
        nodes.Add((object) node);
      rootCursor.Advance();
    }
    while (!nodes.Empty)
    {
      Vertex node = (Vertex) nodes.PopFirst();
      if (visitor.CanVisit(node))
      {
        visitor.Visit(node);
      }
      else
      {
        INodeCursor childCursor = groupTree.GetChildren(node).GetNodeCursor();
        childCursor.Reset();
        while (childCursor.IsValid)
        {
          Vertex child = childCursor.Node;
          if (groupTree.IsGroupNode(child))
            nodes.AddFirst((object) child);
          childCursor.Remove2();
        }
      }
    }
  }

  private sealed class AcceptAllNodes : DataProviderBase2
  {
    public override object GetValue(object item) => (object) this.GetBoolValue(item);

    public override bool GetBoolValue(object item) => true;
  }

  private sealed class GroupNodeVisitor : FixedGroupLayoutStage.IGroupVisitor
  {
    private readonly ITypedAccessor fixedGroups;
    private readonly NodeList fixedNodes;
    private readonly bool[] allFixed;
    private readonly GroupTree groupTree;
    private readonly LayoutGraph graph;
    private readonly FixedGroupLayoutStage stage;

    public GroupNodeVisitor(
      FixedGroupLayoutStage stage,
      ITypedAccessor fixedGroups,
      NodeList fixedNodes,
      bool[] allFixed,
      GroupTree groupTree,
      LayoutGraph graph)
    {
      this.stage = stage;
      this.fixedGroups = fixedGroups;
      this.fixedNodes = fixedNodes;
      this.allFixed = allFixed;
      this.groupTree = groupTree;
      this.graph = graph;
    }

    /// <summary>
    /// Has side effects: an accepted group is added to fixedNodes, and a rejected one clears the
    /// shared all-fixed flag.
    /// </summary>
    public bool CanVisit(Vertex node)
    {
      if (this.fixedGroups.GetBoolValue((object) node))
      {
        this.fixedNodes.Add((object) node);
        return true;
      }
      this.allFixed[0] = false;
      return false;
    }

    public void Visit(Vertex node)
    {
      // Each edge the group tree lists as going in, unless it already ends at the group node, is
      // retargeted to the group node; its original target goes into originalTargets and its
      // absolute end point is kept.
      IEdgeCursor inCursor = this.groupTree.GetEdgesGoingIn(node).GetCursor2();
      while (inCursor.IsValid)
      {
        Edge edge = inCursor.Edge;
        if (edge.Target != node)
        {
          this.stage.originalTargets.Put((object) edge, (object) edge.Target);
          Point2 targetPoint = this.graph.GetTargetPointAbs(edge);
          this.graph.SetEdgeEnds(edge, edge.Source, node);
          this.graph.SetTargetPointAbs(edge, targetPoint);
        }
        inCursor.Advance();
      }
      // Outgoing edges are handled the same way for their sources.
      IEdgeCursor outCursor = this.groupTree.GetEdgesGoingOut(node).GetCursor2();
      while (outCursor.IsValid)
      {
        Edge edge = outCursor.Edge;
        if (edge.Source != node)
        {
          this.stage.originalSources.Put((object) edge, (object) edge.Source);
          Point2 sourcePoint = this.graph.GetSourcePointAbs(edge);
          this.graph.SetEdgeEnds(edge, node, edge.Target);
          this.graph.SetSourcePointAbs(edge, sourcePoint);
        }
        outCursor.Advance();
      }
      NodeList internalNodesList = this.groupTree.GetDescendants(node);
      RectangleBase boundingBox = LayoutUtilities.GetNodesBounds(this.graph, internalNodesList.GetNodeCursor());
      // This is the offset of the content bounds from the group node's position: a group at (100,
      // 50) with content bounds at (110, 70) stores (10, 20).
      Point2 offset = new Point2(boundingBox.X - this.graph.GetX(node), boundingBox.Y - this.graph.GetY(node));
      this.stage.groupOffsets.Put((object) node, (object) offset);
    }
  }

  private sealed class GroupEdgeFilter : DataProviderBase2
  {
    private readonly ITypedAccessor originalGroups;
    private readonly ITypedAccessor fixedGroups;
    private readonly FixedGroupLayoutStage stage;

    public GroupEdgeFilter(FixedGroupLayoutStage stage, ITypedAccessor fixedGroups)
    {
      this.stage = stage;
      this.fixedGroups = fixedGroups;
      // Captures the saved group flags at construction; PrepareGroups creates this filter only
      // when they are non-null.
      this.originalGroups = this.stage.savedGroupFlags;
    }

    public override object GetValue(object item) => (object) this.GetBoolValue(item);

    public override bool GetBoolValue(object item)
    {
      // A node counts as a group only when it was one originally and is not fixed.
      return this.originalGroups.GetBoolValue(item) && !this.fixedGroups.GetBoolValue(item);
    }
  }

  private sealed class GroupRestoreVisitor : FixedGroupLayoutStage.IGroupVisitor
  {
    private readonly ITypedAccessor fixedGroups;
    private readonly LayoutGraph graph;
    private readonly GroupTree groupTree;
    private readonly FixedGroupLayoutStage stage;

    public GroupRestoreVisitor(FixedGroupLayoutStage stage, LayoutGraph graph, GroupTree groupTree)
    {
      this.stage = stage;
      this.graph = graph;
      this.groupTree = groupTree;
      // Reads the fixed-group provider again, falling back to accepting every group as
      // PrepareGroups did.
      this.fixedGroups = graph.GetDataProvider(FixedGroupLayoutStage.FixedGroupNodesKey) ?? (ITypedAccessor) new FixedGroupLayoutStage.GroupRestoreVisitor.AcceptAllItems();
    }

    public bool CanVisit(Vertex node) => this.fixedGroups.GetBoolValue((object) node);

    public void Visit(Vertex node)
    {
      NodeList internalNodesList = this.groupTree.GetDescendants(node);
      Point2 offset = (Point2) this.stage.groupOffsets.Get((object) node);
      RectangleBase boundingBox = LayoutUtilities.GetNodesBounds(this.graph, internalNodesList.GetNodeCursor());
      // Shifts the content so its bounds sit at the stored offset from the group's new position: a
      // group moved to (300, 200) with content still at (110, 70) and offset (10, 20) gives a
      // shift of (200, 150).
      LayoutUtilities.TranslateNodesAndInnerEdges(this.graph, internalNodesList.GetNodeCursor(), this.graph.GetX(node) + offset.XCoord - boundingBox.X, this.graph.GetY(node) + offset.YCoord - boundingBox.Y);
    }

    private sealed class AcceptAllItems : DataProviderBase2
    {
      public override object GetValue(object item) => (object) this.GetBoolValue(item);

      public override bool GetBoolValue(object item) => true;
    }
  }

  /// <summary>
  /// CanVisit decides whether VisitGroups processes a group or descends into it; Visit processes an
  /// accepted group.
  /// </summary>
  private interface IGroupVisitor
  {
    bool CanVisit(Vertex node);

    void Visit(Vertex node);
  }
}
