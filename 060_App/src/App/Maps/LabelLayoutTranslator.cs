/*
 * The core layouter sees labels as LabelCandidate2 arrays, stored per edge and per node under the
 * LabelLayoutKeys keys. Apply builds those arrays only where no provider is registered yet and the
 * matching translate flag is on. It then runs the core, writes the candidates back through each
 * label's model, and in a finally block removes only the maps it created itself. Edge labels are
 * translated and written back by default; node labels are not. TryApply only asks the core and
 * does no translation.
 */
using GraphLayout;
using GraphAlgorithms;
using Algorithms;
using App.Geometry;
using zaldaNia.yFiles.Util;

namespace App.Maps
{
	/// <summary>
	/// Wraps a core layouter: it turns label positions into label candidates in absolute coordinates,
	/// runs the core, then writes the result back into label model parameters.
	/// </summary>
	internal class LabelLayoutTranslator : ICoreLayouterHolder
	{
		private ILayoutStep coreLayouter;

		/// <summary>
		/// These are maps this instance created in TranslateLabels; they are non-null only during
		/// Apply and mark what DisposeLabelMaps must remove.
		/// </summary>
		private IMutablePropertyStore edgeLabelMap;

		private IMutableStore nodeLabelMap;

		private bool translateNodeLabels;

		private bool translateEdgeLabels = true;

		private bool writeBackNodeLabels;

		private bool writeBackEdgeLabels = true;

		public virtual bool TranslateEdgeLabels
		{
			get => translateEdgeLabels;
			set
			{
				translateEdgeLabels = value;
			}
		}

		public virtual bool TranslateNodeLabels
		{
			get => translateNodeLabels;
			set
			{
				translateNodeLabels = value;
			}
		}

		public virtual bool WriteBackEdgeLabels
		{
			get => writeBackEdgeLabels;
			set
			{
				writeBackEdgeLabels = value;
			}
		}

		public virtual bool WriteBackNodeLabels
		{
			get => writeBackNodeLabels;
			set
			{
				writeBackNodeLabels = value;
			}
		}

		public virtual ILayoutStep CoreLayouter
		{
			get => coreLayouter;
			set
			{
				coreLayouter = value;
			}
		}

		public LabelLayoutTranslator()
		{
		}

		private void TranslateLabels(LayoutGraph g)
		{
			ITypedAccessor edgeLabelData = g.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
			// An existing provider means candidates were supplied from elsewhere; they are left
			// alone and are not disposed afterwards.
			if (edgeLabelData == null && TranslateEdgeLabels)
			{
				edgeLabelMap = g.CreateEdgeMap();
				g.SetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey, edgeLabelMap);
				IEdgeCursor edgeCursor = g.GetEdgeCursor();
				while (edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					IRectangle sourceLayout = g.GetNodeLayout(edge.Source);
					IRectangle targetLayout = g.GetNodeLayout(edge.Target);
					IPathLayout pathLayout = g.GetEdgeLayout(edge);
					IEdgeLabelHolder[] labels = g.GetEdgeLabels(edge);
					// There is one candidate per label, in label order; write-back relies on the
					// same order and count.
					LabelCandidate2[] candidates = new LabelCandidate2[labels.Length];
					for (int i = 0; i < labels.Length; i++)
					{
						Rectangle2 box = labels[i].Box;
						candidates[i] = new LabelCandidate2(box.Width, box.Height, labels[i].PreferredPlacement);
						Point2 position = labels[i].LabelModel.ComputePosition(box, pathLayout, sourceLayout, targetLayout, labels[i].ModelParameter);
						// The position is stored in absolute coordinates, as write-back expects.
						candidates[i].SetPosition(position.XCoord, position.YCoord);
					}
					edgeLabelMap.SetObject(edge, candidates);
					edgeCursor.Advance();
				}
			}
			ITypedAccessor nodeLabelData = g.GetDataProvider(LabelLayoutKeys.NodeLabelLayoutKey);
			if (nodeLabelData == null && TranslateNodeLabels)
			{
				nodeLabelMap = g.CreateNodeMap();
				g.SetDataProvider(LabelLayoutKeys.NodeLabelLayoutKey, nodeLabelMap);
				INodeCursor nodeCursor = g.GetNodeCursor();
				while (nodeCursor.IsValid)
				{
					Vertex node = nodeCursor.Node;
					IRectangle nodeLayout = g.GetNodeLayout(node);
					ILabelHolder[] nodeLabels = g.GetNodeLabels(node);
					LabelCandidate2[] nodeCandidates = new LabelCandidate2[nodeLabels.Length];
					for (int j = 0; j < nodeLabels.Length; j++)
					{
						Rectangle2 nodeBox = nodeLabels[j].Box;
						// Node candidates take the default placement from the two-argument
						// constructor.
						nodeCandidates[j] = new LabelCandidate2(nodeBox.Width, nodeBox.Height);
						Point2 nodePosition = nodeLabels[j].LabelModel.GetPosition(nodeBox, nodeLayout, nodeLabels[j].ModelParameter);
						nodeCandidates[j].SetPosition(nodePosition.XCoord, nodePosition.YCoord);
					}
					nodeLabelMap.SetObject(node, nodeCandidates);
					nodeCursor.Advance();
				}
			}
		}

		private void DisposeLabelMaps(LayoutGraph g)
		{
			if (edgeLabelMap != null)
			{
				g.RemoveDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
				// Removes the provider first, then passes the map to RegisterEdgeMap; the field is
				// set to null so a second call does nothing.
				g.RegisterEdgeMap(edgeLabelMap);
				edgeLabelMap = null;
			}
			if (nodeLabelMap != null)
			{
				g.RemoveDataProvider(LabelLayoutKeys.NodeLabelLayoutKey);
				g.RegisterNodeMap(nodeLabelMap);
				nodeLabelMap = null;
			}
		}

		private void WriteBackLabels(LayoutGraph g)
		{
			ITypedAccessor edgeLabelData = g.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
			ITypedAccessor nodeLabelData = g.GetDataProvider(LabelLayoutKeys.NodeLabelLayoutKey);
			// There is nothing to write when neither kind of candidate is present, whether created
			// here or supplied from elsewhere.
			if (edgeLabelData == null && nodeLabelData == null)
			{
				return;
			}
			if (!writeBackEdgeLabels && !writeBackNodeLabels)
			{
				return;
			}
			// Walking each node's outgoing edges visits every edge exactly once, through its
			// source.
			INodeCursor nodeCursor = g.GetNodeCursor();
			while (nodeCursor.IsValid)
			{
				Vertex node = nodeCursor.Node;
				if (nodeLabelData != null && writeBackNodeLabels)
				{
					LabelCandidate2[] nodeCandidates = (LabelCandidate2[])nodeLabelData.GetValue(node);
					ILabelHolder[] nodeLabels = g.GetNodeLabels(node);
					// A missing array, or a count that differs from the label count, leaves those
					// labels unchanged.
					if (nodeCandidates != null && nodeLabels != null && nodeCandidates.Length == nodeLabels.Length)
					{
						for (int i = 0; i < nodeLabels.Length; i++)
						{
							WriteBackNodeLabel(g, node, nodeLabels[i], nodeCandidates[i]);
						}
					}
				}
				if (edgeLabelData != null && writeBackEdgeLabels)
				{
					Edge edge = node.FirstOutEdge;
					while (edge != null)
					{
						LabelCandidate2[] edgeCandidates = (LabelCandidate2[])edgeLabelData.GetValue(edge);
						IEdgeLabelHolder[] edgeLabels = g.GetEdgeLabels(edge);
						if (edgeCandidates != null && edgeLabels != null && edgeCandidates.Length == edgeLabels.Length)
						{
							for (int j = 0; j < edgeLabels.Length; j++)
							{
								WriteBackEdgeLabel(g, edge, edgeLabels[j], edgeCandidates[j]);
							}
						}
						edge = edge.NextOutEdge;
					}
				}
				nodeCursor.Advance();
			}
		}

		private void WriteBackEdgeLabel(LayoutGraph g, Edge e, IEdgeLabelHolder l, LabelCandidate2 b)
		{
			INodeLabelModel labelModel = l.LabelModel;
			// The model derives a new parameter from the candidate's absolute bounds and from the
			// edge and end-node layouts as they are after the core ran.
			l.ModelParameter = labelModel.CreateModelParameter(b.Bounds, g.GetEdgeLayout(e), g.GetNodeLayout(e.Source), g.GetNodeLayout(e.Target));
		}

		private void WriteBackNodeLabel(LayoutGraph g, Vertex n, ILabelHolder l, LabelCandidate2 b)
		{
			IEdgeLabelModel labelModel = l.LabelModel;
			// Node labels get their parameter from the candidate bounds and the node's current
			// layout.
			l.ModelParameter = labelModel.GetModelParameter(b.Bounds, g.GetNodeLayout(n));
		}

		public virtual bool TryApply(LayoutGraph g)
		{
			// Without a core there is nothing to run, so the translator reports that it cannot
			// apply.
			if (coreLayouter == null)
			{
				return false;
			}
			return coreLayouter.TryApply(g);
		}

		public virtual void Apply(LayoutGraph g)
		{
			// With no core set, Apply does nothing at all.
			if (coreLayouter != null)
			{
				try
				{
					if (TranslateEdgeLabels || TranslateNodeLabels)
					{
						TranslateLabels(g);
					}
					coreLayouter.Apply(g);
					WriteBackLabels(g);
				}
				finally
				{
					// This runs even if the core throws, so the temporary candidate maps never
					// stay registered on the graph.
					DisposeLabelMaps(g);
				}
			}
		}
	}
}
