using System;
using GraphLayout;
using GraphAlgorithms;
using App.Maps;
using LabelPlacement;

namespace Layouts
{
	/// <summary>
	/// Adapter class for <see cref="GraphLayout.PlanarLayouter" />.
	/// </summary>
	internal class QualityOrthogonalLayouter : CanonicalMultiStageLayouter
	{
		private PlanarLayouter planarLayouter;

		private double layoutQuality;

		private bool integratedEdgeLabeling;

		private bool considerNodeLabels;

		private ICoreLayouterHolder labelLayouter;

		/// <summary>
		/// Copies the planar layouter's component settings so that both use the same component
		/// layouter.
		/// </summary>
		public QualityOrthogonalLayouter()
		{
			planarLayouter = new PlanarLayouter();
			labelLayouter = new SelfLoopLabelTranslator(this);
			base.HideGroupNodes = false;
			base.ParallelEdgeLayouterEnabled = planarLayouter.ParallelEdgeLayouterEnabled;
			ComponentLayouter = planarLayouter.ComponentLayouter;
			base.ComponentLayouterEnabled = planarLayouter.ComponentLayouterEnabled;
			// Setting quality through the property also sets the planar layouter's routing and
			// straightening flags.
			LayoutQuality = 1d;
		}

		/// <summary>
		/// Gets or sets whether node labels should be considered to contribute to node bounding boxes.
		/// </summary>
		public virtual bool ConsiderNodeLabels
		{
			get
			{
				ICoreLayouterHolder holder = base.LabelLayouter;
				if (holder is LabelLayoutTranslator translator)
				{
					return translator.TranslateNodeLabels;
				}
				if (considerNodeLabels)
				{
					throw new InvalidOperationException("No LabelLayoutTranslator registered");
				}
				return false;
			}
			set
			{
				considerNodeLabels = value;
				IntegratedEdgeLabeling = integratedEdgeLabeling;
			}
		}

		/// <summary>
		/// Gets or sets whether edge labels should be considered during the layout algorithm.
		/// </summary>
		public virtual bool IntegratedEdgeLabeling
		{
			get
			{
				ICoreLayouterHolder holder = base.LabelLayouter;
				if (holder is LabelLayoutTranslator translator)
				{
					return translator.TranslateEdgeLabels && translator.WriteBackEdgeLabels;
				}
				if (integratedEdgeLabeling)
				{
					throw new InvalidOperationException("No LabelLayoutTranslator registered");
				}
				return false;
			}
			set
			{
				integratedEdgeLabeling = value;
				if (!integratedEdgeLabeling && !considerNodeLabels)
				{
					base.LabelLayouterEnabled = false;
					return;
				}
				base.LabelLayouter = labelLayouter;
				ICoreLayouterHolder holder = base.LabelLayouter;
				if (holder is LabelLayoutTranslator translator)
				{
					translator.TranslateEdgeLabels = integratedEdgeLabeling;
					translator.WriteBackEdgeLabels = integratedEdgeLabeling;
					translator.TranslateNodeLabels = considerNodeLabels;
				}
				base.LabelLayouterEnabled = true;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating a number between <code>0</code> and <code>1</code> 
		/// for adjusting the fast/optimal ratio of the layout process.
		/// </summary>
		public virtual double LayoutQuality
		{
			get
			{
				return layoutQuality;
			}
			set
			{
				// Group routing starts at a quality of 0.5 and straightening at 0.2; for example
				// 0.3 turns on straightening only.
				planarLayouter.set_GroupRouting(!(value < 0.5));
				planarLayouter.set_Straightening(!(value < 0.2));
				layoutQuality = value;
			}
		}

		/// <summary>
		/// Gets or sets the grid spacing.
		/// </summary>
		public virtual int Grid
		{
			get
			{
				return planarLayouter.get_Spacing();
			}
			set
			{
				planarLayouter.set_Spacing(value);
			}
		}

		/// <summary>
		/// Sets the component layout algorithm.
		/// </summary>
		public override ICoreLayouterHolder ComponentLayouter
		{
			set
			{
				base.ComponentLayouter = value;
			}
		}

		/// <summary>
		/// Returns whether the wrapped planar layouter can handle the graph.
		/// </summary>
		public override bool CanApplyLayout(LayoutGraph graph)
		{
			return planarLayouter.CanApplyLayout(graph);
		}

		/// <summary>
		/// Performs the actual layout calculation.
		/// </summary>
		public override void ApplyLayout(LayoutGraph graph)
		{
			// Passes any component layouter set on this adapter on to the wrapped layouter before
			// each run.
			planarLayouter.ComponentLayouter = ComponentLayouter;
			planarLayouter.ApplyLayout(graph);
		}

		public override void Apply(LayoutGraph graph)
		{
			if (ComponentLayouter is ComponentLayouter)
			{
				ComponentLayouter componentLayouter = (ComponentLayouter)ComponentLayouter;
				componentLayouter.GridSpacing = Grid;
				// Uses the grid value for component spacing as well as for grid spacing, so
				// separate components line up on the same grid.
				componentLayouter.ComponentSpacing = Grid;
			}
			base.Apply(graph);
		}

		internal class SelfLoopLabelTranslator : LabelLayoutTranslator
		{
			private readonly QualityOrthogonalLayouter owner;

			internal SelfLoopLabelTranslator(QualityOrthogonalLayouter owner)
			{
				this.owner = owner;
			}

			public override void Apply(LayoutGraph graph)
			{
				base.Apply(graph);
				// After the base labeling, labels of self-loops are placed again with a greedy
				// placer, but only when edge labels are translated and a core layouter exists.
				if (TranslateEdgeLabels && CoreLayouter != null)
				{
					ObjectLinkedList selfLoopLabels = new ObjectLinkedList();
					IEdgeCursor cursor = graph.GetEdgeCursor();
					while (cursor.IsValid)
					{
						Edge edge = cursor.Edge;
						if (edge.SelfLoop)
						{
							IEdgeLabelHolder[] labels = graph.GetEdgeLabels(edge);
							for (int i = 0; i < labels.Length; i++)
							{
								selfLoopLabels.Add(labels[i]);
							}
						}
						cursor.Advance();
					}
					GreedyPlacer placer = new GreedyPlacer();
					placer.LayoutNodesAndEdges(graph, new ObjectLinkedList(), selfLoopLabels);
				}
			}

			public override bool TryApply(LayoutGraph graph)
			{
				return true;
			}
		}
	}
}
