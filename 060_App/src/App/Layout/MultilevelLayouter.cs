/*
 * Computes a force-directed placement of node centers through a coarse-to-fine hierarchy.
 * BuildHierarchy sorts nodes by degree and repeatedly picks spread-out subsets, so orderedNodes
 * holds nested prefixes, with level 0 being every node and the top level being the seeds.
 * ApplyLayout places the seeds on a circle and relaxes them. Then, level by level, it puts each
 * newly added node near coarser anchors found by CollectNeighbors and relaxes the whole level with
 * springs over graph distances. Level 0 ends with edge attraction and neighbor repulsion. Working
 * state lives in per-run arrays indexed by node Index, filled by Initialize and dropped by
 * ReleaseData.
 */
using System;
using System.Runtime.CompilerServices;
using GraphLayout;
using GraphAlgorithms;
using App.Maps;
using Algorithms;
namespace App.Layout
{
	internal class MultilevelLayouter : CanonicalMultiStageLayouter
	{
		public MultilevelLayouter()
		{
			// Initialize recomputes this from the current PreferredEdgeLength; here it only
			// reflects the default of 40, giving 1600.
			squaredEdgeLength = (double)(preferredEdgeLength * preferredEdgeLength);
			// Scratch buffers for smart placement: six candidate points (two per anchor pair from
			// IntersectCircles), their pairwise distances and the three chosen indices, reused for
			// every node and every run.
			candidateDistances = new double[6][];
			for (int i = 0; i < 6; i++)
			{
				candidateDistances[i] = new double[6];
			}
			bestCandidates = new int[3];
			candidatesX = new double[6];
			candidatesY = new double[6];
		}

		public override bool CanApplyLayout(LayoutGraph graph)
		{
			return graph != null;
		}

		public virtual int Rounds
		{
			get
			{
				return rounds;
			}
			set
			{
				rounds = value;
			}
		}

		public virtual int FinalRounds
		{
			get
			{
				return finalRounds;
			}
			set
			{
				finalRounds = value;
			}
		}

		public virtual int PreferredEdgeLength
		{
			get
			{
				return preferredEdgeLength;
			}
			set
			{
				preferredEdgeLength = value;
			}
		}

		public virtual int InitialTemperature
		{
			get
			{
				return initialTemperature;
			}
			set
			{
				initialTemperature = value;
			}
		}

		public override void ApplyLayout(LayoutGraph graph)
		{
			// With fewer than two nodes there is nothing to place; only edge routes are reset.
			if (graph == null || graph.NodeCount < 2)
			{
				if (graph != null)
				{
					LayoutUtilities.ResetEdgeRoutes(graph, true);
				}
			}
			else
			{
				// Two nodes are placed directly: the first at the origin, the second straight
				// below at the preferred length; with NodeSizeAware both half heights are added so
				// the gap between their borders equals that length.
				if (graph.NodeCount == 2)
				{
					LayoutUtilities.ResetEdgeRoutes(graph, true);
					INodeCursor cursor = graph.GetNodeCursor();
					Vertex first = cursor.Node;
					graph.SetCenter(first, 0.0, 0.0);
					cursor.Advance();
					if (nodeSizeAware)
					{
						graph.SetCenter(cursor.Node, 0.0, (double)preferredEdgeLength + graph.GetHeight(cursor.Node) / 2.0 + graph.GetHeight(first) / 2.0);
					}
					else
					{
						graph.SetCenter(cursor.Node, 0.0, (double)preferredEdgeLength);
					}
					return;
				}
				nodes = graph.GetNodeArray();
				// Each node adds the mean of its half width and half height, (w + h) / 4; a 40 by
				// 20 node gives 15. The edge length grows by twice the average for this run, so
				// Initialize derives its force factors from the enlarged length.
				if (nodeSizeAware)
				{
					averageNodeSize = 0.0;
					for (int i = nodes.Length - 1; i >= 0; i--)
					{
						Vertex node = nodes[i];
						averageNodeSize += (graph.GetWidth(node) + graph.GetHeight(node)) / 4.0;
					}
					averageNodeSize /= (double)nodes.Length;
					preferredEdgeLength += (int)(2.0 * averageNodeSize);
				}
				Initialize(graph);
				int level = levelCount - 1;
				// Coarsest level: the seeds are placed and then relaxed with rounds - 1
				// level-force rounds.
				PlaceInitialNodes();
				for (int round = rounds - 1; round > 0; round--)
				{
					RunRound(level, false);
				}
				// Walks down to level 0. The first levelSizes[level] entries of orderedNodes are
				// the nodes of this level, and those from levelSizes[level + 1] on first appear
				// here.
				level = levelCount - 2;
				while (level >= 0)
				{
					int levelSize = levelSizes[level];
					double temperature;
					// Step size per level is initialTemperature times 4 to the power level - 1,
					// times 1 + preferredEdgeLength / 80 in integer division. With 15 and 40 that
					// gives 60 at level 2, 15 at level 1 and 7.5 at level 0, so coarse levels take
					// larger steps.
					if (level > 0)
					{
						temperature = initialTemperature * (1 << (level - 1) * 2) * (1 + preferredEdgeLength / 80);
					}
					else
					{
						temperature = initialTemperature * 0.5f * (1 + preferredEdgeLength / 80);
					}
					// Resets the temperature of every node of the level, including nodes carried
					// over from coarser levels.
					for (int k = levelSize - 1; k >= 0; k--)
					{
						temperatures[orderedNodes[k].Index] = temperature;
					}
					for (int m = levelSizes[level + 1]; m < levelSize; m++)
					{
						Vertex node = orderedNodes[m];
						int index = node.Index;
						// Besides the neighbor lists, this fills anchors with nodes from coarser
						// levels, whose positions are already set, and their graph distances.
						CollectNeighbors(node);
						int anchor0 = anchors[0].Index;
						int anchor1 = anchors[1].Index;
						int anchor2 = anchors[2].Index;
						// Smart placement intersects circles around each anchor pair and takes the
						// centroid of the tightest triple of the six candidates; otherwise the
						// node starts at the centroid of the three anchors.
						if (smartInitialPlacement)
						{
							IntersectCircles(0, 1, 0);
							IntersectCircles(0, 2, 2);
							IntersectCircles(1, 2, 4);
							PlaceAtBestCandidates(index);
						}
						else
						{
							positionsX[index] = (positionsX[anchor0] + positionsX[anchor1] + positionsX[anchor2]) / 3.0;
							positionsY[index] = (positionsY[anchor0] + positionsY[anchor1] + positionsY[anchor2]) / 3.0;
						}
						// Two steps pulled only by the anchors let the new node settle before the
						// level-wide rounds.
						for (int n = 2; n > 0; n--)
						{
							ComputeAnchorForce(node, 3);
							UpdateTemperature(node);
							// UpdateTemperature compares against the previous force, so the
							// current force is saved only after it has run.
							previousForcesX[index] = forcesX[index];
							previousForcesY[index] = forcesY[index];
							previousForceLengths[index] = forceLengths[index];
							// Scaling by temperature and dividing by the force length leaves a
							// step whose length is the temperature, in the force direction; a zero
							// force leaves the node in place.
							forcesX[index] *= temperatures[index];
							forcesY[index] *= temperatures[index];
							if (forceLengths[index] != 0.0)
							{
								forcesX[index] /= forceLengths[index];
								forcesY[index] /= forceLengths[index];
							}
							positionsX[index] += forcesX[index];
							positionsY[index] += forcesY[index];
						}
					}
					// Level 0 uses finalRounds - 1 rounds of the attraction and repulsion model.
					// Coarser levels use (rounds - 1) * (1 + level²) level-force rounds, e.g. 9 *
					// 5 = 45 at level 2 with rounds at 10.
					if (level < 1)
					{
						for (int round = finalRounds - 1; round > 0; round--)
						{
							RunRound(level, true);
						}
					}
					else
					{
						for (int round = (rounds - 1) * (1 + level * level); round > 0; round--)
						{
							RunRound(level, false);
						}
					}
					level--;
				}
				// Subtracts the same truncated amount that was added, so PreferredEdgeLength
				// returns to its set value.
				if (nodeSizeAware)
				{
					preferredEdgeLength -= (int)(2.0 * averageNodeSize);
				}
				// Writes back in array order while positions are indexed by node Index, matching
				// how Initialize reads nodes[i]; both rely on nodes[i].Index being i.
				for (int i = nodeCount - 1; i >= 0; i--)
				{
					graph.SetCenter(nodes[i], positionsX[i], positionsY[i]);
				}
				ReleaseData();
			}
		}

		/// <summary>
		/// Drops the per-run arrays once positions are written, so they can be collected; the
		/// candidate buffers from the constructor are kept for the next run.
		/// </summary>
		private void ReleaseData()
		{
			nodes = null;
			queue = null;
			visitStamps = null;
			distances = null;
			forcesX = null;
			forcesY = null;
			temperatures = null;
			previousForceLengths = null;
			forceLengths = null;
			previousForcesX = null;
			previousForcesY = null;
			oscillations = null;
			positionsX = null;
			positionsY = null;
			neighborLimits = null;
			neighborInfos = null;
			anchors = null;
			anchorDistances = null;
			levelSizes = null;
			orderedNodes = null;
			nodeLevels = null;
		}

		/// <summary>
		/// Fills the symmetric distance table of the six candidates, checks all 20 triples and
		/// keeps the one with the smallest perimeter (the first found on ties). The node goes to
		/// that triple's centroid, where three circle pairs agree best.
		/// </summary>
		private void PlaceAtBestCandidates(int nodeIndex)
		{
			for (int i = 0; i < 6; i++)
			{
				for (int j = i + 1; j < 6; j++)
				{
					candidateDistances[i][j] = (candidateDistances[j][i] = Math.Sqrt((candidatesX[i] - candidatesX[j]) * (candidatesX[i] - candidatesX[j]) + (candidatesY[i] - candidatesY[j]) * (candidatesY[i] - candidatesY[j])));
				}
			}
			double best = double.MaxValue;
			for (int k = 0; k < 6; k++)
			{
				for (int l = k + 1; l < 6; l++)
				{
					for (int m = l + 1; m < 6; m++)
					{
						double perimeter = candidateDistances[k][l] + candidateDistances[k][m] + candidateDistances[l][m];
						if (perimeter < best)
						{
							best = perimeter;
							bestCandidates[0] = k;
							bestCandidates[1] = l;
							bestCandidates[2] = m;
						}
					}
				}
			}
			positionsX[nodeIndex] = (candidatesX[bestCandidates[0]] + candidatesX[bestCandidates[1]] + candidatesX[bestCandidates[2]]) / 3.0;
			positionsY[nodeIndex] = (candidatesY[bestCandidates[0]] + candidatesY[bestCandidates[1]] + candidatesY[bestCandidates[2]]) / 3.0;
		}

		/// <summary>
		/// Writes two candidate points into slot and slot + 1 for one anchor pair. Each anchor gets
		/// a circle of radius graph distance times preferredEdgeLength / 2.
		/// </summary>
		private void IntersectCircles(int first, int second, int slot)
		{
			int index = anchors[first].Index;
			int index2 = anchors[second].Index;
			double dx = positionsX[index2] - positionsX[index];
			double dy = positionsY[index2] - positionsY[index];
			double radius1 = (double)anchorDistances[first] * (double)preferredEdgeLength * 0.5f;
			double radius2 = (double)anchorDistances[second] * (double)preferredEdgeLength * 0.5f;
			double distance = Math.Sqrt(dx * dx + dy * dy);
			if (distance > 0.0)
			{
				// along is the distance from the first center to the common chord, (d² + r1² -
				// r2²) / 2d, and height is half the chord. Example: centers (0,0) and (30,0),
				// radii 20: along 15, height about 13.2, giving candidates (15, -13.2) and (15,
				// 13.2).
				double along = (radius2 * radius2 - radius1 * radius1 - distance * distance) / (-2.0 * distance);
				double squaredHeight = radius1 * radius1 - along * along;
				if (squaredHeight > 0.0)
				{
					double height = Math.Sqrt(squaredHeight);
					candidatesX[slot] = positionsX[index] + (dx * along + dy * height) / distance;
					candidatesY[slot] = positionsY[index] + (dy * along - dx * height) / distance;
					candidatesX[++slot] = positionsX[index] + (dx * along - dy * height) / distance;
					candidatesY[slot] = positionsY[index] + (dy * along + dx * height) / distance;
					return;
				}
				// When the circles do not cross, both candidates take one point on the center line
				// at ratio times the center offset.
				double ratio;
				// The first circle contains the second, so the point lies beyond the second
				// center.
				if (radius1 > radius2 + distance)
				{
					ratio = (radius1 + radius2 + distance) / (2.0 * distance);
				}
				else if (radius2 > radius1 + distance)
				{
					ratio = (-radius1 + (distance - radius2)) / (2.0 * distance);
				}
				else
				{
					ratio = (radius1 + (distance - radius2)) / (2.0 * distance);
				}
				candidatesX[slot] = (candidatesX[1 + slot] = positionsX[index] + dx * ratio);
				candidatesY[slot] = (candidatesY[1 + slot] = positionsY[index] + dy * ratio);
				return;
			}
			// With coincident centers both candidates sit on that center.
			candidatesX[slot] = (candidatesX[1 + slot] = positionsX[index]);
			candidatesY[slot] = (candidatesY[1 + slot] = positionsY[index]);
		}

		/// <summary>
		/// All forces of the level are computed before any node moves, so each force uses positions
		/// from the start of the round and node order does not matter. useFinalForces selects the
		/// level-0 model.
		/// </summary>
		private void RunRound(int level, bool useFinalForces)
		{
			int count = levelSizes[level];
			for (int i = 0; i < count; i++)
			{
				if (useFinalForces)
				{
					ComputeFinalForce(orderedNodes[i], level);
				}
				else
				{
					ComputeLevelForce(orderedNodes[i], level);
				}
				UpdateTemperature(orderedNodes[i]);
				int index = orderedNodes[i].Index;
				previousForcesX[index] = forcesX[index];
				previousForcesY[index] = forcesY[index];
				previousForceLengths[index] = forceLengths[index];
				forcesX[index] *= temperatures[index];
				forcesY[index] *= temperatures[index];
				if (forceLengths[index] != 0.0)
				{
					forcesX[index] /= forceLengths[index];
					forcesY[index] /= forceLengths[index];
				}
			}
			for (int j = 0; j < count; j++)
			{
				int index = orderedNodes[j].Index;
				positionsX[index] += forcesX[index];
				positionsY[index] += forcesY[index];
			}
		}

		/// <summary>
		/// Spreads the seeds evenly on a circle of radius 2^levelCount * (preferredEdgeLength / 4),
		/// in integer division; 3 levels and length 40 give 80. Sine gives x and cosine gives y, so
		/// seed 0 sits at (0, radius).
		/// </summary>
		private void PlaceInitialNodes()
		{
			int topLevel = levelCount - 1;
			int count = levelSizes[topLevel];
			double centerX = 0.0;
			double centerY = 0.0;
			double radius = (1 << levelCount) * (preferredEdgeLength / 4);
			for (int i = 0; i < seedCount; i++)
			{
				Vertex node = orderedNodes[i];
				positionsX[node.Index] = Math.Sin((double)i * 3.1415926535897931 * 2.0 / (double)seedCount) * radius;
				positionsY[node.Index] = Math.Cos((double)i * 3.1415926535897931 * 2.0 / (double)seedCount) * radius;
				// Seeds collect their neighbor lists here, because the level loop calls
				// CollectNeighbors only for nodes new to a level.
				CollectNeighbors(node);
			}
			// Shifts the whole top level so its centroid is the origin.
			for (int j = 0; j < count; j++)
			{
				centerX += positionsX[orderedNodes[j].Index];
				centerY += positionsY[orderedNodes[j].Index];
			}
			centerX /= (double)count;
			centerY /= (double)count;
			for (int k = 0; k < count; k++)
			{
				positionsX[orderedNodes[k].Index] -= centerX;
				positionsY[orderedNodes[k].Index] -= centerY;
			}
		}

		/// <summary>
		/// Allocates the per-run arrays, one entry per node Index, and derives the force constants.
		/// It needs nodes to be set and preferredEdgeLength to be already enlarged.
		/// </summary>
		private void Initialize(LayoutGraph graph)
		{
			layoutGraph = graph;
			// A fixed seed makes the random jitter for coincident nodes repeat between runs.
			if (deterministic)
			{
				random = new RandomSampler(42L);
			}
			else
			{
				random = new RandomSampler();
			}
			LayoutUtilities.ResetEdgeRoutes(graph, true);
			nodeCount = graph.NodeCount;
			stamp = 0;
			queue = new RingQueue(nodeCount + 1);
			visitStamps = new int[nodeCount];
			distances = new int[nodeCount];
			anchors = new Vertex[3];
			anchorDistances = new int[3];
			squaredEdgeLength = (double)(preferredEdgeLength * preferredEdgeLength);
			// Repulsion L³ / (2 * laxity) and attraction 1 / (2 * laxity * L) balance for one edge
			// at distance d = L, where d² * attraction equals repulsion / d². With L at 40 and
			// laxity at 2 they are 16000 and 1/160.
			repulsionFactor = squaredEdgeLength * (double)preferredEdgeLength / (2.0 * laxity);
			attractionFactor = 1.0 / (2.0 * laxity * (double)preferredEdgeLength);
			// The seed count may not exceed the node count; the clamped value is stored back into
			// the field.
			seedCount = Math.Min(nodeCount, seedCount);
			hierarchy = MultilevelLayouter.BuildHierarchy(graph, seedCount);
			levelCount = hierarchy.LevelCount;
			levelSizes = hierarchy.LevelSizes;
			orderedNodes = hierarchy.Nodes;
			nodeLevels = hierarchy.NodeLevels;
			temperatures = new double[nodeCount];
			previousForceLengths = new double[nodeCount];
			forceLengths = new double[nodeCount];
			forcesX = new double[nodeCount];
			forcesY = new double[nodeCount];
			previousForcesX = new double[nodeCount];
			previousForcesY = new double[nodeCount];
			oscillations = new double[nodeCount];
			positionsX = new double[nodeCount];
			positionsY = new double[nodeCount];
			ComputeNeighborLimits();
			neighborInfos = (MultilevelLayouter.NeighborInfo[][])UtilityHelpers.CreateJaggedArray(typeof(MultilevelLayouter.NeighborInfo), nodeCount, levelCount);
			// Oscillation starts at 1, so a first cosine below zero counts as a reversal in
			// UpdateTemperature.
			for (int i = 0; i < nodeCount; i++)
			{
				temperatures[i] = (double)initialTemperature;
				oscillations[i] = 1.0;
				previousForcesX[i] = 0.0;
				previousForcesY[i] = 0.0;
				forcesX[i] = 0.0;
				forcesY[i] = 0.0;
				positionsX[i] = graph.GetCenterX(nodes[i]);
				positionsY[i] = graph.GetCenterY(nodes[i]);
			}
		}

		/// <summary>
		/// Spring toward each anchor with rest length g * L: the factor (d² / (g² L²) - 1) / (d g)
		/// pulls in when the node is farther than g L and pushes out when it is closer. Example: g
		/// 1, L 40, d 80 gives 3/80, a pull of length 3. Anchors at the same spot are skipped.
		/// </summary>
		private void ComputeAnchorForce(Vertex node, int anchorCount)
		{
			int index = node.Index;
			double x = positionsX[index];
			double y = positionsY[index];
			double forceX = 0.0;
			double forceY = 0.0;
			for (int i = anchorCount - 1; i >= 0; i--)
			{
				Vertex anchor = anchors[i];
				int anchorIndex = anchor.Index;
				double dx = positionsX[anchorIndex] - x;
				double dy = positionsY[anchorIndex] - y;
				double squaredDistance = dx * dx + dy * dy;
				if (squaredDistance > 0.0)
				{
					int graphDistance = anchorDistances[i];
					double squaredGraphDistance = (double)(graphDistance * graphDistance);
					double factor = (squaredDistance / (squaredGraphDistance * squaredEdgeLength) - 1.0) / (Math.Sqrt(squaredDistance) * (double)graphDistance);
					forceX += factor * dx;
					forceY += factor * dy;
				}
			}
			forcesX[index] = forceX;
			forcesY[index] = forceY;
			forceLengths[index] = Math.Sqrt(forceX * forceX + forceY * forceY);
		}

		/// <summary>
		/// Same spring model as ComputeAnchorForce, over the first neighborLimits[level] entries of
		/// the node's list for this level.
		/// </summary>
		private void ComputeLevelForce(Vertex node, int level)
		{
			int index = node.Index;
			Vertex[] neighbors = neighborInfos[index][level].Nodes;
			int[] neighborDistances = neighborInfos[index][level].Distances;
			double forceX = 0.0;
			double forceY = 0.0;
			for (int i = neighborLimits[level] - 1; i >= 0; i--)
			{
				int neighborIndex = neighbors[i].Index;
				int graphDistance = neighborDistances[i];
				if (graphDistance != 0)
				{
					double dx = positionsX[neighborIndex] - positionsX[index];
					double dy = positionsY[neighborIndex] - positionsY[index];
					double squaredDistance = dx * dx + dy * dy;
					// Coincident nodes get a random direction in [-0.5, 0.5] and a fixed squared
					// distance of 0.01, so the factor stays finite and the pair separates.
					if (squaredDistance == 0.0)
					{
						dx = random.NextDoubleInRange(-0.5, 0.5);
						dy = random.NextDoubleInRange(-0.5, 0.5);
						squaredDistance = 0.01;
					}
					double squaredGraphDistance = (double)(graphDistance * graphDistance);
					double factor = (squaredDistance / (squaredGraphDistance * squaredEdgeLength) - 1.0) / (Math.Sqrt(squaredDistance) * (double)graphDistance);
					forceX += dx * factor;
					forceY += dy * factor;
				}
			}
			forcesX[index] = forceX;
			forcesY[index] = forceY;
			forceLengths[index] = Math.Sqrt(forceX * forceX + forceY * forceY);
		}

		/// <summary>
		/// Attraction along each incident edge, in and out, of length d² * attractionFactor toward
		/// the other end, plus repulsion of length repulsionFactor / d² away from each stored
		/// neighbor. A self-loop adds nothing because its offset is zero, and parallel edges each
		/// count.
		/// </summary>
		private void ComputeFinalForce(Vertex node, int level)
		{
			int index = node.Index;
			Vertex[] neighbors = neighborInfos[index][level].Nodes;
			double forceX = 0.0;
			double forceY = 0.0;
			Edge edge = node.FirstInEdge;
			while (edge != null)
			{
				int sourceIndex;
				double dx = positionsX[sourceIndex = edge.Source.Index] - positionsX[index];
				double dy = positionsY[sourceIndex] - positionsY[index];
				double squaredDistance = dx * dx + dy * dy;
				double factor = Math.Sqrt(squaredDistance) * attractionFactor;
				forceX += dx * factor;
				forceY += dy * factor;
				edge = edge.NextInEdge;
			}
			edge = node.FirstOutEdge;
			while (edge != null)
			{
				int targetIndex;
				double dx = positionsX[targetIndex = edge.Target.Index] - positionsX[index];
				double dy = positionsY[targetIndex] - positionsY[index];
				double squaredDistance = dx * dx + dy * dy;
				double factor = Math.Sqrt(squaredDistance) * attractionFactor;
				forceX += dx * factor;
				forceY += dy * factor;
				edge = edge.NextOutEdge;
			}
			for (int i = neighborLimits[level] - 1; i >= 0; i--)
			{
				int neighborIndex;
				// The offset runs from the neighbor to this node, so the positive factor pushes
				// away.
				double dx = positionsX[index] - positionsX[neighborIndex = neighbors[i].Index];
				double dy = positionsY[index] - positionsY[neighborIndex];
				double squaredDistance = dx * dx + dy * dy;
				if (squaredDistance == 0.0)
				{
					dx = random.NextDoubleInRange(-0.5, 0.5);
					dy = random.NextDoubleInRange(-0.5, 0.5);
					squaredDistance = 0.01;
				}
				double factor = repulsionFactor / (squaredDistance * Math.Sqrt(squaredDistance));
				forceX += dx * factor;
				forceY += dy * factor;
			}
			forcesX[index] = forceX;
			forcesY[index] = forceY;
			forceLengths[index] = Math.Sqrt(forceX * forceX + forceY * forceY);
		}

		/// <summary>
		/// Adapts the step size from the cosine between the current and previous force. The same
		/// sign as the last cosine adds 0.45 * cosine, a change adds 0.15 * cosine. Example: from
		/// 1, a reversal with cosine -1 adds -0.15 and a second one in a row adds -0.45, so steady
		/// swinging cools faster. Skipped while either force is zero.
		/// </summary>
		private void UpdateTemperature(Vertex node)
		{
			int index = node.Index;
			double temperature = temperatures[index];
			double previousLength = previousForceLengths[index];
			double length = forceLengths[index];
			if (length != 0.0 && previousLength != 0.0)
			{
				double dot = forcesX[index] * previousForcesX[index] + forcesY[index] * previousForcesY[index];
				double cosine = dot / (length * previousLength);
				if (oscillations[index] * cosine > 0.0)
				{
					temperature += cosine * 0.45;
				}
				else
				{
					temperature += cosine * 0.15;
				}
				oscillations[index] = cosine;
				temperatures[index] = temperature;
			}
		}

		/// <summary>
		/// Sets how many neighbors each level keeps per node. Levels from the first one of at most
		/// 100 nodes upward keep all other members. Larger levels keep about 2 * budget / size,
		/// where budget = max(2 * edges, 10000), clamped to at least seedCount - 1 and at most size
		/// - 1. Example: 5000 nodes and 8000 edges give 6, and level 0 is then doubled to 12,
		/// capped at nodeCount - 1.
		/// </summary>
		private void ComputeNeighborLimits()
		{
			double limit = 10000.0;
			int firstSmallLevel = 0;
			double budget = (double)layoutGraph.EdgeCount * 2.0;
			if (budget < limit)
			{
				budget = limit;
			}
			for (int i = 0; i < levelCount; i++)
			{
				if ((double)levelSizes[i] * (double)levelSizes[i] - limit <= 0.0)
				{
					firstSmallLevel = i;
					break;
				}
			}
			neighborLimits = new int[levelCount];
			for (int j = 0; j < levelCount; j++)
			{
				if (j >= firstSmallLevel)
				{
					neighborLimits[j] = Math.Max(levelSizes[j] - 1, seedCount - 1);
				}
				else
				{
					neighborLimits[j] = Math.Max(seedCount - 1, Math.Min((int)(MultilevelLayouter.Interpolate(j, 0, 2, 10000, 1) * budget / (double)levelSizes[j]), levelSizes[j] - 1));
				}
			}
			neighborLimits[0] = Math.Min(2 * neighborLimits[0], nodeCount - 1);
		}

		/// <summary>
		/// Linear map of start..end onto startResult..endResult, clamped to the end values outside
		/// that range; with the arguments used, 0 maps to 2 and 5000 to 1.5.
		/// </summary>
		private static double Interpolate(int value, int start, int startResult, int end, int endResult)
		{
			if (value <= start)
			{
				return (double)startResult;
			}
			if (start <= value && value <= end)
			{
				return ((double)(endResult - startResult) / (double)(end - start) * (double)(value - start) + (double)startResult);
			}
			return (double)endResult;
		}

		/// <summary>
		/// Breadth-first search from the node over both edge directions. It fills the node's
		/// neighbor list for every level from 0 up to its own, and picks anchors. Direct neighbors
		/// have distance 1, and a fresh stamp marks visits so visitStamps never needs clearing.
		/// </summary>
		private void CollectNeighbors(Vertex node)
		{
			int currentStamp = ++stamp;
			int nodeIndex = node.Index;
			queue.Clear();
			bool anchorsComplete = false;
			int anchorCount = 0;
			int maxAnchors = 3;
			int firstOpenLevel = 0;
			// fillCounts[l] counts the entries already stored in level l's list.
			int[] fillCounts = new int[nodeLevels[nodeIndex] + 1];
			int level = nodeLevels[nodeIndex];
			while (level >= 0)
			{
				neighborInfos[nodeIndex][level] = new MultilevelLayouter.NeighborInfo();
				neighborInfos[nodeIndex][level].Nodes = new Vertex[neighborLimits[level]];
				neighborInfos[nodeIndex][level].Distances = new int[neighborLimits[level]];
				level--;
			}
			int distance = 1;
			Vertex current = node;
			while (true)
			{
				visitStamps[current.Index] = currentStamp;
				bool inEdges = true;
				Edge edge = current.FirstInEdge;
				if (edge == null)
				{
					inEdges = false;
					edge = current.FirstOutEdge;
				}
				while (edge != null)
				{
					Vertex neighbor;
					if (inEdges)
					{
						neighbor = edge.Source;
					}
					else
					{
						neighbor = edge.Target;
					}
					int index = neighbor.Index;
					if (visitStamps[index] != currentStamp)
					{
						visitStamps[index] = currentStamp;
						queue.Offer(neighbor);
						distances[index] = distance;
						// Levels are nested, so a neighbor belongs to every level up to its own;
						// it enters each list up to the smaller of the two levels, nearest first
						// in search order.
						int maxLevel = Math.Min(nodeLevels[index], nodeLevels[nodeIndex]);
						level = firstOpenLevel;
						while (level <= maxLevel)
						{
							if (fillCounts[level] < neighborLimits[level])
							{
								neighborInfos[nodeIndex][level].Nodes[fillCounts[level]] = neighbor;
								neighborInfos[nodeIndex][level].Distances[fillCounts[level]] = distance;
								fillCounts[level]++;
							}
							else if (level == firstOpenLevel)
							{
								firstOpenLevel++;
							}
							level++;
						}
						// Anchors are the first three neighbors on a strictly coarser level,
						// already placed when this node is introduced, stored with their search
						// distances.
						if (!anchorsComplete && anchorCount < maxAnchors && nodeLevels[index] > nodeLevels[nodeIndex])
						{
							anchorDistances[anchorCount] = distance;
							anchors[anchorCount++] = neighbor;
							if (anchorCount == maxAnchors)
							{
								anchorsComplete = true;
							}
						}
					}
					if (inEdges)
					{
						edge = edge.NextInEdge;
						if (edge == null)
						{
							inEdges = false;
							edge = current.FirstOutEdge;
						}
					}
					else
					{
						edge = edge.NextOutEdge;
					}
				}
				if (queue.IsEmpty())
				{
					return;
				}
				current = (Vertex)queue.Dequeue();
				distance = distances[current.Index] + 1;
				// Stops early once three anchors exist and every level list is full.
				if (anchorsComplete && firstOpenLevel > nodeLevels[nodeIndex])
				{
					return;
				}
				if (queue.Count() < 0)
				{
					return;
				}
			}
		}

		public virtual bool SmartInitialPlacement
		{
			get
			{
				return smartInitialPlacement;
			}
			set
			{
				smartInitialPlacement = value;
			}
		}

		public virtual bool Deterministic
		{
			get
			{
				return deterministic;
			}
			set
			{
				deterministic = value;
			}
		}

		public virtual double Laxity
		{
			get
			{
				return laxity;
			}
			set
			{
				laxity = value;
			}
		}

		public virtual bool NodeSizeAware
		{
			get
			{
				return nodeSizeAware;
			}
			set
			{
				nodeSizeAware = value;
			}
		}

		/// <summary>
		/// Picks a spread-out subset of the first count entries of nodes. Each still-unmarked node,
		/// in array order, is selected (mark 1), and every other node within fewer than 2^level
		/// hops is excluded (mark 0). marks[k + 1] belongs to nodes[k], and marks[0] returns the
		/// number selected. Level 1 gives a radius of 2, which excludes direct neighbors of each
		/// selected node.
		/// </summary>
		internal static int[] AssignLevels(LayoutGraph graph, Vertex[] nodes, int count, int level)
		{
			int maxDepth = 1 << level;
			int componentCount = 0;
			int[] marks = new int[count + 1];
			ArraySorter.Fill(marks, -1);
			RingQueue visited = new RingQueue(graph.NodeCount);
			// Extra room for the null separators between distance rings.
			RingQueue pending = new RingQueue(graph.NodeCount + maxDepth + 1);
			// Maps a node Index back to its slot in nodes, so visited nodes can be checked against
			// the first count.
			int[] positions = new int[graph.NodeCount];
			for (int i = 0; i < nodes.Length; i++)
			{
				positions[nodes[i].Index] = i;
			}
			// Shared by all expansions of this call; each expansion uses its own label j + 1, so
			// nothing needs resetting between them.
			int[] labels = new int[graph.NodeCount];
			for (int j = 0; j < count; j++)
			{
				if (marks[j + 1] == -1)
				{
					MultilevelLayouter.ExpandComponent(graph, nodes[j], maxDepth, j + 1, pending, labels, visited);
					componentCount++;
					marks[j + 1] = 1;
					// The first visited entry is the start node itself, which keeps its mark 1.
					visited.Dequeue();
					while (!visited.IsEmpty())
					{
						int position = positions[((Vertex)visited.Dequeue()).Index];
						if (position < count)
						{
							marks[position + 1] = 0;
						}
					}
				}
			}
			marks[0] = componentCount;
			return marks;
		}

		/// <summary>
		/// Breadth-first search with a null entry separating distance rings; each null lowers depth
		/// and the search stops at zero. Nodes at distances 0 to depth - 1 are therefore expanded
		/// and appended to visited. Queued nodes are tagged -label and expanded ones label, so each
		/// node is queued at most once per label.
		/// </summary>
		internal static void ExpandComponent(LayoutGraph graph, Vertex node, int depth, int label, RingQueue pending, int[] labels, RingQueue visited)
		{
			pending.Clear();
			pending.Enqueue(node);
			pending.Enqueue(null);
			while (!pending.IsEmpty())
			{
				node = (Vertex)pending.Dequeue();
				if (node == null)
				{
					depth--;
					if (depth == 0)
					{
						break;
					}
					if (pending.IsEmpty())
					{
						return;
					}
					if (!pending.IsEmpty())
					{
						pending.Enqueue(null);
						node = (Vertex)pending.Dequeue();
						if (node == null)
						{
							return;
						}
					}
				}
				visited.Enqueue(node);
				labels[node.Index] = label;
				Edge edge = node.FirstOutEdge;
				while (edge != null)
				{
					Vertex target = edge.Target;
					int index = target.Index;
					if ((labels[index] != label) && (labels[index] != -label))
					{
						pending.Enqueue(target);
						labels[index] = -label;
					}
					edge = edge.NextOutEdge;
				}
				edge = node.FirstInEdge;
				while (edge != null)
				{
					Vertex source = edge.Source;
					int index2 = source.Index;
					if ((labels[index2] != label) && (labels[index2] != -label))
					{
						pending.Enqueue(source);
						labels[index2] = -label;
					}
					edge = edge.NextInEdge;
				}
			}
		}

		/// <summary>
		/// Builds nested levels. Level 0 is every node, and each level j keeps the nodes
		/// AssignLevels selects from level j - 1, moved to the front of the degree-sorted array.
		/// The level count starts at floor(log10 n) + 2, e.g. 4 for 500 nodes, and nodeLevels
		/// records each node's highest level.
		/// </summary>
		private static MultilevelLayouter.LevelHierarchy BuildHierarchy(LayoutGraph graph, int seedCount)
		{
			int nodeCount = graph.NodeCount;
			int levelCount = (int)(Math.Log(nodeCount) / Math.Log(10.0)) + 2;
			int[] levelSizes = new int[levelCount];
			int[] nodeLevels = new int[nodeCount];
			for (int i = 0; i < nodeCount; i++)
			{
				nodeLevels[i] = 0;
			}
			levelSizes[0] = nodeCount;
			MultilevelLayouter.LevelHierarchy hierarchy = new MultilevelLayouter.LevelHierarchy();
			Vertex[] nodeArray = NodeOrdering.SortNodesByDegree(graph);
			for (int j = 1; j < levelCount; j++)
			{
				int previousSize = levelSizes[j - 1];
				int[] marks = MultilevelLayouter.AssignLevels(graph, nodeArray, previousSize, j);
				levelSizes[j] = marks[0];
				int next = 0;
				for (int k = 1; k <= levelSizes[j - 1]; k++)
				{
					if (marks[k] == 1)
					{
						nodeLevels[nodeArray[k - 1].Index] = j;
						// Swapping selected nodes to the front keeps each level a prefix of the
						// array; the unselected node moved to k - 1 lies in the part already
						// scanned.
						MultilevelLayouter.Swap(nodeArray, next++, k - 1);
					}
				}
				// With too few selected nodes, the following ones are promoted until the level
				// holds seedCount. Lowering levelCount makes this the top level and ends the loop.
				if (levelSizes[j] < seedCount + 1)
				{
					for (int l = levelSizes[j]; l < seedCount; l++)
					{
						nodeLevels[nodeArray[l].Index] = j;
					}
					levelSizes[j] = seedCount;
					levelCount = j + 1;
				}
			}
			// If the last level kept more than seedCount nodes, the extras move down one level so
			// the top level holds only the seeds.
			if (levelSizes[levelCount - 1] > seedCount)
			{
				for (int m = seedCount; m < levelSizes[levelCount - 1]; m++)
				{
					nodeLevels[nodeArray[m].Index] = levelCount - 2;
				}
				levelSizes[levelCount - 1] = seedCount;
			}
			hierarchy.LevelCount = levelCount;
			hierarchy.LevelSizes = levelSizes;
			hierarchy.Nodes = nodeArray;
			hierarchy.NodeLevels = nodeLevels;
			return hierarchy;
		}

		private static void Swap(Vertex[] nodes, int first, int second)
		{
			Vertex node = nodes[first];
			nodes[first] = nodes[second];
			nodes[second] = node;
		}

		private int nodeCount;

		private double[] temperatures;

		private double[] previousForceLengths;

		private double[] forceLengths;

		private double[] forcesX;

		private double[] forcesY;

		private double[] previousForcesX;

		private double[] previousForcesY;

		/// <summary>
		/// Last cosine between consecutive forces of each node, as used by UpdateTemperature.
		/// </summary>
		private double[] oscillations;

		private double[] positionsX;

		private double[] positionsY;

		private double squaredEdgeLength;

		private int preferredEdgeLength = 40;

		private int initialTemperature = 15;

		private int seedCount = 3;

		private int rounds = 10;

		private int finalRounds = 25;

		private int levelCount;

		/// <summary>
		/// levelSizes[l] counts the nodes on level l or above, which open orderedNodes.
		/// </summary>
		private int[] levelSizes;

		private Vertex[] orderedNodes;

		private MultilevelLayouter.LevelHierarchy hierarchy;

		private int[] nodeLevels;

		private double averageNodeSize;
		/// <summary>
		/// List length per level, from ComputeNeighborLimits.
		/// </summary>
		private int[] neighborLimits;

		/// <summary>
		/// neighborInfos[index][level] holds the node's nearest level members as found by
		/// CollectNeighbors.
		/// </summary>
		private MultilevelLayouter.NeighborInfo[][] neighborInfos;

		/// <summary>
		/// Coarser nodes from the latest CollectNeighbors call, read right after it.
		/// </summary>
		private Vertex[] anchors;

		private int[] anchorDistances;

		/// <summary>
		/// Larger values weaken both final-round force factors.
		/// </summary>
		private double laxity = 2.0;

		private double repulsionFactor;

		private double attractionFactor;

		private LayoutGraph layoutGraph;

		private Vertex[] nodes;

		/// <summary>
		/// Stamp of the last search that reached each node.
		/// </summary>
		private int[] visitStamps;

		private int[] distances;

		private double[][] candidateDistances;

		private int[] bestCandidates;

		private double[] candidatesX;

		private double[] candidatesY;

		private RingQueue queue;

		private int stamp;

		private RandomSampler random;

		private bool smartInitialPlacement = true;

		private bool deterministic;

		private bool nodeSizeAware;

		/// <summary>
		/// Nodes and their search distances in matching slots, nearest first.
		/// </summary>
		internal sealed class NeighborInfo
		{
			internal Vertex[] Nodes;

			internal int[] Distances;
		}

		internal sealed class LevelHierarchy
		{
			internal int LevelCount;

			internal int[] LevelSizes;

			internal Vertex[] Nodes;

			internal int[] NodeLevels;
		}
	}
}
