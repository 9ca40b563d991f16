/*
 * Takes the first node without incoming edges as the tree root and answers structural questions
 * about the tree below it.
 */
using GraphAlgorithms;
using App.Maps;
using System;

namespace GraphLayout;
#nullable disable
internal class TreeRootFinder
{
  internal LayoutGraph Graph;
  internal Vertex Root;

  public TreeRootFinder(LayoutGraph graph)
  {
    this.Graph = graph;
    this.FindRoot();
  }

  public virtual Vertex GetSource(Vertex vertex)
  {
    Edge edge = this.GetFirstInEdge(vertex);
    return edge == null ? (Vertex) null : edge.Source;
  }

  public virtual Edge GetFirstInEdge(Vertex vertex) => vertex.EnumerateOutEdgeList().Edge;

  public virtual bool IsRoot(Vertex vertex) => this.Root == vertex;

  public virtual Vertex GetRoot()
  {
    if (this.Root == null)
      this.FindRoot();
    return this.Root;
  }

  /// <summary>
  /// Returns -1 when no root was found; otherwise ComputeDepth counts the nodes on the longest path
  /// of out-edges, so a lone leaf gives 1 and a root with one leaf child gives 2.
  /// </summary>
  public virtual int GetDepth() => this.Root != null ? this.ComputeDepth(this.Root) : -1;

  private int ComputeDepth(Vertex vertex)
  {
    int depth = 0;
    for (INodeCursor cursor = vertex.EnumerateOutTargetNodes(); cursor.IsValid; cursor.Advance())
      depth = Math.Max(depth, this.ComputeDepth(cursor.Node));
    return depth + 1;
  }

  public virtual bool IsLeaf(Vertex vertex) => vertex.OutDegree == 0;

  private void FindRoot()
  {
    INodeCursor cursor = this.Graph.GetNodeCursor();
    // Root stays null when every node has an incoming edge, and GetRoot then searches again on
    // each call.
    while (cursor.IsValid && cursor.Node.InDegree != 0)
      cursor.Advance();
    if (cursor.IsValid)
      this.Root = cursor.Node;
  }
}
