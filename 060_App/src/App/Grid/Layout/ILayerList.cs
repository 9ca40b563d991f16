/*
 * One layer of the layout. It holds its nodes as a NodeList, the same-layer edges registered to it
 * as an ObjectLinkedList, its Level type and index, and a settable LayoutSlot row. ReorderTo takes
 * a new order as an ObjectLinkedList.
 */
namespace App.Grid.Layout
{
	using GraphAlgorithms;
	
	internal interface ILayerList
	{
		void Add(Vertex node);
		void RegisterSameLayerEdge(Edge edge);
		
		ObjectLinkedList SameLayerEdges
		{
			get;
		}
		
		void Remove
			(Vertex node);
		
		void Remove();
		
		NodeList List
		{
			get;
		}
		
		void ReorderTo(ObjectLinkedList order);
		Level Type
		{
			get;
		}
		
		int Index
		{
			get;
		}
		
		LayoutSlot Row
		{
			get; set;
		}
	}
}
