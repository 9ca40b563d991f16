/*
 * Object linked list that also carries a double weight.
 */
using GraphAlgorithms;

namespace GraphLayout
{
	internal class WeightedList : ObjectLinkedList
	{
		internal double Weight;
	}
}
