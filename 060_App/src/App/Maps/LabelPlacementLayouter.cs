/*
 * After an optional core layouter runs, this stage re-places the edge labels whose candidates
 * prefer the source or target end, using a labeling algorithm over a mapped copy of the graph.
 * Candidate arrays must already be registered under EdgeLabelLayoutKey, for example by
 * LabelLayoutTranslator, and the results go back into those candidates as absolute positions. Each
 * selected label gets a CandidateLabelModel. That model offers segment positions on the preferred
 * side of the candidate's current spot, plus the spot itself, and PlacementProfitModel scores them
 * by their distance from the preferred end.
 */
using GraphAlgorithms;
using LabelPlacement;
using App.Geometry;
using System;
using zaldaNia.yFiles.Util;

namespace App.Maps
{
	internal class LabelPlacementLayouter : LayoutStageBase
	{
		private class CandidateLabelModel : INodeLabelModel
		{
			internal SegmentLabelModel placementModel;

			internal LabelCandidate2 candidate;

			internal Edge edge;

			public virtual object DefaultParameter
			{
				get
				{
					LayoutGraph graph = (LayoutGraph)edge.Graph;
					IPathLayout pathLayout = graph.GetEdgeLayout(edge);
					IRectangle sourceNodeLayout = graph.GetNodeLayout(edge.Source);
					IRectangle targetNodeLayout = graph.GetNodeLayout(edge.Target);
					return placementModel.CreateModelParameter(new Rectangle2(candidate.X, candidate.Y, candidate.Width, candidate.Height), pathLayout, sourceNodeLayout, targetNodeLayout);
				}
			}

			internal CandidateLabelModel(LabelCandidate2 labelCandidate, Edge labelEdge)
			{
				edge = labelEdge;
				candidate = labelCandidate;
				// Side flags 0x10 or 0x20 choose a VerticalLayers segment model; otherwise
				// HorizontalLayers is used.
				if (HasSidePlacement())
				{
					placementModel = new SegmentLabelModel(Anchor.VerticalLayers);
				}
				else
				{
					placementModel = new SegmentLabelModel(Anchor.HorizontalLayers);
				}
			}

			public virtual object CreateModelParameter(Rectangle2 labelBounds, IPathLayout pathLayout, IRectangle sourceLayout, IRectangle targetLayout)
			{
				// Always throws NotSupportedException; parameters for this model come from
				// DefaultParameter and FilterCandidates.
				throw new NotSupportedException();
			}

			internal virtual bool HasSidePlacement()
			{
				int placement = (sbyte)candidate.PreferredPlacement;
				if ((placement & 0x10) == 0)
				{
					return (placement & 0x20) != 0;
				}
				return true;
			}

			public virtual ObjectLinkedList FilterCandidates(IEdgeLabelHolder label, IPathLayout pathLayout, IRectangle sourceLayout, IRectangle targetLayout)
			{
				// The reference parameter describes where the candidate sits now.
				SegmentLabelModel.SegmentLabelParameter preferred = (SegmentLabelModel.SegmentLabelParameter)placementModel.CreateModelParameter(new Rectangle2(candidate.X, candidate.Y, candidate.Width, candidate.Height), pathLayout, sourceLayout, targetLayout);
				// The low three bits hold the end preference, and the bits 0x08 to 0x20 hold the
				// side flags.
				int position = (sbyte)candidate.PreferredPlacement & 7;
				int side = (sbyte)candidate.PreferredPlacement & 0x38;
				ObjectLinkedList candidates = placementModel.FilterCandidates(label, pathLayout, sourceLayout, targetLayout);
				for (ChainLink graphCandidateCell = candidates.FirstCell; graphCandidateCell != null; graphCandidateCell = graphCandidateCell.GetPrevious())
				{
					EdgePlacedLabel placedLabel = (EdgePlacedLabel)graphCandidateCell.Info;
					SegmentLabelModel.SegmentLabelParameter parameter = (SegmentLabelModel.SegmentLabelParameter)placedLabel.Parameter;
					// For a source preference, only candidates strictly nearer the source than the
					// current spot remain: with a current ratio of 0.3, a candidate at 0.2 stays
					// while 0.3 and 0.6 are removed; the target case mirrors this.
					if (position == 1)
					{
						if (parameter.AbsRatio >= preferred.AbsRatio)
						{
							candidates.RemoveCell(graphCandidateCell);
							continue;
						}
					}
					else if (position == 2 && parameter.AbsRatio <= preferred.AbsRatio)
					{
						candidates.RemoveCell(graphCandidateCell);
						continue;
					}
					// Label positions 3 and 4 are kept only when side flags 0x10 and 0x20,
					// respectively, are set.
					if ((side & 0x10) == 0 && parameter.LabelPosition == 3)
					{
						candidates.RemoveCell(graphCandidateCell);
					}
					else if ((side & 0x20) == 0 && parameter.LabelPosition == 4)
					{
						candidates.RemoveCell(graphCandidateCell);
					}
				}
				// The current spot is always offered as well, so the algorithm can keep the label
				// where it is.
				EdgePlacedLabel ownCandidate = new EdgePlacedLabel(new Point2(candidate.X, candidate.Y), new Extent(candidate.Width, candidate.Height), preferred, label, !HasSidePlacement());
				candidates.Add(ownCandidate);
				return candidates;
			}

			public virtual Point2 ComputePosition(Extent labelSize, IPathLayout pathLayout, IRectangle sourceLayout, IRectangle targetLayout, object parameter)
			{
				return placementModel.ComputePosition(labelSize, pathLayout, sourceLayout, targetLayout, parameter);
			}
		}

		internal class PlacementProfitModel : ILabelMeasurer
		{
			private readonly LabelPlacementLayouter owner;

			public virtual double GetCost(PlacedLabel lmp)
			{
				// Labels not owned by an IEdgeLabelHolder score 1.0, and labels with non-segment
				// parameters score 0.9.
				if (!(lmp.Owner is IEdgeLabelHolder))
				{
					return 1.0;
				}
				IEdgeLabelHolder labelHolder = (IEdgeLabelHolder)lmp.Owner;
				int placement = (sbyte)labelHolder.PreferredPlacement;
				object parameter = lmp.Parameter;
				if (parameter is SegmentLabelModel.SegmentLabelParameter)
				{
					SegmentLabelModel.SegmentLabelParameter segmentParameter = (SegmentLabelModel.SegmentLabelParameter)parameter;
					// Source is tested before target, so a label with both bits is scored as
					// source. With an AbsRatio of 0.1 the score is 0.9 for source, 0.1 for target,
					// and 0.9 for neither.
					if ((placement & 1) != 0)
					{
						return 1.0 - segmentParameter.AbsRatio;
					}
					if ((placement & 2) != 0)
					{
						return segmentParameter.AbsRatio;
					}
					return Math.Abs(0.5 - segmentParameter.AbsRatio) + 0.5;
				}
				return 0.9;
			}

			internal PlacementProfitModel(LabelPlacementLayouter layouter)
			{
				owner = layouter;
			}
		}

		private AbstractLabelingAlgorithm labelingAlgorithm;

		public virtual AbstractLabelingAlgorithm InternalLabelingAlgorithm
		{
			get => labelingAlgorithm;
			set
			{
				labelingAlgorithm = value;
			}
		}

		public LabelPlacementLayouter()
		{
			// Defaults to a GreedyPlacer with edge and node overlap removal switched on.
			labelingAlgorithm = new GreedyPlacer();
			labelingAlgorithm.RemoveEdgeOverlaps = true;
			labelingAlgorithm.RemoveNodeOverlaps = true;
		}

		public override bool TryApply(LayoutGraph g)
		{
			// Reports success without consulting the core layouter.
			return true;
		}

		public override void Apply(LayoutGraph g)
		{
			ILayoutStep coreLayouter = CoreLayouter;
			if (coreLayouter != null)
			{
				coreLayouter.Apply(g);
			}
			PlaceEdgeLabels(g);
		}

		private void PlaceEdgeLabels(LayoutGraph g)
		{
			// Labels are placed on a MappedLayoutGraph; GetEdgeKey leads back to the original
			// edge, which keys the candidate arrays.
			MappedLayoutGraph mappedGraph = new MappedLayoutGraph(g);
			ObjectLinkedList selectedLabels = new ObjectLinkedList();
			ITypedAccessor labelData = g.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
			if (labelData == null)
			{
				throw new InvalidOperationException("No LabelLayoutData registered with graph!");
			}
			IEdgeCursor edgeCursor = mappedGraph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				Edge originalEdge = (Edge)mappedGraph.GetEdgeKey(edge);
				IEdgeLabelHolder[] labels = mappedGraph.GetEdgeLabels(edge);
				LabelCandidate2[] candidates = (LabelCandidate2[])labelData.GetValue(originalEdge);
				for (int i = 0; i < labels.Length; i++)
				{
					// Candidates are indexed by label position, so each edge's array must have at
					// least as many entries as the edge has labels.
					LabelCandidate2 candidate = candidates[i];
					int placement = (sbyte)candidate.PreferredPlacement;
					if ((placement & 1) != 0 || (placement & 2) != 0)
					{
						// Selected labels must be EdgeLabelSlot instances; each slot's model is
						// replaced by one built around this candidate.
						EdgeLabelSlot item = (EdgeLabelSlot)labels[i];
						item.EdgeLabelModel = new CandidateLabelModel(candidate, edge);
						item.PreferredPlacement = candidate.PreferredPlacement;
						selectedLabels.Add(item);
					}
				}
				edgeCursor.Advance();
			}
			// With no end-preferring labels the algorithm is not run and the candidates stay
			// unchanged.
			if (selectedLabels.Empty)
			{
				return;
			}
			labelingAlgorithm.ProfitModel = new PlacementProfitModel(this);
			labelingAlgorithm.LayoutNodesAndEdges(mappedGraph, new ObjectLinkedList(), selectedLabels);
			IEdgeCursor resultCursor = mappedGraph.GetEdgeCursor();
			while (resultCursor.IsValid)
			{
				Edge mappedEdge = resultCursor.Edge;
				Edge mappedOriginalEdge = (Edge)mappedGraph.GetEdgeKey(mappedEdge);
				IEdgeLabelHolder[] resultLabels = mappedGraph.GetEdgeLabels(mappedEdge);
				LabelCandidate2[] resultCandidates = (LabelCandidate2[])labelData.GetValue(mappedOriginalEdge);
				for (int j = 0; j < resultLabels.Length; j++)
				{
					LabelCandidate2 resultCandidate = resultCandidates[j];
					int resultPlacement = (sbyte)resultCandidate.PreferredPlacement;
					// The same bit test as above picks exactly the labels that were handed to the
					// algorithm.
					if ((resultPlacement & 1) != 0 || (resultPlacement & 2) != 0)
					{
						IEdgeLabelHolder label = resultLabels[j];
						INodeLabelModel labelModel = label.LabelModel;
						Point2 position = labelModel.ComputePosition(new Extent(resultCandidate.Width, resultCandidate.Height), mappedGraph.GetEdgeLayout(mappedEdge), mappedGraph.GetNodeLayout(mappedEdge.Source), mappedGraph.GetNodeLayout(mappedEdge.Target), label.ModelParameter);
						// The result is stored as an absolute position, like the one the
						// translator writes.
						resultCandidate.SetPosition(position.XCoord, position.YCoord);
					}
				}
				resultCursor.Advance();
			}
		}
	}
}
