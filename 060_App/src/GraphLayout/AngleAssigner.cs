/*
 * Adjusts the per-edge angle values of an orthogonal representation so that, on selected faces,
 * runs of consecutive edges bordering the same neighbour face have their net turn evened out; it
 * also holds a plain record of layout timings and counts. Assign walks each face, cuts its
 * boundary into runs and passes each run with its summed bends to BalanceRun. BalanceRun trades
 * angle units between run edges and the edges before them around their source nodes. BalanceRun
 * reads the representation field that Assign sets, so it only works inside an Assign call.
 */
using System;

namespace GraphLayout
{
	internal class LayoutStatistics
	{
		public int TotalTime, EmbedderTime, SubgraphTime, RoutingTime, ReroutingTime, LayoutTime, CompactionTime, PreprocessingTime, MainTime, InitTime, HeuristicTime, 
			MainLoopTime, PostStepTime, PostprocessingTime, Crossings, Bends, TotalEdgeLength, Width, Height, NonSubgraphDirectedEdges, NonSubgraphUndirectedEdges;

		/// <summary>
		/// Adds every counter of other into this instance field by field, so repeated calls build
		/// totals; e.g. Width 10 plus 15 gives 25. other must not be null.
		/// </summary>
		public virtual void Accumulate(LayoutStatistics other)
		{
			TotalTime += other.TotalTime;
			EmbedderTime += other.EmbedderTime;
			SubgraphTime += other.SubgraphTime;
			RoutingTime += other.RoutingTime;
			ReroutingTime += other.ReroutingTime;
			LayoutTime += other.LayoutTime;
			CompactionTime += other.CompactionTime;
			PreprocessingTime += other.PreprocessingTime;
			MainTime += other.MainTime;
			InitTime += other.InitTime;
			HeuristicTime += other.HeuristicTime;
			MainLoopTime += other.MainLoopTime;
			PostStepTime += other.PostStepTime;
			PostprocessingTime += other.PostprocessingTime;
			Bends += other.Bends;
			Crossings += other.Crossings;
			TotalEdgeLength += other.TotalEdgeLength;
			Width += other.Width;
			Height += other.Height;
			NonSubgraphDirectedEdges += other.NonSubgraphDirectedEdges;
			NonSubgraphUndirectedEdges += other.NonSubgraphUndirectedEdges;
		}

		/// <summary>
		/// Indentation mirrors nesting: subgraph, routing and rerouting sit under embedder time,
		/// preprocessing to postprocessing under compaction, and init, heur, main and post under
		/// compaction's main.
		/// </summary>
		public override string ToString()
		{
			var stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append("Total time: " + TotalTime + "\n");
			stringBuilder.Append("  Embedder time: " + EmbedderTime + "\n");
			stringBuilder.Append("    Subgraph time: " + SubgraphTime + "\n");
			stringBuilder.Append("    Routing time: " + RoutingTime + "\n");
			stringBuilder.Append("    Rerouting time: " + ReroutingTime + "\n");
			stringBuilder.Append("  Layout time: " + LayoutTime + "\n");
			stringBuilder.Append("  Compaction time: " + CompactionTime + "\n");
			stringBuilder.Append("    preprocessing: " + PreprocessingTime + "\n");
			stringBuilder.Append("    main: " + MainTime + "\n");
			stringBuilder.Append("      init: " + InitTime + "\n");
			stringBuilder.Append("      heur: " + HeuristicTime + "\n");
			stringBuilder.Append("      main: " + MainLoopTime + "\n");
			stringBuilder.Append("      post: " + PostStepTime + "\n");
			stringBuilder.Append("    postprocessing: " + PostprocessingTime + "\n");
			stringBuilder.Append("Crossings: " + Crossings + "\n");
			stringBuilder.Append("Bends: " + Bends + "\n");
			stringBuilder.Append("Total Edge Length: " + TotalEdgeLength + "\n");
			stringBuilder.Append("Width: " + Width + "\n");
			stringBuilder.Append("Height: " + Height + "\n");
			stringBuilder.Append("NonSubgraphDirectedEdges: " + NonSubgraphDirectedEdges + "\n");
			stringBuilder.Append("NonSubgraphUndirectedEdges: " + NonSubgraphUndirectedEdges + "\n");
			return stringBuilder.ToString();
		}
	}

	internal class AngleAssigner
	{
		/// <summary>
		/// Set by Assign and read by BalanceRun, so an instance holds the state of one call at a
		/// time.
		/// </summary>
		internal OrthogonalRepresentation representation;
		internal GraphAlgorithms.Graph2 graph;

		public virtual void Assign(OrthogonalRepresentation orthogonalRepresentation, GraphAlgorithms.ITypedAccessor fixedEdges)
		{
			representation = orthogonalRepresentation;
			graph = orthogonalRepresentation.Graph();
			var faces = orthogonalRepresentation.Faces();
			while (faces.IsValid)
			{
				// A degree-6 source claims this only while nothing is chosen yet, that is while
				// all earlier sources had degree 4; any other degree claims it when above
				// maxDegree. Sources 3,6,5,6 select the edge from 5; sources 4,6,7 select the one
				// from 7.
				GraphAlgorithms.Edge startEdge = null;
				var face = faces.GetEntry();
				var edgeCursor = face.GetCursor();
				var degreeFourCount = 0;
				var degreeSixCount = 0;
				var edgeCount = 0;
				var maxDegree = 0;
				while (edgeCursor.IsValid)
				{
					var current = edgeCursor.Edge;
					var degree = current.Source.Degree;
					if (degree == 4)
					{
						degreeFourCount++;
					}
					else if (degree == 6)
					{
						degreeSixCount++;
						if (startEdge == null)
						{
							startEdge = current;
							maxDegree = 6;
						}
					}
					else if (degree > maxDegree)
					{
						startEdge = current;
						maxDegree = current.Source.Degree;
					}
					edgeCount++;
					edgeCursor.Advance();
				}
				// && binds tighter than ||, so this takes faces with more than four edges and a
				// degree-4 source, plus any face with a degree-6 source; a four-edge face of
				// degree-4 sources is skipped.
				if (edgeCount > 4 && degreeFourCount > 0 || degreeSixCount > 0)
				{
					var run = new GraphAlgorithms.Edge[edgeCount];
					var runLength = 0;
					var turns = 0;
					Face runFace = null;
					var cursor = face.GetCursor();
					// Without a start edge the walk begins at the face's first edge.
					if (startEdge != null)
					{
						while (cursor.Edge != startEdge)
						{
							cursor.MoveForwardWrap();
						}
					}
					// Seeds runFace with the face across the edge preceding the start, then
					// returns to the start edge.
					cursor.MoveBackwardWrap();
					var edge = cursor.Edge;
					runFace = orthogonalRepresentation.FaceOf(orthogonalRepresentation.OppositeEdge(edge));
					cursor.MoveForwardWrap();
					// edgeCount wrapping steps visit each face edge once from the start edge; runs
					// are not joined across the wrap point, as the open run is balanced after the
					// loop.
					for (var k = 0; k < edgeCount; k++)
					{
						var currentEdge = cursor.Edge;
						var sourceDegree = currentEdge.Source.Degree;
						var oppositeFace = orthogonalRepresentation.FaceOf(orthogonalRepresentation.OppositeEdge(currentEdge));
						var isFixed = fixedEdges != null && fixedEdges.GetBoolValue(currentEdge);
						// Angles 1, 2 and 3 give bends -1, 0 and +1; any other angle counts as
						// sharp.
						var bend = orthogonalRepresentation.GetAngle(currentEdge) - 2;
						var isSharp = bend < -1 || bend > 1;
						// A new neighbour face, a fixed edge or a sharp angle closes the current
						// run and resets the turn count.
						if (oppositeFace != runFace || isFixed || isSharp)
						{
							if (runLength > 0)
							{
								BalanceRun(fixedEdges, run, runLength, turns, face, runFace);
							}
							runLength = 0;
							turns = 0;
							runFace = oppositeFace;
						}
						// After its first edge, a run grows only by edges from degree-4 or
						// degree-6 sources, and only those later edges add to turns; angles
						// 2,3,1,3 give turns 1-1+1 = 1. An edge failing this closes the run and
						// joins no run.
						if (!isSharp && (runLength == 0 || sourceDegree == 4 || sourceDegree == 6) && !isFixed)
						{
							if (runLength > 0)
							{
								turns += bend;
							}
							run[runLength++] = currentEdge;
						}
						else
						{
							if (runLength > 0)
							{
								BalanceRun(fixedEdges, run, runLength, turns, face, runFace);
							}
							runLength = 0;
							turns = 0;
							runFace = oppositeFace;
						}
						cursor.MoveForwardWrap();
					}
					if (runLength > 0)
					{
						BalanceRun(fixedEdges, run, runLength, turns, face, runFace);
					}
				}
				faces.Advance();
			}
			// Runs after all faces, so it overrides angles the balancing set on these two edges.
			var nodes = graph.GetNodeCursor();
			while (nodes.IsValid)
			{
				var node = nodes.Node;
				if (node.Degree == 4)
				{
					var firstOutEdge = node.FirstOutEdge;
					var lastOutEdge = node.LastOutEdge;
					if (orthogonalRepresentation.FaceOf(firstOutEdge) == orthogonalRepresentation.FaceOf(lastOutEdge))
					{
						orthogonalRepresentation.SetAngle(firstOutEdge, 2);
						orthogonalRepresentation.SetAngle(lastOutEdge, 2);
					}
				}
				nodes.Advance();
			}
		}

		/// <summary>
		/// Spreads turns so it ends at zero, trading angle units between a run edge and the edge
		/// before it around its source, which must lie on oppositeFace; each trade keeps the pair's
		/// sum. Throws InvalidOperationException on a wrong face, an angle leaving 1 to 3, or
		/// leftover turns.
		/// </summary>
		private void BalanceRun(GraphAlgorithms.ITypedAccessor fixedEdges, GraphAlgorithms.Edge[] run, int length,
			int turns, Face face, Face oppositeFace)
		{
			// A single edge has no inner bends to even out.
			if (length <= 1)
			{
				return;
			}
			var prevOutEdgeOrLast = run[0];
			// Cyclic predecessor of run[0] around its source; for degree-6 sources one more step
			// back is tried if this is not on oppositeFace.
			var prevOutEdgeOrLast2 = prevOutEdgeOrLast.PrevOutEdge ?? prevOutEdgeOrLast.Source.LastOutEdge;
			if (!representation.FaceOf(prevOutEdgeOrLast2).Equals(oppositeFace) && prevOutEdgeOrLast.Source.Degree == 6)
			{
				prevOutEdgeOrLast2 = prevOutEdgeOrLast2.PrevOutEdge ?? prevOutEdgeOrLast2.Source.LastOutEdge;
			}
			if (representation.FaceOf(prevOutEdgeOrLast2).Equals(oppositeFace))
			{
				// Moves turns into the corner at the run's start while both angles stay within 1
				// to 3; turns -2 with angles 3 and 2 stops after one step at 2 and 3, leaving
				// turns -1.
				while (turns < 0 && representation.GetAngle(prevOutEdgeOrLast) > 1 && representation.GetAngle(prevOutEdgeOrLast2) < 3)
				{
					turns++;
					representation.SetAngle(prevOutEdgeOrLast, representation.GetAngle(prevOutEdgeOrLast) - 1);
					representation.SetAngle(prevOutEdgeOrLast2, representation.GetAngle(prevOutEdgeOrLast2) + 1);
				}
				while (turns > 0 && representation.GetAngle(prevOutEdgeOrLast2) > 1 && representation.GetAngle(prevOutEdgeOrLast) < 3)
				{
					turns--;
					representation.SetAngle(prevOutEdgeOrLast, representation.GetAngle(prevOutEdgeOrLast) + 1);
					representation.SetAngle(prevOutEdgeOrLast2, representation.GetAngle(prevOutEdgeOrLast2) - 1);
				}
			}
			// The same trade is tried at the run's end, between the target's out-edge on face and
			// the reverse of the last run edge.
			var lastTarget = run[length - 1].Target;
			var lastOpposite = representation.OppositeEdge(run[length - 1]);
			var firstOutEdge = lastTarget.FirstOutEdge;
			// Assumes lastTarget has an out-edge on face; this search does not wrap.
			while (!representation.FaceOf(firstOutEdge).Equals(face))
			{
				firstOutEdge = firstOutEdge.NextOutEdge;
			}
			if (!firstOutEdge.Equals(run[length - 1]) && representation.FaceOf(lastOpposite).Equals(oppositeFace))
			{
				while (turns < 0 && representation.GetAngle(firstOutEdge) > 1 && representation.GetAngle(lastOpposite) < 3)
				{
					turns++;
					representation.SetAngle(firstOutEdge, representation.GetAngle(firstOutEdge) - 1);
					representation.SetAngle(lastOpposite, representation.GetAngle(lastOpposite) + 1);
				}
				while (turns > 0 && representation.GetAngle(lastOpposite) > 1 && representation.GetAngle(firstOutEdge) < 3)
				{
					turns--;
					representation.SetAngle(firstOutEdge, representation.GetAngle(firstOutEdge) + 1);
					representation.SetAngle(lastOpposite, representation.GetAngle(lastOpposite) - 1);
				}
			}
			for (var i = 1; i < length; i++)
			{
				var source = run[i].Source;
				var runEdge = run[i];
				var previousEdge = runEdge.PrevOutEdge ?? source.LastOutEdge;
				if (!representation.FaceOf(previousEdge).Equals(oppositeFace))
				{
					throw new InvalidOperationException("Wrong face!");
				}
				var angle = representation.GetAngle(runEdge);
				int targetAngle;
				// Remaining turns are spent from the front: negative turns set edges to 1,
				// positive ones set degree-4 edges to 3, others get 2; turns -2 over run[1..3]
				// gives 1, 1, 2.
				if (turns < 0)
				{
					turns++;
					targetAngle = 1;
				}
				else if (turns <= 0)
				{
					targetAngle = 2;
				}
				else if (source.Degree == 4)
				{
					turns--;
					targetAngle = 3;
				}
				else
				{
					targetAngle = 2;
				}
				var delta = targetAngle - angle;
				if (delta != 0)
				{
					var previousAngle = representation.GetAngle(previousEdge);
					// The preceding edge takes the opposite change only if it stays within 1 to 3;
					// otherwise a degree-6 source tries the edge one step further back.
					if (previousAngle - delta >= 1 && previousAngle - delta < 4)
					{
						representation.SetAngle(previousEdge, previousAngle - delta);
						representation.SetAngle(runEdge, angle + delta);
					}
					else
					{
						if (source.Degree != 6)
						{
							throw new InvalidOperationException("Incompatible degree!");
						}
						previousEdge = previousEdge.PrevOutEdge ?? source.LastOutEdge;
						if (!representation.FaceOf(previousEdge).Equals(oppositeFace))
						{
							throw new InvalidOperationException("Wrong face!");
						}
						previousAngle = representation.GetAngle(previousEdge);
						if (previousAngle - delta < 1 || previousAngle - delta >= 4)
						{
							throw new InvalidOperationException("Could not assign new angle!");
						}
						representation.SetAngle(previousEdge, previousAngle - delta);
						representation.SetAngle(runEdge, angle + delta);
					}
				}
			}
			// Turns left here mean the run could not be balanced.
			if (turns != 0)
			{
				throw new InvalidOperationException("Could not compensate directions changes.");
			}
		}
	}
}
