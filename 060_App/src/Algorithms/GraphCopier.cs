/*
 * Copies the nodes and edges of one Graph2 into another, or into a new one, through a pluggable
 * ICopyFactory that creates each target element. Before each copy, the copier wraps that factory
 * in decorators according to its flags, so node maps, edge maps and data provider values follow
 * the copied elements. Each copy runs in a fixed order: BeginCopy, then every node from the
 * cursor, then every edge whose two endpoints were both copied, then CopyMappings with the
 * source-to-target maps. The decorators keep per-copy state that is set in their begin hooks and
 * read while nodes and edges are created.
 */
using System;
using zaldaNia.yFiles.Util;
using GraphAlgorithms;
using GraphLayout;
namespace Algorithms
{
	internal class GraphCopier
	{
		/// <summary>
		/// The copier calls BeginCopy once, then CreateNode for each copied node and CreateEdge for
		/// each copied edge, then CopyMappings once. CreateGraph is used only when the copier has
		/// to make the target graph itself.
		/// </summary>
		public interface ICopyFactory
		{
			Vertex CreateNode(Graph2 targetGraph, Vertex sourceNode);

			Edge CreateEdge(Graph2 targetGraph, Vertex source, Vertex target, Edge sourceEdge);

			Graph2 CreateGraph();

			void BeginCopy(Graph2 sourceGraph, Graph2 targetGraph);

			void CopyMappings(Graph2 sourceGraph, Graph2 targetGraph, IMap nodeMap, IMap edgeMap);
		}

		/// <summary>
		/// Decorator that passes all work to the wrapped factory and adds overridable hooks.
		/// OnBeginCopy runs before the inner BeginCopy, and OnEndCopy runs after the inner
		/// CopyMappings, so stacked wrappers open outermost-first and close outermost-last.
		/// </summary>
		public abstract class DelegatingCopyFactory : ICopyFactory
		{
			private readonly ICopyFactory innerFactory;

			protected DelegatingCopyFactory(ICopyFactory delegatingFactory)
			{
				if (delegatingFactory == null)
				{
					throw new ArgumentNullException("delegatingFactory");
				}
				this.innerFactory = delegatingFactory;
			}

			public virtual void BeginCopy(Graph2 sourceGraph, Graph2 targetGraph)
			{
				this.OnBeginCopy(sourceGraph, targetGraph);
				this.innerFactory.BeginCopy(sourceGraph, targetGraph);
			}

			public virtual void CopyMappings(Graph2 sourceGraph, Graph2 targetGraph, IMap nodeMap, IMap edgeMap)
			{
				this.innerFactory.CopyMappings(sourceGraph, targetGraph, nodeMap, edgeMap);
				this.OnEndCopy(sourceGraph, targetGraph, nodeMap, edgeMap);
			}

			public virtual Vertex CreateNode(Graph2 targetGraph, Vertex sourceNode)
			{
				// The inner factory creates the node first, so the hook always gets the finished
				// target node. No hook runs when the source node is null.
				Vertex node = this.innerFactory.CreateNode(targetGraph, sourceNode);
				if (sourceNode != null)
				{
					this.OnCopyNode(sourceNode, node);
				}
				return node;
			}

			public virtual Graph2 CreateGraph()
			{
				return this.innerFactory.CreateGraph();
			}

			protected virtual void OnBeginCopy(Graph2 sourceGraph, Graph2 targetGraph)
			{
			}

			protected virtual void OnEndCopy(Graph2 sourceGraph, Graph2 targetGraph, IMap nodeMap, IMap edgeMap)
			{
			}

			protected virtual void OnCopyNode(Vertex sourceNode, Vertex targetNode)
			{
			}

			protected virtual void OnCopyEdge(Edge sourceEdge, Edge targetEdge)
			{
			}

			public virtual Edge CreateEdge(Graph2 targetGraph, Vertex source, Vertex target, Edge sourceEdge)
			{
				Edge edge = this.innerFactory.CreateEdge(targetGraph, source, target, sourceEdge);
				if (sourceEdge != null)
				{
					this.OnCopyEdge(sourceEdge, edge);
				}
				return edge;
			}
		}

		/// <summary>
		/// Base for wrappers that carry the values one source data provider key holds over to a
		/// target-side map under the same key.
		/// </summary>
		public abstract class DataProviderCopyFactory : DelegatingCopyFactory
		{
			protected readonly object dataProviderKey;

			private IBackingMap targetDataProvider;

			protected DataProviderCopyFactory(ICopyFactory delegatingFactory, object dpKey) : base(delegatingFactory)
			{
				this.dataProviderKey = dpKey;
			}

			protected override void OnBeginCopy(Graph2 sourceGraph, Graph2 targetGraph)
			{
				base.OnBeginCopy(sourceGraph, targetGraph);
				// Reuses a provider already registered on the target under this key, which must be
				// an IBackingMap or the cast throws. Otherwise it creates one and registers it, so
				// the copied values can be reached from the target graph.
				if (targetGraph.GetDataProvider(this.dataProviderKey) != null)
				{
					this.targetDataProvider = (IBackingMap)targetGraph.GetDataProvider(this.dataProviderKey);
				}
				else
				{
					this.targetDataProvider = this.CreateTargetDataProvider(targetGraph);
					targetGraph.SetDataProvider(this.dataProviderKey, this.targetDataProvider);
				}
			}

			protected abstract IBackingMap CreateTargetDataProvider(Graph2 graph);

			/// <summary>
			/// Creates a provider without registering it only if OnBeginCopy has not set one.
			/// Otherwise it returns whichever provider the most recent OnBeginCopy chose.
			/// </summary>
			protected virtual IBackingMap GetTargetDataProvider(Graph2 graph)
			{
				if (this.targetDataProvider == null)
				{
					this.targetDataProvider = this.CreateTargetDataProvider(graph);
				}
				return this.targetDataProvider;
			}
		}

		public class NodeDataCopyFactory : DataProviderCopyFactory
		{
			public NodeDataCopyFactory(ICopyFactory delegatingFactory, object dpKey) : base(delegatingFactory, dpKey)
			{
			}

			protected override IBackingMap CreateTargetDataProvider(Graph2 graph)
			{
				return graph.CreateNodeMap();
			}

			/// <summary>
			/// Does nothing when the source graph has no provider for the key. Otherwise it writes
			/// the transformed value to the target node, even when that value is null.
			/// </summary>
			protected override void OnCopyNode(Vertex sourceNode, Vertex targetNode)
			{
				base.OnCopyNode(sourceNode, targetNode);
				ITypedAccessor accessor = sourceNode.Graph.GetDataProvider(this.dataProviderKey);
				if (accessor != null)
				{
					object value = this.TransformNodeValue(this.dataProviderKey, sourceNode, targetNode, accessor.GetValue(sourceNode));
					this.GetTargetDataProvider(targetNode.Graph).SetObject(targetNode, value);
				}
			}

			protected virtual object TransformNodeValue(object key, Vertex sourceNode, Vertex targetNode, object value)
			{
				return value;
			}
		}

		public class DataProviderKeyCopyFactory : DataProviderCopyFactory
		{
			public DataProviderKeyCopyFactory(ICopyFactory delegatingFactory, object dpKey) : base(delegatingFactory, dpKey)
			{
			}

			/// <summary>
			/// Uses a default map instead of a graph-bound node or edge map, so one provider can
			/// hold both node and edge values.
			/// </summary>
			protected override IBackingMap CreateTargetDataProvider(Graph2 graph)
			{
				return MapFactory.CreateDefaultMap();
			}

			/// <summary>
			/// A null value, whether read or returned by TransformNodeValue, is skipped and leaves
			/// the target entry unset.
			/// </summary>
			protected override void OnCopyNode(Vertex sourceNode, Vertex targetNode)
			{
				base.OnCopyNode(sourceNode, targetNode);
				ITypedAccessor accessor = sourceNode.Graph.GetDataProvider(this.dataProviderKey);
				if (accessor != null)
				{
					object value = this.TransformNodeValue(this.dataProviderKey, sourceNode, targetNode, accessor.GetValue(sourceNode));
					if (value != null)
					{
						this.GetTargetDataProvider(targetNode.Graph).SetObject(targetNode, value);
					}
				}
			}

			/// <summary>
			/// Edge counterpart of OnCopyNode, with the same skipping of null values.
			/// </summary>
			protected override void OnCopyEdge(Edge sourceEdge, Edge targetEdge)
			{
				base.OnCopyEdge(sourceEdge, targetEdge);
				ITypedAccessor accessor = sourceEdge.Graph.GetDataProvider(this.dataProviderKey);
				if (accessor != null)
				{
					object value = this.TransformEdgeValue(this.dataProviderKey, sourceEdge, targetEdge, accessor.GetValue(sourceEdge));
					if (value != null)
					{
						this.GetTargetDataProvider(targetEdge.Graph).SetObject(targetEdge, value);
					}
				}
			}

			protected virtual object TransformNodeValue(object key, Vertex sourceNode, Vertex targetNode, object value)
			{
				return value;
			}

			protected virtual object TransformEdgeValue(object key, Edge sourceEdge, Edge targetEdge, object value)
			{
				return value;
			}
		}

		public class EdgeDataCopyFactory : DataProviderCopyFactory
		{
			public EdgeDataCopyFactory(ICopyFactory delegatingFactory, object dpKey) : base(delegatingFactory, dpKey)
			{
			}

			protected override IBackingMap CreateTargetDataProvider(Graph2 graph)
			{
				return graph.CreateEdgeMap();
			}

			/// <summary>
			/// When the source graph has a provider for the key, every edge value is transformed
			/// and written, null included.
			/// </summary>
			protected override void OnCopyEdge(Edge sourceEdge, Edge targetEdge)
			{
				base.OnCopyEdge(sourceEdge, targetEdge);
				ITypedAccessor accessor = sourceEdge.Graph.GetDataProvider(this.dataProviderKey);
				if (accessor != null)
				{
					object value = accessor.GetValue(sourceEdge);
					this.GetTargetDataProvider(targetEdge.Graph).SetObject(targetEdge, this.TransformEdgeValue(this.dataProviderKey, sourceEdge, targetEdge, value));
				}
			}

			protected virtual object TransformEdgeValue(object key, Edge sourceEdge, Edge targetEdge, object value)
			{
				return value;
			}
		}

		/// <summary>
		/// Copies each node map registered on the source graph into a new node map of the target,
		/// pairing the two by array position.
		/// </summary>
		public class NodeMapCopyFactory : DelegatingCopyFactory
		{
			private IMutableStore[] sourceMaps;

			private IMutableStore[] targetMaps;

			public NodeMapCopyFactory(ICopyFactory delegatingFactory) : base(delegatingFactory)
			{
			}

			protected override void OnBeginCopy(Graph2 sourceGraph, Graph2 targetGraph)
			{
				base.OnBeginCopy(sourceGraph, targetGraph);
				// This snapshot is taken per copy and sees only the maps registered at this
				// moment. OnCopyNode indexes both arrays in step, so it needs this hook to have
				// run first.
				this.sourceMaps = sourceGraph.RegisteredNodeMaps;
				this.targetMaps = new IMutableStore[this.sourceMaps.Length];
				for (int i = 0; i < this.sourceMaps.Length; i++)
				{
					this.targetMaps[i] = targetGraph.CreateNodeMap();
				}
			}

			protected override void OnCopyNode(Vertex sourceNode, Vertex targetNode)
			{
				base.OnCopyNode(sourceNode, targetNode);
				for (int i = 0; i < this.sourceMaps.Length; i++)
				{
					IMutableStore sourceMap = this.sourceMaps[i];
					IMutableStore targetMap = this.targetMaps[i];
					object value = this.TransformNodeMapValue(sourceNode, targetNode, sourceMap.GetValue(sourceNode));
					targetMap.SetObject(targetNode, value);
				}
			}

			protected virtual object TransformNodeMapValue(Vertex sourceNode, Vertex targetNode, object value)
			{
				return value;
			}
		}

		/// <summary>
		/// Edge-map counterpart of NodeMapCopyFactory, with the same per-copy snapshot and pairing
		/// by position.
		/// </summary>
		public class EdgeMapCopyFactory : DelegatingCopyFactory
		{
			private IMutablePropertyStore[] sourceMaps;

			private IMutablePropertyStore[] targetMaps;

			public EdgeMapCopyFactory(ICopyFactory delegatingFactory) : base(delegatingFactory)
			{
			}

			protected override void OnBeginCopy(Graph2 sourceGraph, Graph2 targetGraph)
			{
				base.OnBeginCopy(sourceGraph, targetGraph);
				this.sourceMaps = sourceGraph.RegisteredEdgeMaps;
				this.targetMaps = new IMutablePropertyStore[this.sourceMaps.Length];
				for (int i = 0; i < this.sourceMaps.Length; i++)
				{
					this.targetMaps[i] = targetGraph.CreateEdgeMap();
				}
			}

			protected override void OnCopyEdge(Edge sourceEdge, Edge targetEdge)
			{
				base.OnCopyEdge(sourceEdge, targetEdge);
				for (int i = 0; i < this.sourceMaps.Length; i++)
				{
					IMutablePropertyStore sourceMap = this.sourceMaps[i];
					IMutablePropertyStore targetMap = this.targetMaps[i];
					object value = this.TransformEdgeMapValue(sourceEdge, targetEdge, sourceMap.GetValue(sourceEdge));
					targetMap.SetObject(targetEdge, value);
				}
			}

			protected virtual object TransformEdgeMapValue(Edge sourceEdge, Edge targetEdge, object value)
			{
				return value;
			}
		}

		/// <summary>
		/// Base factory that every copy call wraps anew according to the three flags below.
		/// </summary>
		private ICopyFactory copyFactory;

		/// <summary>
		/// These flags are read when a copy starts, so changing one affects only later copies.
		/// </summary>
		private bool copyDataProviderContents;

		private bool copyNodeMaps;

		private bool copyEdgeMaps;

		/// <summary>
		/// The base factory is a DefaultGraphCopier instance.
		/// </summary>
		public GraphCopier()
		{
			this.copyFactory = new DefaultGraphCopier();
		}

		public virtual bool NodeMapCopying
		{
			get
			{
				return this.copyNodeMaps;
			}
			set
			{
				this.copyNodeMaps = value;
			}
		}

		public virtual bool EdgeMapCopying
		{
			get
			{
				return this.copyEdgeMaps;
			}
			set
			{
				this.copyEdgeMaps = value;
			}
		}

		public virtual bool DataProviderContentCopying
		{
			get
			{
				return this.copyDataProviderContents;
			}
			set
			{
				this.copyDataProviderContents = value;
			}
		}

		public GraphCopier(ICopyFactory copyFactory)
		{
			if (copyFactory == null)
			{
				throw new ArgumentNullException("copyFactory");
			}
			this.copyFactory = copyFactory;
		}

		/// <summary>
		/// Copies every node and every edge between them into an existing target, returning the new
		/// nodes in source cursor order.
		/// </summary>
		public virtual NodeList Copy(Graph2 sourceGraph, Graph2 targetGraph)
		{
			return this.CopyNodesInto(sourceGraph, this.CreateNodeCursor(sourceGraph), targetGraph);
		}

		public virtual Graph2 CreateCopy(Graph2 sourceGraph)
		{
			return this.CopyWithNodes(sourceGraph, this.CreateNodeCursor(sourceGraph));
		}

		/// <summary>
		/// The target comes from the wrapped factory's CreateGraph, which the wrappers pass
		/// straight down to the base factory.
		/// </summary>
		public virtual Graph2 CopyWithNodes(Graph2 sourceGraph, INodeCursor nodes)
		{
			ICopyFactory factory = this.WrapFactory(this.copyFactory, sourceGraph);
			Graph2 result = this.CreateTargetGraph(factory, sourceGraph);
			this.CopyInto(factory, sourceGraph, nodes, null, result);
			return result;
		}

		public virtual GraphCopier.ICopyFactory CopyFactory
		{
			get
			{
				return this.copyFactory;
			}
			set
			{
				// The base factory is used on every copy, so null is refused here as in the
				// constructor.
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.copyFactory = value;
			}
		}

		protected virtual Graph2 CreateTargetGraph(GraphCopier.ICopyFactory factory, Graph2 sourceGraph)
		{
			return factory.CreateGraph();
		}

		/// <summary>
		/// Wrappers stack inside out: node maps innermost, then edge maps, then one key wrapper per
		/// data provider key, with the last key outermost. For example, with node maps on and keys
		/// k1, k2 the result is Key(k2, Key(k1, NodeMap(base))), so Key(k2)'s begin hook runs first
		/// and its end hook last.
		/// </summary>
		private ICopyFactory WrapFactory(ICopyFactory factory, Graph2 sourceGraph)
		{
			if (this.copyNodeMaps)
			{
				factory = new NodeMapCopyFactory(factory);
			}
			if (this.copyEdgeMaps)
			{
				factory = new EdgeMapCopyFactory(factory);
			}
			if (this.copyDataProviderContents)
			{
				object[] dataProviderKeys = sourceGraph.DataProviderKeys;
				for (int i = 0; i < dataProviderKeys.Length; i++)
				{
					object dpKey = dataProviderKeys[i];
					factory = new DataProviderKeyCopyFactory(factory, dpKey);
				}
			}
			return factory;
		}

		public virtual NodeList CopyNodesInto(Graph2 sourceGraph, INodeCursor nodes, Graph2 targetGraph)
		{
			return this.CopyInto(this.WrapFactory(this.copyFactory, sourceGraph), sourceGraph, nodes, null, targetGraph);
		}

		public virtual NodeList CopySubgraphInto(Graph2 sourceGraph, INodeCursor nodes, IEdgeCursor edges, Graph2 targetGraph)
		{
			return this.CopyInto(this.WrapFactory(this.copyFactory, sourceGraph), sourceGraph, nodes, edges, targetGraph);
		}

		/// <summary>
		/// The order matters. BeginCopy lets wrappers prepare target maps before any node exists,
		/// all nodes are copied before any edge so both endpoints can be looked up, and
		/// CopyMappings runs last with the complete maps.
		/// </summary>
		private NodeList CopyInto(ICopyFactory factory, Graph2 sourceGraph, INodeCursor nodes, IEdgeCursor edges, Graph2 targetGraph)
		{
			this.BeginCopy(factory, sourceGraph, targetGraph);
			NodeList copiedNodes = new NodeList();
			IMap nodeMap = this.CreateNodeMap();
			IMap edgeMap = this.CreateEdgeMap();
			// Consumes the given cursor; a cursor already at its end copies no nodes, and then no
			// edges either.
			while (nodes.IsValid)
			{
				Vertex sourceNode = nodes.Node;
				Vertex targetNode = this.CopyNode(factory, targetGraph, sourceNode);
				nodeMap.Put(sourceNode, targetNode);
				copiedNodes.Add(targetNode);
				nodes.Advance();
			}
			// With no explicit edge cursor, every edge of the source graph is considered.
			IEdgeCursor edgeCursor = edges ?? this.CreateEdgeCursor(sourceGraph);
			while (edgeCursor.IsValid)
			{
				Edge sourceEdge = edgeCursor.Edge;
				Vertex source = sourceEdge.Source;
				Vertex target = sourceEdge.Target;
				Vertex newSource = (Vertex)nodeMap.Get(source);
				Vertex newTarget = (Vertex)nodeMap.Get(target);
				// An edge with an endpoint outside the copied nodes is skipped, so copying a node
				// subset yields the edges among those nodes, further limited by the edge cursor
				// when one is given.
				if (newSource != null && newTarget != null)
				{
					Edge newEdge = this.CopyEdge(factory, targetGraph, newSource, newTarget, sourceEdge);
					// The guard lets an overriding CreateEdgeMap return null, in which case edge
					// pairs are simply not recorded.
					if (edgeMap != null)
					{
						edgeMap.Put(sourceEdge, newEdge);
					}
				}
				edgeCursor.Advance();
			}
			this.EndCopy(factory, sourceGraph, targetGraph, nodeMap, edgeMap);
			return copiedNodes;
		}

		protected virtual void BeginCopy(GraphCopier.ICopyFactory factory, Graph2 sourceGraph, Graph2 targetGraph)
		{
			factory.BeginCopy(sourceGraph, targetGraph);
		}

		protected virtual void EndCopy(GraphCopier.ICopyFactory factory, Graph2 sourceGraph, Graph2 targetGraph, IMap nodeMap, IMap edgeMap)
		{
			factory.CopyMappings(sourceGraph, targetGraph, nodeMap, edgeMap);
		}

		protected virtual IMap CreateEdgeMap()
		{
			return new HashMap();
		}

		protected virtual Edge CopyEdge(GraphCopier.ICopyFactory factory, Graph2 targetGraph, Vertex source, Vertex target, Edge sourceEdge)
		{
			return factory.CreateEdge(targetGraph, source, target, sourceEdge);
		}

		protected virtual IEdgeCursor CreateEdgeCursor(Graph2 sourceGraph)
		{
			return sourceGraph.GetEdgeCursor();
		}

		protected virtual Vertex CopyNode(GraphCopier.ICopyFactory factory, Graph2 targetGraph, Vertex sourceNode)
		{
			return factory.CreateNode(targetGraph, sourceNode);
		}

		/// <summary>
		/// Keys are source nodes and values are their target copies; CopyInto reads this map to
		/// find edge endpoints.
		/// </summary>
		protected virtual IMap CreateNodeMap()
		{
			return new HashMap();
		}

		protected virtual INodeCursor CreateNodeCursor(Graph2 sourceGraph)
		{
			return sourceGraph.GetNodeCursor();
		}
	}
}
