/*
 * Assigns each node a layer, either by running an inner layerer and remembering the result per
 * node id, or, once a memento exists, by replaying the stored layers. Replayed layers are
 * renumbered to close gaps, and the result of EdgeReversal.RemoveBackwardEdges is appended to the
 * edge list. SaveMemento and RestoreMemento move the memento in and out of a map under a fixed
 * key, and SetRestoring(true) makes Measure ignore the stored memento and record afresh.
 */
using System;
using App.Maps;
using GraphAlgorithms;
using GraphLayout;
using Hierarchic.Layering;

internal class MementoLayerer : IDistanceCalculator
{
	/// <summary>
	/// Holds per-node layer tuples keyed by node id, plus the largest layer count of any recording
	/// run.
	/// </summary>
	[Serializable]
	internal class LayerMemento
	{
		internal int layerCount;
		/// <summary>
		/// Each value is a tuple of the layer index and the layerTag of the run that recorded it.
		/// </summary>
		internal zaldaNia.yFiles.Util.IMap layerData;

		public LayerMemento()
		{
			layerData = new HashMap();
		}
	}

	private LayerMemento memento;
	private IDistanceCalculator innerLayerer;
	private ITypedAccessor idProvider;
	private ITypedAccessor objectProvider;
	private bool ignoreMemento;
	private object layerTag;
	public virtual void Initialize(IDistanceCalculator innerLayerer, ITypedAccessor idProvider, ITypedAccessor objectProvider, object layerTag)
	{
		this.innerLayerer = innerLayerer;
		this.idProvider = idProvider;
		this.objectProvider = objectProvider;
		this.layerTag = layerTag;
	}
	/// <summary>
	/// Replays stored layers when a memento exists and restoring is not set, throwing for any node
	/// without a stored entry. Otherwise runs innerLayerer and records its layers.
	/// </summary>
	public virtual int Measure(LayoutGraph graph, IMutableStore layers, EdgeList2 edgeList)
	{
		if (memento != null && !ignoreMemento)
		{
			bool[] used = new bool[memento.layerCount];
			for (INodeCursor nodes = graph.GetNodeCursor(); nodes.IsValid; nodes.Advance())
			{
				Vertex node = nodes.Node;
				object id = GetId(node);
				zaldaNia.yFiles.Algorithms.Util.Tuple entry = (zaldaNia.yFiles.Algorithms.Util.Tuple)memento.layerData.Get(id);
				if (entry == null)
				{
					throw new InvalidOperationException("Memento has no information about " + node);
				}
				try
				{
					int? storedLayer = (int?)entry.o1;
					int layer = UtilityHelpers.ConvertToInt32(storedLayer);
					layers.SetInt(node, layer);
					used[layer] = true;
				}
				catch (ArgumentNullException)
				{
					throw new InvalidOperationException("Memento has no information about " + node);
				}
			}
			// Closes gaps left by layers no node uses. For example a layerCount of 5 with layers
			// 0, 2 and 4 used maps them to 0, 1 and 2 and returns 3.
			int[] compacted = new int[used.Length];
			int layerCount = 0;
			for (int i = 0; i < compacted.Length; i++)
			{
				if (used[i])
				{
					compacted[i] = layerCount;
					layerCount++;
				}
			}
			if (layerCount < compacted.Length)
			{
				for (INodeCursor remaining = graph.GetNodeCursor(); remaining.IsValid; remaining.Advance())
				{
					Vertex node = remaining.Node;
					int layer = layers.GetIntValue(node);
					if (compacted[layer] != layer)
					{
						layers.SetInt(node, compacted[layer]);
					}
				}
			}
			edgeList.AppendList(EdgeReversal.RemoveBackwardEdges(graph, layers));
			return layerCount;
		}
		if (memento == null)
		{
			memento = new LayerMemento();
		}
		int measured = innerLayerer.Measure(graph, layers, edgeList);
		// Keeps the largest count of any recording run, so the used array sized from it in a later
		// replay covers layers recorded earlier.
		memento.layerCount = Math.Max(memento.layerCount, measured);
		for (INodeCursor recorded = graph.GetNodeCursor(); recorded.IsValid; recorded.Advance())
		{
			Vertex node = recorded.Node;
			object id = GetId(node);
			memento.layerData.Put(id, zaldaNia.yFiles.Algorithms.Util.Tuple.Of(layers.GetIntValue(node), layerTag));
		}
		return measured;
	}
	public virtual object GetMemento(object item)
	{
		object id = GetId(item);
		if (id == null)
		{
			throw new ArgumentException("No Id stored for " + item);
		}
		object info = memento.layerData.Get(id);
		if (info == null)
		{
			throw new ArgumentException("No memento information stored for id " + id);
		}
		return info;
	}
	internal object GetObject(object item)
	{
		object result = objectProvider.GetValue(item);
		if (result == null)
		{
			throw new ArgumentException("No Id stored for " + item);
		}
		return result;
	}
	internal object GetId(object item)
	{
		object id = idProvider.GetValue(item);
		if (id == null)
		{
			throw new ArgumentException("No Id stored for " + item);
		}
		return id;
	}
	/// <summary>
	/// While true, Measure skips the stored memento, reruns innerLayerer and overwrites the entries
	/// for the ids it sees.
	/// </summary>
	public virtual void SetRestoring(bool value)
	{
		ignoreMemento = value;
	}
	public virtual void RestoreMemento(object state)
	{
		if (!(state is zaldaNia.yFiles.Util.IMap))
		{
			throw new ArgumentException("Unknown memento type!");
		}
		zaldaNia.yFiles.Util.IMap map = (zaldaNia.yFiles.Util.IMap)state;
		memento = (LayerMemento)map.Get("y.layout.hierarchic.MementoLayerer.LayerMemento");
	}
	public virtual void SaveMemento(object state)
	{
		if (!(state is zaldaNia.yFiles.Util.IMap))
		{
			throw new ArgumentException("Unknown memento type!");
		}
		zaldaNia.yFiles.Util.IMap map = (zaldaNia.yFiles.Util.IMap)state;
		map.Put("y.layout.hierarchic.MementoLayerer.LayerMemento", memento);
	}
	/// <summary>
	/// layerTag is kept. Initialize must be called again before Measure, since the inner layerer
	/// and id provider are gone.
	/// </summary>
	public virtual void Clear()
	{
		innerLayerer = null;
		memento = null;
		objectProvider = null;
		idProvider = null;
	}
}
