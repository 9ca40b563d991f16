using GraphAlgorithms;
using System.Collections;
using App.Graph;

namespace Animation
{
	/// <summary>
	/// Two-way lookup between our nodes and layout vertices, the node side of EdgeMap. Adding a
	/// duplicate in either direction throws.
	/// </summary>
	internal class NodeLookup
	{
		private readonly IDictionary yNodesByOurNode;

		private readonly IDictionary ourNodesByYNode;

		public ICollection OurNodes => yNodesByOurNode.Keys;

		internal NodeLookup()
		{
			yNodesByOurNode = new Hashtable();
			ourNodesByYNode = new Hashtable();
		}

		internal void Add(INode ourNode, Vertex yNode)
		{
			yNodesByOurNode.Add(ourNode, yNode);
			ourNodesByYNode.Add(yNode, ourNode);
		}

		internal Vertex GetYNode(INode ourNode)
		{
			return yNodesByOurNode[ourNode] as Vertex;
		}
	}
}
