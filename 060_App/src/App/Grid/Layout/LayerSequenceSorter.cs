/*
 * Reorders the nodes inside every layer by sorting a new list of each layer's nodes with a
 * settable comparer and writing that order back to the layer.
 */
using System.Collections;
using GraphAlgorithms;
using App.Maps;
namespace App.Grid.Layout
{
	internal class LayerSequenceSorter : IRouteFinisher
	{
		private IComparer sequenceComparator;

		public LayerSequenceSorter()
			: this((IComparer)null)
		{
		}

		public LayerSequenceSorter(IComparer c)
		{
			SequenceComparator = c;
		}

		public virtual IComparer SequenceComparator
		{
			get
			{
				return sequenceComparator;
			}
			set
			{
				sequenceComparator = value;
			}
		}

		public virtual void Sequence(LayoutGraph graph, ILayerCollection layers, INodeLookup nodeLookup, IGraphEditor editor)
		{
			for (int i = 0; i < layers.GetLayerCount(); i++)
			{
				// The sort runs on a new list built from a cursor over the layer, and ReorderTo
				// then applies the sorted order to the layer.
				ObjectLinkedList sorted = new ObjectLinkedList(layers.GetLayer(i).List.GetCursor());
				sorted.SortWith(sequenceComparator);
				layers.GetLayer(i).ReorderTo(sorted);
			}
		}
	}
}
