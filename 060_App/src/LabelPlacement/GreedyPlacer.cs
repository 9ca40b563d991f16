/*
 * Selects candidate positions from the conflict graph, keeping at most one candidate per item. By
 * default SelectGreedily repeatedly takes the candidate with the highest profit from a priority
 * queue. Each time it keeps one, it lowers the profits of conflicting candidates of items not yet
 * placed, and drops those that fall below MinProfit. With Mode.Unused, the candidates are instead
 * sorted once by PlacementOrderComparer and kept in that order. The profits node map is shared by
 * both paths and by the nested comparer and queue classes.
 */
using Algorithms;
using App.Maps;
using GraphAlgorithms;
using GraphLayout;
using System.Collections;

namespace LabelPlacement
{
	internal class GreedyPlacer : ConflictGraphPlacer
	{
		/// <summary>
		/// Puts candidates of Active items first and then sorts by descending profit; two active
		/// candidates always compare equal.
		/// </summary>
		internal class PlacementOrderComparer : IComparer
		{
			internal RouteGroup[] items;

			private readonly GreedyPlacer owner;

			internal PlacementOrderComparer(GreedyPlacer placer, RouteGroup[] groups) : base()
			{
				owner = placer;
				items = groups;
				return;
			}

			int IComparer.Compare(object x, object y)
			{
				Vertex nodeA = (Vertex)x;
				Vertex nodeB = (Vertex)y;
				bool activeA = items[owner.nodeItemIndex.GetIntValue(nodeA)].Active;
				bool activeB = items[owner.nodeItemIndex.GetIntValue(nodeB)].Active;
				if (activeA)
				{
					if (activeB)
					{
						return 0;
					}
				}
				if (activeA)
				{
					return -1;
				}
				if (activeB)
				{
					return 1;
				}
				if (owner.profits.GetDoubleValue(nodeA) < owner.profits.GetDoubleValue(nodeB))
				{
					return 1;
				}
				if (owner.profits.GetDoubleValue(nodeB) < owner.profits.GetDoubleValue(nodeA))
				{
					return -1;
				}
				return 0;
			}

			/// <summary>
			/// Two comparers are equal when they hold the same items array reference.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (this != obj)
				{
					if (obj is PlacementOrderComparer)
					{
						return items == ((PlacementOrderComparer)obj).items;
					}
					return false;
				}
				return true;
			}

			public override int GetHashCode()
			{
				if (items == null)
				{
					return 0;
				}
				return items.GetHashCode();
			}
		}
		/// <summary>
		/// Turns a min queue into a highest-profit-first queue by keying each node with MinProfit
		/// minus its profit. For example, profits 10 and 5 give keys -110 and -105, so the node
		/// with profit 10 is removed first.
		/// </summary>
		internal class FrontierQueue : IBoundsEditor
		{
			internal Algorithms.DoublePriorityQueue queue;

			private readonly GreedyPlacer owner;

			public FrontierQueue(GreedyPlacer placer)
			{
				this.owner = placer;
				this.queue = new Algorithms.DoublePriorityQueue(owner.conflictGraph);
			}

			public virtual void Apply(NodeList nodes)
			{
				for (INodeCursor cursor = nodes.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					Attach(cursor.Node);
				}
			}

			public virtual void Attach(Vertex node)
			{
				queue.Add(node, MinProfit - owner.profits.GetDoubleValue(node));
			}

			public virtual void Detach(Vertex node)
			{
				queue.Remove(node);
			}

			/// <summary>
			/// Returns true once the queue is empty; SelectGreedily keeps looping while it is
			/// false.
			/// </summary>
			public virtual bool IsActive() => queue.Empty;

			public virtual Vertex GetOwner() => queue.RemoveMin();

			/// <summary>
			/// Stores the lowered profit and updates the key. A lower profit makes MinProfit -
			/// profit larger, which is why IncreaseKey is the right call.
			/// </summary>
			public virtual void SetSize(Vertex node, double profit)
			{
				owner.profits.SetDouble(node, profit);
				queue.IncreaseKey(node, MinProfit - profit);
			}
		}
		/// <summary>
		/// Orders nodes by descending value in profits.
		/// </summary>
		internal class DescendingProfitComparer : IComparer
		{
			private readonly GreedyPlacer owner;

			int IComparer.Compare(object x, object y)
			{
				Vertex nodeA = (Vertex)x;
				Vertex nodeB = (Vertex)y;
				double profitA = owner.profits.GetDoubleValue(nodeA);
				double profitB = owner.profits.GetDoubleValue(nodeB);
				if (profitA > profitB)
				{
					return -1;
				}
				if (profitA < profitB)
				{
					return 1;
				}
				return 0;
			}

			internal DescendingProfitComparer(GreedyPlacer placer) : base()
			{
				this.owner = placer;
				return;
			}
		}
		/// <summary>
		/// A candidate whose reduced profit falls below this value is dropped from the queue; the
		/// same value is the offset that turns profits into queue keys.
		/// </summary>
		private const double MinProfit = -100.0;

		/// <summary>
		/// Conflict node to its current profit, filled by SelectGreedily or ComputeProfits before
		/// any comparer or the queue reads it.
		/// </summary>
		private IMutableStore profits;

		/// <summary>
		/// Starts from the raw candidate profit, without the overlap penalty that ComputeProfits
		/// subtracts.
		/// </summary>
		private NodeList SelectGreedily(RouteGroup[] items)
		{
			profits = conflictGraph.CreateNodeMap();
			INodeCursor cursor = conflictGraph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				PlacedLabel label = (PlacedLabel)nodeLabels.GetValue(node);
				profits.SetDouble(node, GetCandidateProfit(label));
				cursor.Advance();
			}
			NodeList selected = new NodeList();
			bool[] itemPlaced = new bool[items.Length];
			IBoundsEditor frontier = new FrontierQueue(this);
			frontier.Apply(new NodeList(conflictGraph.GetNodeCursor()));
			// Marks nodes already popped or dropped, indexed by node.Index, so their profits are
			// not lowered again.
			bool[] candidateDone = new bool[conflictGraph.NodeCount];
			while (!frontier.IsActive())
			{
				Vertex current = frontier.GetOwner();
				// A popped candidate whose item is already placed is discarded without touching
				// its neighbors.
				if (!itemPlaced[nodeItemIndex.GetIntValue(current)])
				{
					selected.Add(current);
					itemPlaced[nodeItemIndex.GetIntValue(current)] = true;
					IEdgeCursor edges = current.EnumerateIncidentEdges();
					while (edges.IsValid)
					{
						Edge edge = edges.Edge;
						Vertex neighbor = edge.GetOpposite(current);
						if (!candidateDone[neighbor.Index])
						{
							if (!itemPlaced[nodeItemIndex.GetIntValue(neighbor)])
							{
								double profit = profits.GetDoubleValue(neighbor);
								// Each conflict with a kept candidate lowers the neighbor's profit
								// by the edge cost times EdgeWeight. For example, profit 10, cost
								// 3 and weight 1 give 7. A result below -100 removes the neighbor
								// instead.
								double reducedProfit = profit - edgeCosts.GetDoubleValue(edge) * EdgeWeight();
								if (reducedProfit < MinProfit)
								{
									frontier.Detach(neighbor);
									candidateDone[neighbor.Index] = true;
								}
								else
								{
									frontier.SetSize(neighbor, reducedProfit);
								}
							}
						}
						edges.Advance();
					}
				}
				candidateDone[current.Index] = true;
			}
			conflictGraph.RegisterNodeMap(profits);
			return selected;
		}
		/// <summary>
		/// With Mode.Unused, candidates are taken in a fixed order, and once one is kept its
		/// conflicting neighbors are blocked and can never be kept.
		/// </summary>
		internal override NodeList SelectNodes(RouteGroup[] items)
		{
			if (OptimizationStrategy != Mode.Unused)
			{
				return SelectGreedily(items);
			}
			// This mode ranks candidates by net profit from ComputeProfits rather than by raw
			// candidate profit.
			profits = ComputeProfits();
			NodeList ordered = new NodeList(conflictGraph.GetNodeCursor());
			ordered.SortWith(new PlacementOrderComparer(this, items));
			NodeList selected = new NodeList();
			bool[] itemPlaced = new bool[items.Length];
			bool[] blocked = new bool[conflictGraph.NodeCount];
			INodeCursor cursor = ordered.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				if (!blocked[node.Index] && !itemPlaced[nodeItemIndex.GetIntValue(node)])
				{
					selected.Add(node);
					itemPlaced[nodeItemIndex.GetIntValue(node)] = true;
					INodeCursor neighbors = node.EnumerateNeighborNodes();
					while (neighbors.IsValid)
					{
						blocked[neighbors.Node.Index] = true;
						neighbors.Advance();
					}
				}
				cursor.Advance();
			}
			return selected;
		}
	}
}
