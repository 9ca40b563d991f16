/*
 * Node model in which every node takes no room: all sizes, offsets, degrees and ranks are 0, the
 * load is 1.0 and the size is 1. Membership is delegated to the representation's IsFlat, so Add
 * must supply the representation before Contains or ContainsAny is called. Clear does nothing.
 */
using System.Runtime.CompilerServices;
using GraphAlgorithms;
using Algorithms;

namespace GraphLayout
{
	internal class PointNodeModel : IItemCollection
	{
		private OrthogonalRepresentation representation;

		[SpecialName]
		public virtual bool IsEmpty()
		{
			return true;
		}

		[SpecialName]
		public virtual void Add(OrthogonalRepresentation orthogonalRepresentation)
		{
			Logger.TraceLine(this, "Point Node Model !");
			representation = orthogonalRepresentation;
		}

		public virtual bool Contains(Vertex node)
		{
			return representation.IsFlat(node);
		}

		public virtual int IndexOf(Vertex node)
		{
			return 0;
		}

		public virtual int CountOf(Vertex node)
		{
			return 0;
		}

		public virtual bool ContainsAny(Vertex node)
		{
			return representation.IsFlat(node);
		}

		[SpecialName]
		public virtual double GetLoad()
		{
			return 1.0;
		}

		[SpecialName]
		public virtual int GetSize()
		{
			return 1;
		}

		public virtual bool IsFull()
		{
			return true;
		}

		public virtual int Degree(Vertex node)
		{
			return 0;
		}

		public virtual int Rank(Vertex node)
		{
			return 0;
		}

		public virtual void Clear()
		{
		}
	}
}
