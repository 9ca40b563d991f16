/*
 * Runs geometry code on point collections, converting them through an optional IExpressionSource
 * before and after. With no source every conversion returns its input unchanged; with one, the
 * conversions call the source's Transform, Evaluate, Simplify or Reduce, and the factory comes
 * from source.GetSecondSource(). ApplyToGraphCore reduces the points, builds a graph or planar
 * embedding with PlanarSweep, then rewrites every node and edge value in the given stores.
 * SubdivideRegions converts the points, passes them to HullBuilder.BuildHull with the mapper's
 * factory and converts the result back.
 */
using System;
using Collections;
using GraphAlgorithms;

namespace GraphLayout;

internal class RegionMapper
{
	private IExpressionSource source;

	private IExpressionFactory factory;

	public RegionMapper()
	{
		source = null;
		// With no transform, points are used as given and a EuclideanGeometry object serves as the
		// factory.
		factory = new EuclideanGeometry();
	}

	public RegionMapper(IExpressionSource transform)
	{
		SetTransform(transform);
	}

	public RegionMapper(IExpressionFactory pointFactory)
	{
		SetPointFactory(pointFactory);
	}

	public virtual void SetTransform(IExpressionSource transform)
	{
		source = transform;
		// transform must not be null, since GetSecondSource is called on it at once;
		// SetPointFactory is the way to drop a transform.
		factory = source.GetSecondSource();
	}

	public virtual void SetPointFactory(IExpressionFactory pointFactory)
	{
		source = null;
		// Clearing source turns every conversion into an identity, so pointFactory alone drives
		// the geometry.
		factory = pointFactory;
	}

	protected virtual object ToLocalPoint(object point)
	{
		if (source == null)
		{
			return point;
		}
		return source.Transform(point);
	}

	protected virtual object ToGlobalPoint(object point)
	{
		if (source == null)
		{
			return point;
		}
		return source.Evaluate(point);
	}

	protected virtual IObjectCollection ToLocalPoints(IObjectCollection points)
	{
		// Returns the caller's collection itself when there is no source, otherwise a new linked
		// list in iteration order; the same holds for the other collection conversions.
		if (source == null)
		{
			return points;
		}
		ObjectLinkedList result = new ObjectLinkedList();
		IObjectIterator iterator = points.GetIterator();
		while (iterator.HasNext)
		{
			result.Add(source.Evaluate(iterator.Next()));
		}
		return result;
	}

	protected virtual IObjectCollection ToGlobalPoints(IObjectCollection points)
	{
		if (source == null)
		{
			return points;
		}
		ObjectLinkedList result = new ObjectLinkedList();
		IObjectIterator iterator = points.GetIterator();
		while (iterator.HasNext)
		{
			result.Add(source.Transform(iterator.Next()));
		}
		return result;
	}

	protected virtual object ToSecondaryPoint(object point)
	{
		if (source == null)
		{
			return point;
		}
		return source.Simplify(point);
	}

	protected virtual object FromSecondaryPoint(object point)
	{
		if (source == null)
		{
			return point;
		}
		return source.Reduce(point);
	}

	protected virtual IObjectCollection ToSecondaryPoints(IObjectCollection points)
	{
		if (source == null)
		{
			return points;
		}
		ObjectLinkedList result = new ObjectLinkedList();
		IObjectIterator iterator = points.GetIterator();
		while (iterator.HasNext)
		{
			result.Add(source.Reduce(iterator.Next()));
		}
		return result;
	}

	protected virtual IObjectCollection FromSecondaryPoints(IObjectCollection points)
	{
		if (source == null)
		{
			return points;
		}
		ObjectLinkedList result = new ObjectLinkedList();
		IObjectIterator iterator = points.GetIterator();
		while (iterator.HasNext)
		{
			result.Add(source.Simplify(iterator.Next()));
		}
		return result;
	}

	/// <summary>
	/// ApplyToGraph and ApplyToGraphWrapper run the core with no visitor and no crossing
	/// resolution.
	/// </summary>
	public virtual void ApplyToGraph(IObjectCollection points, Graph2 graph, IMutableStore nodeStore, IMutablePropertyStore edgeStore)
	{
		ApplyToGraphCore(points, graph, nodeStore, edgeStore, null, false);
	}

	public virtual void ApplyToGraphWrapper(IObjectCollection points, PlanarEmbedding embedding, IMutableStore nodeStore, IMutablePropertyStore edgeStore)
	{
		ApplyToGraphCore(points, embedding, nodeStore, edgeStore, null, false);
	}

	public virtual void ApplyToGraphCore(IObjectCollection points, object target, IMutableStore nodeStore, IMutablePropertyStore edgeStore, PlanarSweep.IVertexVisitor visitor, bool resolveCrossings)
	{
		IObjectCollection reduced = ToSecondaryPoints(points);
		PlanarSweep sweep = new PlanarSweep();
		sweep.VertexVisitor = visitor;
		// target must be a Graph2 or a PlanarEmbedding; anything else throws after the points are
		// reduced. resolveCrossings adds a ResolveCrossings pass whose last argument is true only
		// for embeddings.
		Graph2 graph;
		if (target is Graph2)
		{
			graph = (Graph2)target;
			sweep.BuildFrom(factory, reduced, graph, nodeStore, edgeStore);
			if (resolveCrossings)
			{
				sweep.ResolveCrossings(factory, reduced, graph, nodeStore, edgeStore, false);
			}
		}
		else
		{
			if (!(target is PlanarEmbedding))
			{
				throw new Exception("wrong parameter: " + target);
			}
			PlanarEmbedding embedding = (PlanarEmbedding)target;
			graph = embedding.Graph();
			sweep.Build(factory, reduced, embedding, nodeStore, edgeStore);
			if (resolveCrossings)
			{
				sweep.ResolveCrossings(factory, reduced, graph, nodeStore, edgeStore, true);
			}
		}
		// Node values are converted in place with ToLocalPoint and edge values with
		// ToSecondaryPoint; with no source both loops write every value back unchanged.
		INodeCursor nodes = graph.GetNodeCursor();
		while (nodes.IsValid)
		{
			Vertex node = nodes.Node;
			object nodeValue = nodeStore.GetValue(node);
			nodeStore.SetObject(node, ToLocalPoint(nodeValue));
			nodes.Advance();
		}
		IEdgeCursor edges = graph.GetEdgeCursor();
		while (edges.IsValid)
		{
			Edge edge = edges.Edge;
			object edgeValue = edgeStore.GetValue(edge);
			edgeStore.SetObject(edge, ToSecondaryPoint(edgeValue));
			edges.Advance();
		}
	}

	public virtual IObjectCollection SubdivideRegions(IObjectCollection points)
	{
		IObjectCollection localPoints = ToLocalPoints(points);
		ObjectLinkedList hull = HullBuilder.BuildHull(factory, localPoints);
		return ToGlobalPoints(hull);
	}

	public virtual IObjectCollection ComputeWithKernel(IExpressionFactory kernel, IObjectCollection points)
	{
		// Ignores the source and the stored factory: points go to BuildHull unchanged, with the
		// given kernel.
		IObjectCollection hull = HullBuilder.BuildHull(kernel, points);
		return hull;
	}
}
