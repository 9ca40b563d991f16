/*
 * Runs a list of layout steps as one step: TryApply reports success only when every step accepts
 * the graph, stopping at the first refusal, and Apply runs the steps in list order on the same
 * graph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GraphAlgorithms;

namespace App.Maps
{
	internal class CompositeLayouter : ILayoutStep
	{
		/// <summary>
		/// List order is run order; an empty list makes TryApply return true and Apply do nothing.
		/// </summary>
		internal IList<ILayoutStep> layouters = new List<ILayoutStep>();

		public CompositeLayouter()
		{
		}

		public virtual bool TryApply(LayoutGraph graph)
		{
			foreach (ILayoutStep current in this.layouters)
			{
				bool cannotLayout = !current.TryApply(graph);
				if (cannotLayout)
				{
					return false;
				}
			}
			return true;
		}

		public virtual void Apply(LayoutGraph graph)
		{
			bool hasLayouters = this.layouters.Count > 0;
			if (hasLayouters)
			{
				foreach (ILayoutStep current in this.layouters)
				{
					current.Apply(graph);
				}
			}
		}

		public virtual void AddLayouter(ILayoutStep layouter)
		{
			// Inserting at Count appends, so steps run in the order they were added.
			this.layouters.Insert(this.layouters.Count, layouter);
		}

		public virtual void AddLayouters(ICollection<ILayoutStep> layouters)
		{
			foreach (ILayoutStep current in layouters)
			{
				this.layouters.Insert(this.layouters.Count, current);
			}
		}

		public virtual IList<ILayoutStep> Layouters
		{
			get
			{
				return this.layouters;
			}
			set
			{
				// Replaces the list object itself, so later Add and Clear calls act on the
				// assigned list.
				this.layouters = value;
			}
		}

		public virtual void ClearLayouters()
		{
			this.layouters.Clear();
		}
	}
}
