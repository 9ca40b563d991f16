/*
 * Picks one label candidate per group and improves that choice by simulated annealing over a
 * conflict graph whose edges join conflicting candidates. SelectNodes sets a time budget, gathers
 * each group's candidate vertices, makes a first choice randomly or from a greedy run, computes
 * the starting cost, then anneals. Each annealing round tries random moves that swap one group's
 * chosen candidate. A move updates the per-group conflict costs and the running total
 * incrementally and is undone if rejected. selection, selectedMap, conflictCosts and totalCost
 * must agree with each other after every move.
 */
using System;
using GraphLayout;
using GraphAlgorithms;
using App.Maps;
using LabelPlacement;
using Algorithms;
using zaldaNia.yFiles.Algorithms;
using ICursor = GraphAlgorithms.ICursor;

namespace LabelPlacement
{
	internal class LabelAnnealer : ConflictGraphPlacer
	{
		/// <summary>
		/// When true, the sampler is built with the fixed seed 11 instead of the default
		/// constructor.
		/// </summary>
		public virtual bool DeterministicMode
		{
			get
			{
				return this.deterministic;
			}
			set
			{
				this.deterministic = value;
			}
		}

		/// <summary>
		/// Time limit in milliseconds; the default 2147483647 in effect disables it.
		/// </summary>
		public virtual long MaximalDuration
		{
			get
			{
				return this.maximalDuration;
			}
			set
			{
				this.maximalDuration = value;
			}
		}

		private bool HasTimeLeft()
		{
			// Elapsed time equal to the budget still counts as time left.
			long elapsed = UtilityHelpers.GetUnixTimeMilliseconds() - this.startTime;
			bool result;
			if (elapsed > this.timeBudget)
			{
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		internal override void InitializeGraph(RouteGroup[] routeGroups)
		{
			base.InitializeGraph(routeGroups);
			// The count is kept so SelectNodes can scale the time budget by the share of
			// conflict-graph nodes present at that point.
			this.initialNodeCount = this.conflictGraph.NodeCount;
		}

		internal override NodeList SelectNodes(RouteGroup[] routeGroups)
		{
			if (this.maximalDuration == 2147483647L)
			{
				this.timeBudget = 2147483647L;
			}
			else
			{
				// A duration of 1000 with 200 nodes here and 50 now gives a budget of 250.
				double ratio = (double)this.conflictGraph.NodeCount / (double)this.initialNodeCount;
				this.timeBudget = (long)((double)this.maximalDuration * ratio);
			}
			this.startTime = UtilityHelpers.GetUnixTimeMilliseconds();
			this.groups = routeGroups;
			this.CollectCandidates();
			this.selection = new Vertex[routeGroups.Length];
			// Marks the currently selected vertices; the map is handed back to the conflict graph
			// on both return paths.
			this.selectedMap = this.conflictGraph.CreateNodeMap();
			if (this.DeterministicMode)
			{
				this.random = new RandomSampler(11L);
			}
			else
			{
				this.random = new RandomSampler();
			}
			// The flag is true only when no group has any candidate; then nothing is annealed and
			// an empty list is returned.
			bool noCandidates = this.randomInitialization ? this.SelectRandomCandidates(this.selection) : this.SelectGreedyCandidates(this.selection);
			NodeList result;
			if (noCandidates)
			{
				this.conflictGraph.RegisterNodeMap(this.selectedMap);
				result = new NodeList();
			}
			else
			{
				this.totalCost = 0.0;
				this.conflictCosts = new double[routeGroups.Length];
				this.totalCost = this.ComputeTotalCost();
				this.Anneal(this.selection);
				NodeList selected = new NodeList();
				// Groups without candidates keep a null slot and add nothing to the result.
				for (int i = 0; i < this.selection.Length; i++)
				{
					if (this.selection[i] != null)
					{
						selected.Add(this.selection[i]);
					}
				}
				this.conflictGraph.RegisterNodeMap(this.selectedMap);
				result = selected;
			}
			return result;
		}

		private void CollectCandidates()
		{
			// candidates[i][k] is the vertex mapped from the k-th item of group i, in item order,
			// so a group with no items gets an empty array.
			this.candidates = new Vertex[this.groups.Length][];
			for (int i = 0; i < this.groups.Length; i++)
			{
				RouteGroup group = this.groups[i];
				ObjectLinkedList items = group.Items;
				this.candidates[i] = new Vertex[items.Count];
				int index = 0;
				ICursor cursor = items.GetCursor();
				while (cursor.IsValid)
				{
					PlacedLabel label = (PlacedLabel)cursor.Current;
					Vertex value = (Vertex)this.itemToNode.Get(label);
					this.candidates[i][index++] = value;
					cursor.Advance();
				}
			}
		}

		private bool SelectRandomCandidates(Vertex[] assignment)
		{
			bool result = true;
			for (int i = 0; i < this.groups.Length; i++)
			{
				if (this.candidates[i].Length != 0)
				{
					result = false;
					int index = this.random.NextInt(this.candidates[i].Length);
					assignment[i] = this.candidates[i][index];
					this.selectedMap.SetBool(assignment[i], true);
				}
			}
			return result;
		}

		/// <summary>
		/// Runs a GreedyPlacer with this placer's settings and postprocessing off. It then takes,
		/// per group, the vertex of the first item marked Propagated, or a random candidate when
		/// none is marked.
		/// </summary>
		private bool SelectGreedyCandidates(Vertex[] assignment)
		{
			GreedyPlacer greedy = new GreedyPlacer();
			greedy.ApplyPostprocessing = false;
			greedy.OptimizationStrategy = this.OptimizationStrategy;
			greedy.PlaceEdgeLabels = this.PlaceEdgeLabels;
			greedy.PlaceNodeLabels = this.PlaceNodeLabels;
			greedy.ProfitModel = this.ProfitModel;
			greedy.RemoveEdgeOverlaps = this.RemoveEdgeOverlaps;
			greedy.RemoveNodeOverlaps = this.RemoveNodeOverlaps;
			greedy.Selection = this.SelectionKey;
			greedy.ApplyPlacements(this.graph, this.groups);
			bool result = true;
			for (int i = 0; i < this.groups.Length; i++)
			{
				RouteGroup group = this.groups[i];
				if (this.candidates[i].Length != 0)
				{
					result = false;
					Vertex candidate = this.FindPropagatedCandidate(group);
					if (candidate == null)
					{
						int index = this.random.NextInt(this.candidates[i].Length);
						candidate = this.candidates[i][index];
					}
					assignment[i] = candidate;
					this.selectedMap.SetBool(assignment[i], true);
				}
			}
			return result;
		}

		private Vertex FindPropagatedCandidate(RouteGroup group)
		{
			PlacedLabel found = null;
			ICursor cursor = group.Items.GetCursor();
			while (cursor.IsValid)
			{
				PlacedLabel label = (PlacedLabel)cursor.Current;
				if (label.Propagated)
				{
					found = label;
					break;
				}
				cursor.Advance();
			}
			if (found == null)
			{
				return null;
			}
			return (Vertex)this.itemToNode.Get(found);
		}

		/// <summary>
		/// Cost is one minus the label's profit, plus 1 in Tertiary mode when the label has an
		/// overlap penalty. Profit 0.8 gives 0.2, or 1.2 with a penalty in Tertiary mode.
		/// </summary>
		private double GetCandidateCost(Vertex node)
		{
			double cost = 0.0;
			PlacedLabel label = (PlacedLabel)this.nodeLabels.GetValue(node);
			if (label.OverlapPenalty > 0.0 && this.OptimizationStrategy == Mode.Tertiary)
			{
				cost = 1.0;
			}
			return cost + (1.0 - this.GetCandidateProfit(label));
		}

		/// <summary>
		/// Recomputes conflictCosts and the total from scratch. In Tertiary mode, conflictCosts[i]
		/// counts group i's selected conflicting neighbors, and the total adds 1 per group with any
		/// conflict. Otherwise each conflict edge adds its weighted cost to the group and the total
		/// from both endpoints, so every edge counts twice, matching the 2.0 * weight steps in
		/// TryWeightedMoves.
		/// </summary>
		private double ComputeTotalCost()
		{
			double total = 0.0;
			for (int i = 0; i < this.groups.Length; i++)
			{
				this.conflictCosts[i] = 0.0;
				Vertex node = this.selection[i];
				if (node != null)
				{
					IEdgeCursor cursor = node.EnumerateIncidentEdges();
					while (cursor.IsValid)
					{
						Edge edge = cursor.Edge;
						Vertex other = edge.GetOpposite(node);
						if (this.selectedMap.GetBoolValue(other))
						{
							if (this.OptimizationStrategy == Mode.Tertiary)
							{
								this.conflictCosts[i] += 1.0;
							}
							else
							{
								double weight = this.edgeCosts.GetDoubleValue(edge) * this.EdgeWeight();
								this.conflictCosts[i] += weight;
								total += weight;
							}
						}
						cursor.Advance();
					}
					if (this.conflictCosts[i] > 0.0 && this.OptimizationStrategy == Mode.Tertiary)
					{
						total += 1.0;
					}
					total += this.GetCandidateCost(this.selection[i]);
				}
			}
			return total;
		}

		/// <summary>
		/// Temperature starts at 2.5 and is quartered each round: 2.5, 0.625, 0.156. Rounds go on
		/// while the previous round improved the total, with at most 21 rounds in all. Once time is
		/// up, the loop stops as soon as minRounds rounds have run.
		/// </summary>
		private void Anneal(Vertex[] assignment)
		{
			double temperature = this.initialTemperature;
			int round = 0;
			bool improved = true;
			while (improved)
			{
				if (!this.HasTimeLeft() && round >= this.minRounds)
				{
					break;
				}
				improved = this.TryMoves(assignment, temperature, this.groups.Length);
				temperature = 0.25 * temperature;
				round++;
				if (round > this.maxRounds)
				{
					improved = false;
				}
			}
		}

		/// <summary>
		/// Serves every strategy other than Tertiary; each conflict edge costs its edge cost times
		/// EdgeWeight.
		/// </summary>
		private bool TryWeightedMoves(Vertex[] assignment, double temperature, int groupCount)
		{
			int moves = 0;
			bool improved = false;
			// Allows up to movesPerGroup moves per group, so 500 moves for 10 groups. Once time
			// runs out, only the first minMoves moves of this call still proceed.
			while (moves < this.movesPerGroup * groupCount && (this.HasTimeLeft() || moves < this.minMoves))
			{
				int groupIndex = this.random.NextInt(groupCount);
				// Groups with fewer than two candidates have nothing to swap but still use up a
				// move.
				if (this.candidates[groupIndex].Length > 1)
				{
					int candidateIndex = this.random.NextInt(this.candidates[groupIndex].Length);
					Vertex previous = assignment[groupIndex];
					Vertex candidate = this.candidates[groupIndex][candidateIndex];
					assignment[groupIndex] = candidate;
					// Flags change before the scans. Neighbors in the moved group, including the
					// swapped pair itself, are skipped by the group check.
					this.selectedMap.SetBool(previous, false);
					this.selectedMap.SetBool(candidate, true);
					double previousTotal = this.totalCost;
					double previousCost = this.conflictCosts[groupIndex];
					this.totalCost -= this.GetCandidateCost(previous);
					this.totalCost += this.GetCandidateCost(candidate);
					IEdgeCursor previousEdges = previous.EnumerateIncidentEdges();
					while (previousEdges.IsValid)
					{
						Edge edge = previousEdges.Edge;
						Vertex other = edge.GetOpposite(previous);
						if (this.selectedMap.GetBoolValue(other))
						{
							int otherGroup = this.nodeItemIndex.GetIntValue(other);
							if (otherGroup != groupIndex)
							{
								double weight = this.edgeCosts.GetDoubleValue(edge) * this.EdgeWeight();
								this.conflictCosts[otherGroup] -= weight;
								this.conflictCosts[groupIndex] -= weight;
								this.totalCost -= 2.0 * weight;
							}
						}
						previousEdges.Advance();
					}
					IEdgeCursor candidateEdges = candidate.EnumerateIncidentEdges();
					while (candidateEdges.IsValid)
					{
						Edge edge = candidateEdges.Edge;
						Vertex other = edge.GetOpposite(candidate);
						if (this.selectedMap.GetBoolValue(other))
						{
							int otherGroup = this.nodeItemIndex.GetIntValue(other);
							if (otherGroup != groupIndex)
							{
								double weight = this.edgeCosts.GetDoubleValue(edge) * this.EdgeWeight();
								this.conflictCosts[otherGroup] += weight;
								this.conflictCosts[groupIndex] += weight;
								this.totalCost += 2.0 * weight;
							}
						}
						candidateEdges.Advance();
					}
					// Moves that lower or keep the cost are always kept. A worse move survives
					// with probability exp(-delta / temperature): about 0.67 for delta 1 at 2.5,
					// and about 0.0017 at 0.156.
					double delta = this.totalCost - previousTotal;
					if (delta > 0.0)
					{
						double rejectProbability = 1.0 - Math.Exp(-delta / temperature);
						if (this.random.NextDouble() < rejectProbability)
						{
							// Restores the total, flags, assignment and the group's own cost
							// directly. It then rescans both vertices to undo the changes made to
							// other groups' costs.
							this.totalCost = previousTotal;
							this.selectedMap.SetBool(previous, true);
							this.selectedMap.SetBool(candidate, false);
							assignment[groupIndex] = previous;
							this.conflictCosts[groupIndex] = previousCost;
							IEdgeCursor restoreEdges = previous.EnumerateIncidentEdges();
							while (restoreEdges.IsValid)
							{
								Edge edge = restoreEdges.Edge;
								Vertex other = edge.GetOpposite(previous);
								if (this.selectedMap.GetBoolValue(other))
								{
									int otherGroup = this.nodeItemIndex.GetIntValue(other);
									if (otherGroup != groupIndex)
									{
										this.conflictCosts[otherGroup] += this.edgeCosts.GetDoubleValue(edge) * this.EdgeWeight();
									}
								}
								restoreEdges.Advance();
							}
							IEdgeCursor revertEdges = candidate.EnumerateIncidentEdges();
							while (revertEdges.IsValid)
							{
								Edge edge = revertEdges.Edge;
								Vertex other = edge.GetOpposite(candidate);
								if (this.selectedMap.GetBoolValue(other))
								{
									int otherGroup = this.nodeItemIndex.GetIntValue(other);
									if (otherGroup != groupIndex)
									{
										this.conflictCosts[otherGroup] -= this.edgeCosts.GetDoubleValue(edge) * this.EdgeWeight();
									}
								}
								revertEdges.Advance();
							}
						}
					}
					// Only a strict decrease counts, so a round with no such move ends annealing.
					if (previousTotal > this.totalCost)
					{
						improved = true;
					}
					moves++;
				}
				else
				{
					moves++;
				}
			}
			return improved;
		}

		/// <summary>
		/// In Tertiary mode the total counts groups with at least one conflict instead of summing
		/// edge weights, so conflict terms change in steps of 1.
		/// </summary>
		internal virtual bool TryMoves(Vertex[] assignment, double temperature, int groupCount)
		{
			if (this.OptimizationStrategy != Mode.Tertiary)
			{
				return this.TryWeightedMoves(assignment, temperature, groupCount);
			}
			int moves = 0;
			bool improved = false;
			while (moves < this.movesPerGroup * groupCount && (this.HasTimeLeft() || moves < this.minMoves))
			{
				int groupIndex = this.random.NextInt(groupCount);
				// Unlike the weighted variant, a group with no candidates does not use up a move;
				// another group is drawn.
				if (this.candidates[groupIndex].Length != 0)
				{
					int candidateIndex = this.random.NextInt(this.candidates[groupIndex].Length);
					if (this.candidates[groupIndex].Length == 1)
					{
						moves++;
					}
					else
					{
						Vertex previous = assignment[groupIndex];
						Vertex candidate = this.candidates[groupIndex][candidateIndex];
						assignment[groupIndex] = candidate;
						this.selectedMap.SetBool(previous, false);
						this.selectedMap.SetBool(candidate, true);
						double previousTotal = this.totalCost;
						double previousCost = this.conflictCosts[groupIndex];
						this.totalCost -= this.GetCandidateCost(previous);
						this.totalCost += this.GetCandidateCost(candidate);
						INodeCursor previousNeighbors = previous.EnumerateNeighborNodes();
						while (previousNeighbors.IsValid)
						{
							Vertex neighbor = previousNeighbors.Node;
							if (this.selectedMap.GetBoolValue(neighbor) && neighbor != previous)
							{
								int otherGroup = this.nodeItemIndex.GetIntValue(neighbor);
								if (otherGroup != groupIndex)
								{
									// The neighbor's group loses one conflict; if its count drops
									// to 0, that group no longer conflicts and the total falls by
									// 1.
									this.conflictCosts[otherGroup] -= 1.0;
									if (this.conflictCosts[otherGroup] == 0.0)
									{
										this.totalCost -= 1.0;
									}
								}
							}
							previousNeighbors.Advance();
						}
						double newCost = 0.0;
						INodeCursor candidateNeighbors = candidate.EnumerateNeighborNodes();
						while (candidateNeighbors.IsValid)
						{
							Vertex neighbor = candidateNeighbors.Node;
							// Candidate is already marked selected, so this test keeps a self-loop
							// from counting as a conflict.
							if (this.selectedMap.GetBoolValue(neighbor) && neighbor != candidate)
							{
								int otherGroup = this.nodeItemIndex.GetIntValue(neighbor);
								if (otherGroup != groupIndex)
								{
									this.conflictCosts[otherGroup] += 1.0;
									newCost += 1.0;
									// A count reaching 1 means that group has just become
									// conflicted.
									if (this.conflictCosts[otherGroup] == 1.0)
									{
										this.totalCost += 1.0;
									}
								}
							}
							candidateNeighbors.Advance();
						}
						this.conflictCosts[groupIndex] = newCost;
						// Adjusts the moved group's own flag: going from 0 conflicts to 2 adds 1,
						// and going from 3 to 0 subtracts 1.
						if (previousCost == 0.0 && newCost > 0.0)
						{
							this.totalCost += 1.0;
						}
						if (previousCost > 0.0 && newCost == 0.0)
						{
							this.totalCost -= 1.0;
						}
						double delta = this.totalCost - previousTotal;
						if (delta > 0.0)
						{
							double rejectProbability = 1.0 - Math.Exp(-delta / temperature);
							if (this.random.NextDouble() < rejectProbability)
							{
								// The total is restored directly, so only the other groups' counts
								// are reversed by rescanning both vertices.
								this.totalCost = previousTotal;
								this.selectedMap.SetBool(previous, true);
								this.selectedMap.SetBool(candidate, false);
								assignment[groupIndex] = previous;
								this.conflictCosts[groupIndex] = previousCost;
								INodeCursor restoreNeighbors = previous.EnumerateNeighborNodes();
								while (restoreNeighbors.IsValid)
								{
									Vertex neighbor = restoreNeighbors.Node;
									int otherGroup = this.nodeItemIndex.GetIntValue(neighbor);
									if (otherGroup != groupIndex && this.selectedMap.GetBoolValue(neighbor))
									{
										this.conflictCosts[otherGroup] += 1.0;
									}
									restoreNeighbors.Advance();
								}
								INodeCursor revertNeighbors = candidate.EnumerateNeighborNodes();
								while (revertNeighbors.IsValid)
								{
									Vertex neighbor = revertNeighbors.Node;
									int otherGroup = this.nodeItemIndex.GetIntValue(neighbor);
									if (otherGroup != groupIndex && this.selectedMap.GetBoolValue(neighbor))
									{
										this.conflictCosts[otherGroup] -= 1.0;
									}
									revertNeighbors.Advance();
								}
							}
						}
						if (previousTotal > this.totalCost)
						{
							improved = true;
						}
						moves++;
					}
				}
			}
			return improved;
		}

		/// <summary>
		/// Starting temperature for Anneal, quartered each round.
		/// </summary>
		private double initialTemperature = 2.5;

		private int minRounds = 3;

		private int maxRounds = 20;

		private int minMoves = 6;

		/// <summary>
		/// Moves allowed per group in each round of TryMoves.
		/// </summary>
		private int movesPerGroup = 50;

		private bool deterministic;

		private bool randomInitialization = true;

		private long startTime;

		private long maximalDuration = 2147483647L;

		private long timeBudget;

		private int initialNodeCount;

		private Vertex[][] candidates;

		private Vertex[] selection;

		private double[] conflictCosts;

		private RouteGroup[] groups;

		private IMutableStore selectedMap;

		private double totalCost;

		private RandomSampler random;
	}
}
