/*
 * Inserts new vertices and edges into a graph that is already split into layers. For each new
 * vertex it picks a layer and a gap within that layer, and it routes edges that span several
 * layers through chains of dummy nodes. InsertNodes fills the shared fields: per-layer node lists,
 * the position and cell maps, a priority queue and per-layer QueueItem tables. Every other member
 * reads these fields, and the finally block clears them, so the helpers only work during that
 * call. Placement and routing both run a Dijkstra-style search over gap slots, where each step
 * costs an estimate of the edge crossings it adds. A stamp counter separates one search's slot
 * data from older data.
 */
namespace GraphLayout {
	using GraphAlgorithms;
	using Collections;
	using System;
	using App.Maps;
	using App.Grid.Layout;
	using Algorithms;
	using System.Collections;
	using zaldaNia.yFiles.Util;

	/// <summary>
	/// Keeps all working state in fields rather than parameters, so an instance serves one
	/// InsertNodes call at a time; each call overwrites these fields and clears them again on exit.
	/// </summary>
	internal class NodeInsertionRouter {
		
		/// <summary>
		/// Maps each node in the working layer lists to its ChainLink cell. InitializeLayers and
		/// InsertNodeAt fill it.
		/// </summary>
		private IMutableStore cellMap = null;
		/// <summary>
		/// Working copy of each layer's node order. Indices in positionMap refer to these lists,
		/// and InsertNodes copies their order back into the layers at the end.
		/// </summary>
		private NodeList[] layerLists = null;
		private LayoutGraph graph = null;
		private int layerCount = 0;
		private PriorityQueue2 queue = null;
		/// <summary>
		/// Generation counter for QueueItem data. An item whose Stamp differs is stale, and GetItem
		/// resets it before use, so incrementing stamp starts a fresh search without clearing the
		/// item arrays.
		/// </summary>
		private int stamp;
		private ILayerCollection layers = null;
		private App.Grid.Layout.INodeLookup nodeLookup = null;
		/// <summary>
		/// Maps each node to its index within its layer list. InsertNodeAt keeps it current as
		/// nodes shift.
		/// </summary>
		private MapFactory.DefaultIntMap positionMap = null;
		private ITypedAccessor edgeAccessor = null;
		/// <summary>
		/// Per layer, indices 0..Count are gap slots: gap p lies just before the node at position
		/// p, and gap Count lies after the last node. Indices from Count+1 upward hold target items
		/// for whole nodes, created by GetTargetItem for the current stamp.
		/// </summary>
		private QueueItem[][] items = null;
		private App.Grid.Layout.IGraphEditor editor = null;
		private bool usePorts;
		
		/// <summary>
		/// Does nothing for a null or empty element list. Otherwise it throws on a null graph and
		/// throws ArgumentException for an element that is neither Vertex nor Edge. New vertices
		/// are placed first, each together with the edges collected for it. Then edges between
		/// vertices already in the graph are routed, and finally every layer is reordered.
		/// </summary>
		public virtual void InsertNodes(LayoutGraph layoutGraph, ILayerCollection layerCollection, App.Grid.Layout.INodeLookup lookup, App.Grid.Layout.IGraphEditor graphEditor, IObjectList elements, ITypedAccessor accessor)
		{
			if (elements != null && elements.Count >= 1)
			{
				if (layoutGraph == null)
					throw new System.ArgumentNullException();
				layers = layerCollection;
				edgeAccessor = accessor;
				editor = graphEditor;
				graph = layoutGraph;
				layerCount = layerCollection.GetLayerCount();
				nodeLookup = lookup;
				this.usePorts = true;
				// Both node maps are created from the graph and passed back through
				// RegisterNodeMap in the finally block, even when insertion throws.
				cellMap = layoutGraph.CreateNodeMap();
				IMutableStore positionStore = layoutGraph.CreateNodeMap();
				positionMap = new MapFactory.DefaultIntMap((ITypedAccessor) positionStore, positionStore, 0);
				try
				{
					NullDataMap dataMap = new NullDataMap();
					// Queue capacity covers every node plus one entry per layer. The same
					// NullDataMap instance is passed for both data arguments, and it stores object
					// values in QueueItem.Payload.
					queue = new PriorityQueue2(layoutGraph.NodeCount + layerCount, dataMap, dataMap);
					stamp = 1;
					InitializeLayers();
					IMap nodeEdges = (IMap) new HashMap();
					int edgeCount = 0;
					int nodeCount = 0;
					// First pass, walking from the last element backward: registers every vertex
					// as a key with no edge list yet, and counts vertices and edges to size the
					// two lists below.
					for (int index = elements.Count - 1; index >= 0; --index)
					{
						object element = elements.GetElementAt(index);
						if (element is Vertex)
						{
							nodeEdges.Put(element, null);
							++nodeCount;
						}
						else if (element is Edge)
							++edgeCount;
					}
					IObjectList edges = (IObjectList) new ObjectList(edgeCount);
					IObjectList nodes = (IObjectList) new ObjectList(nodeCount);
					// Second pass: collects the vertices and assigns each edge to the new vertex
					// it touches, preferring its source. An edge between two new vertices is
					// therefore handled only when its source is placed. An edge with no new
					// endpoint goes to the list routed afterwards.
					for (int index = elements.Count - 1; index >= 0; --index)
					{
						object element = elements.GetElementAt(index);
						if (element is Vertex)
						{
							if (!nodeEdges.ContainsKey(element))
								InsertIntoLayer((Vertex) element, CollectionUtils.EmptyList, 1);
							else
								nodes.Add(element);
						}
						else
						{
							if (!(element is Edge))
								throw new System.ArgumentException("Don't know how to insert " + element + " incrementally!");
							Edge edge = (Edge) element;
							if (nodeEdges.ContainsKey((object) edge.Source))
							{
								IObjectList sourceEdges = (IObjectList) nodeEdges.Get((object) edge.Source);
								// The edge list is created lazily, so a vertex without incident
								// edges keeps a null value. InsertIntoLayerRange then appends such
								// a vertex to the end of layer 0.
								if (sourceEdges == null)
								{
									sourceEdges = (IObjectList) new ObjectList();
									nodeEdges.Put((object) edge.Source, (object) sourceEdges);
								}
								sourceEdges.Add((object) edge);
							}
							else if (nodeEdges.ContainsKey((object) edge.Target))
							{
								IObjectList targetEdges = (IObjectList) nodeEdges.Get((object) edge.Target);
								if (targetEdges == null)
								{
									targetEdges = (IObjectList) new ObjectList();
									nodeEdges.Put((object) edge.Target, (object) targetEdges);
								}
								targetEdges.Add((object) edge);
							}
							else
								edges.Add((object) edge);
						}
					}
					// Each new vertex may land in any layer from 0 to layerCount-1;
					// InsertIntoLayerRange chooses the layer and the gap together.
					for (int index = 0; index < nodes.Count; ++index)
					{
						Vertex node = (Vertex) nodes.GetElementAt(index);
						IObjectList incidentEdges = (IObjectList) nodeEdges.Get((object) node);
						InsertIntoLayerRange(node, incidentEdges, 0, layerCount - 1);
					}
					// Edges between existing vertices are routed only after every new vertex is
					// placed, so both endpoints have a layer and a position by then.
					for (int index = 0; index < edges.Count; ++index)
					{
						Edge edge = (Edge) edges.GetElementAt(index);
						InsertSingleEdge(edge);
					}
					// Copies each working list's order into its layer object.
					for (int index = 0; index < layerCollection.GetLayerCount(); ++index)
						layerCollection.GetLayer(index).ReorderTo(layerLists[index]);
				}
				finally
				{
					// Hands both node maps back to the graph and drops every reference, so the
					// helpers rely on state that exists only inside this call.
					layoutGraph.RegisterNodeMap(cellMap);
					layoutGraph.RegisterNodeMap(positionStore);
					positionMap = (MapFactory.DefaultIntMap) null;
					layerLists = (NodeList[]) null;
					queue = (PriorityQueue2) null;
					edgeAccessor = (ITypedAccessor) null;
					nodeLookup = (App.Grid.Layout.INodeLookup) null;
					graph = (LayoutGraph) null;
					layers = (ILayerCollection) null;
					editor = (App.Grid.Layout.IGraphEditor) null;
					positionMap = (MapFactory.DefaultIntMap) null;
					cellMap = (IMutableStore) null;
					items = (QueueItem[][]) null;
				}
			}
		}
		
		/// <summary>
		/// Builds the working lists from the current layers. Nodes are numbered 0, 1, 2… in the
		/// order reached from FirstCell through GetPrevious, and each slot array is sized to twice
		/// the node count. Then, for each gap, it records how many same-layer edges pass over it,
		/// separately for edges drawn above and below the layer. Example: nodes A, B, C and one
		/// upper same-layer edge A–C. At A the other end lies to the right, so upper becomes 1 and
		/// gap 1 gets UpperCost 1. B keeps the count at 1 for gap 2. C brings it back to 0, so only
		/// the two gaps between A and C carry a crossing.
		/// </summary>
		private void InitializeLayers()
		{
			layerLists = new NodeList[layers.GetLayerCount()];
			items = new QueueItem[layerCount][];
			for (int index = 0; index < layerLists.Length; ++index)
			{
				layerLists[index] = new NodeList(layers.GetLayer(index).List.GetNodeCursor());
				int position = 0;
				for (ChainLink cell = layerLists[index].FirstCell; cell != null; cell = cell.GetPrevious())
				{
					Vertex node = (Vertex) cell.Info;
					positionMap.SetInt((object) node, position++);
					cellMap.SetObject((object) node, (object) cell);
				}
			}
			for (int index = 0; index < layerLists.Length; ++index)
				items[index] = new QueueItem[layerLists[index].Count * 2];
			for (int layer = 0; layer < layers.GetLayerCount(); ++layer)
			{
				// Here position is the gap just after the current node. An edge whose other end is
				// at or beyond that gap opens an arc over the following gaps, and an edge whose
				// other end lies before it closes one.
				int position = 1;
				int upper = 0;
				int lower = 0;
				ChainLink cell = layerLists[layer].FirstCell;
				while (cell != null)
				{
					Vertex node = (Vertex) cell.Info;
					ChainLink edgeCell = nodeLookup.GetNodeInfo(node).FirstSameLayerEdgeCell;
					while (edgeCell != null)
					{
						Edge edge = (Edge) edgeCell.Info;
						int otherPosition = positionMap.GetIntValue((object) edge.GetOpposite(node));
						IEdgeDescriptor descriptor = nodeLookup.GetEdgeInfo(edge);
						if (descriptor.UpperSameLayerEdge)
						{
							if (otherPosition >= position)
								++upper;
							else
								--upper;
						}
						else if (otherPosition >= position)
							++lower;
						else
							--lower;
						edgeCell = edgeCell.GetPrevious();
					}
					// Only positive counts are written; gaps with no open arc keep zero.
					if (upper > 0 || lower > 0)
					{
						QueueItem item = GetItem(layer, position);
						item.UpperCost = upper;
						item.LowerCost = lower;
					}
					cell = cell.GetPrevious();
					++position;
				}
			}
		}
		
		private void CountSameLayerEdge(int layer, Edge edge)
		{
			int sourcePosition = positionMap.GetIntValue((object) edge.Source);
			int targetPosition = positionMap.GetIntValue((object) edge.Target);
			int first;
			int last;
			if (sourcePosition < targetPosition)
			{
				first = sourcePosition + 1;
				last = targetPosition;
			}
			else
			{
				first = targetPosition + 1;
				last = sourcePosition;
			}
			if (nodeLookup.GetEdgeInfo(edge).UpperSameLayerEdge)
			{
				for (int index = first; index <= last; ++index)
					++this.GetItem(layer, index).UpperCost;
			}
			else
			{
				for (int index = first; index <= last; ++index)
					++this.GetItem(layer, index).LowerCost;
			}
		}
		
		/// <summary>
		/// Moves the search sideways within one layer, from the item's gap to every other gap of
		/// that layer. Walking outward in each direction, it sums the in-degrees and out-degrees of
		/// the nodes passed, skipping the item's own node. Each gap reached is charged the item's
		/// cost plus the smaller of the two sums. Degrees are never negative, so farther gaps never
		/// cost less than nearer ones in the same direction.
		/// </summary>
		private void ExpandWithinLayer(QueueItem item)
		{
			int layer = item.Layer;
			int first = 0;
			int start;
			int end;
			int last = this.layerLists[layer].Count;
			if (item.Node == null)
			{
				start = item.Position;
				end = item.Position + 1;
			}
			else
			{
				start = item.Position;
				end = item.Position + 1;
			}
			int inDegreeSum = 0;
			int outDegreeSum = 0;
			ChainLink backwardCell = this.layerLists[layer].FirstCell;
			for (int index = 0; index < start; ++index)
				backwardCell = backwardCell.GetPrevious();
			for (int index = start; index >= first; --index)
			{
				QueueItem target = this.GetItem(layer, index);
				Vertex node = (Vertex) backwardCell.Info;
				if (node != item.Node)
				{
					inDegreeSum += node.InDegree;
					outDegreeSum += node.OutDegree;
				}
				int cost = item.Cost + System.Math.Min(inDegreeSum, outDegreeSum);
				this.Relax(item, target, cost);
				backwardCell = backwardCell.GetNext();
			}
			int forwardInDegreeSum = 0;
			int forwardOutDegreeSum = 0;
			ChainLink forwardCell = this.layerLists[item.Layer].FirstCell;
			for (int index = 0; index < end - 1; ++index)
				forwardCell = forwardCell.GetPrevious();
			for (int index = end; index <= last; ++index)
			{
				QueueItem target = this.GetItem(layer, index);
				Vertex node = (Vertex) forwardCell.Info;
				if (node != item.Node)
				{
					forwardInDegreeSum += node.InDegree;
					forwardOutDegreeSum += node.OutDegree;
				}
				int cost = item.Cost + System.Math.Min(forwardInDegreeSum, forwardOutDegreeSum);
				this.Relax(item, target, cost);
				forwardCell = forwardCell.GetPrevious();
			}
		}
		
		/// <summary>
		/// Chooses a gap in a single layer for node, then places it with PlaceNode. When there are
		/// more edges than gaps, it tries every gap as the start of one search to all far endpoints
		/// and keeps the gap with the lowest summed cost. Otherwise it runs one search per edge,
		/// from the far endpoint into this layer, and adds each gap's cost to that gap's Score.
		/// </summary>
		private void InsertIntoLayer(Vertex node, IObjectList edges, int layer)
		{
			int bestPosition = 0;
			if (this.layerLists[layer].Count + 1 < edges.Count)
			{
				int bestCost = int.MaxValue;
				bestPosition = -1;
				for (int position = 0; position < this.layerLists[layer].Count + 1; ++position)
				{
					// Each trial gap gets a fresh stamp, so costs from the previous trial are
					// discarded.
					++this.stamp;
					IObjectList targets = (IObjectList) new ObjectList(edges.Count);
					IObjectIterator iterator = edges.GetIterator();
					while (iterator.HasNext)
					{
						Edge edge = (Edge) iterator.Next();
						Vertex other = edge.GetOpposite(node);
						QueueItem target = this.GetTargetItem(edge, other);
						targets.Add((object) target);
					}
					QueueItem start = this.GetItem(layer, position);
					this.Enqueue(start, 0);
					// Stops once as many targets as edges are reached; GetTargetItem marked each
					// target with TargetReached and Blocked.
					this.RunSearch(edges.Count);
					int cost = 0;
					IObjectIterator targetIterator = targets.GetIterator();
					while (targetIterator.HasNext)
					{
						QueueItem target = (QueueItem) targetIterator.Next();
						cost += target.Cost;
					}
					// The strict comparison keeps the leftmost gap among equal totals.
					if (cost < bestCost)
					{
						bestCost = cost;
						bestPosition = position;
					}
				}
			}
			else
			{
				++this.stamp;
				for (int position = 0; position < this.layerLists[layer].Count + 1; ++position)
				{
					QueueItem slot = this.GetItem(layer, position);
					// Flags 24 are TargetReached plus Blocked: every gap counts as a target, and
					// the search does not expand past it. Score starts at zero for the
					// accumulation below.
					slot.Flags = (sbyte) 24;
					slot.Score = 0;
				}
				IObjectIterator iterator = edges.GetIterator();
				while (iterator.HasNext)
				{
					Edge edge = (Edge) iterator.Next();
					Vertex other = edge.GetOpposite(node);
					QueueItem start = this.CreateItem(edge, other);
					// The far endpoint expands only toward this layer: ExpandUp when it lies in a
					// later layer, ExpandDown otherwise.
					start.Flags = layer < start.Layer ? (sbyte) 1 : (sbyte) 2;
					this.Enqueue(start, 0);
					// Runs until every gap of the layer is reached, so each slot gets a cost for
					// this edge.
					this.RunSearch(this.layerLists[layer].Count + 1);
					for (int position = 0; position < this.layerLists[layer].Count + 1; ++position)
					{
						QueueItem slot = this.GetItem(layer, position);
						slot.Score += slot.Cost;
					}
					// A new stamp makes the gap slots stale for the next edge. GetItem then resets
					// each one, clearing Cost and Flags but keeping Score, and this loop marks
					// them as blocked targets again.
					++this.stamp;
					for (int position = 0; position < this.layerLists[layer].Count + 1; ++position)
					{
						QueueItem slot = this.GetItem(layer, position);
						slot.Flags = (sbyte) 24;
					}
				}
				// bestPosition is still 0 here, so gap 0 is the first candidate. Example: per-edge
				// costs [3,1,2] and [0,2,2] give Scores [3,3,4]; gap 1 only ties, so gap 0 wins.
				int bestScore = this.GetItem(layer, bestPosition).Score;
				for (int position = 1; position < this.layerLists[layer].Count + 1; ++position)
				{
					QueueItem slot = this.GetItem(layer, position);
					if (slot.Score < bestScore)
					{
						bestScore = slot.Score;
						bestPosition = position;
					}
				}
			}
			this.PlaceNode(node, layer, bestPosition, edges);
		}
		
		/// <summary>
		/// Chooses both layer and gap for node within firstLayer..lastLayer, swapping the bounds
		/// into ascending order if they are reversed. It places the node via PlaceNode, or via
		/// InsertIntoLayer when the range is a single layer. Each gap's score adds up three parts,
		/// each scaled by its own weight: routing cost from every edge's far end, a per-layer
		/// penalty for layers that reverse or stretch edges, and the distance from the far end's
		/// own position. A node without edges is appended to the end of firstLayer.
		/// </summary>
		private void InsertIntoLayerRange(Vertex node, IObjectList edges, int firstLayer, int lastLayer)
		{
			if (edges != null && edges.Count >= 1)
			{
				if (firstLayer == lastLayer)
				{
					this.InsertIntoLayer(node, edges, firstLayer);
				}
				else
				{
					if (firstLayer > lastLayer)
					{
						this.InsertIntoLayerRange(node, edges, lastLayer, firstLayer);
						return;
					}
					int maxSlots = 0;
					int totalSlots = 0;
					for (int layer = firstLayer; layer <= lastLayer; ++layer)
					{
						maxSlots = System.Math.Max(maxSlots, this.layerLists[layer].Count + 1);
						totalSlots += this.layerLists[layer].Count + 1;
						for (int position = 0; position < this.layerLists[layer].Count + 1; ++position)
						{
							QueueItem slot = this.GetItem(layer, position);
							slot.Score = 0;
						}
					}
					int edgeSlots = edges.Count + 1;
					int positionWeight = 1;
					int layerSpan = lastLayer - firstLayer + 1;
					int distanceWeight = 1;
					// Weights grow by factors of edgeSlots and layerSpan. Example: two edges over
					// three layers give edgeSlots 3 and layerSpan 3, so sameLayerWeight is 9,
					// spanWeight 81 and costWeight 729. Position distance and plain layer distance
					// count 1 each.
					int sameLayerWeight = 1 * edgeSlots * layerSpan;
					int spanWeight = sameLayerWeight * edgeSlots * layerSpan;
					int costWeight = layerSpan * edgeSlots * spanWeight;
					++this.stamp;
					int[] layerPenalties = new int[lastLayer - firstLayer + 1];
					IObjectIterator iterator = edges.GetIterator();
					while (iterator.HasNext)
					{
						Edge edge = (Edge) iterator.Next();
						Vertex other = edge.GetOpposite(node);
						int otherLayer = nodeLookup.GetNodeInfo(other).Layer;
						bool otherIsSource = other == edge.Source;
						// preferredLayer is the layer next to the far end on the side implied by
						// the edge's direction: one layer after a source, one before a target. It
						// is clamped to just outside the range, so distances are measured from the
						// nearest boundary.
						int preferredLayer = otherIsSource ? otherLayer + 1 : otherLayer - 1;
						if (preferredLayer < firstLayer)
						{
							preferredLayer = firstLayer - 1;
						}
						else if (preferredLayer > lastLayer)
						{
							preferredLayer = lastLayer + 1;
						}
						// For each candidate layer, sharing the far end's layer costs
						// sameLayerWeight. A layer on the wrong side of preferredLayer costs
						// spanWeight plus the distance, and a layer on the right side costs only
						// the distance. Example: spanWeight 81, range 1..4 and a far-end source in
						// layer 2, so preferred is 3. Layer 1 adds 83, layer 2 adds 9, and layer 4
						// adds 1.
						for (int layer = firstLayer; layer <= lastLayer; ++layer)
						{
							int distance = layer - preferredLayer;
							if (layer == otherLayer)
								layerPenalties[layer - firstLayer] += sameLayerWeight;
							else if (distance < 0)
								if (otherIsSource)
									layerPenalties[layer - firstLayer] -= distance - spanWeight;
								else
									layerPenalties[layer - firstLayer] -= distance * distanceWeight;
							else if (distance > 0)
								if (otherIsSource)
									layerPenalties[layer - firstLayer] += distance * distanceWeight;
								else
									layerPenalties[layer - firstLayer] += distance + spanWeight;
						}
					}
					IObjectIterator edgeIterator = edges.GetIterator();
					while (edgeIterator.HasNext)
					{
						Edge edge = (Edge) edgeIterator.Next();
						Vertex other = edge.GetOpposite(node);
						QueueItem start = this.CreateItem(edge, other);
						int startLayer = start.Layer;
						for (int layer = firstLayer; layer <= lastLayer; ++layer)
						{
							// Gaps on a boundary layer are Blocked unless the far end lies outside
							// the range on that side. The search can therefore enter the range
							// through a boundary, but cannot leave through one.
							sbyte blocked = (layer != firstLayer || startLayer < firstLayer) && (layer != lastLayer || startLayer > lastLayer) ? (sbyte) 0 : (sbyte) 8;
							// Every gap is a target (16). Gaps in layers after the far end's layer
							// keep expanding down (18), those in earlier layers expand up (17),
							// and those in the far end's own layer are Blocked (24).
							sbyte direction = (sbyte) (layer > startLayer ? 18 : (layer < startLayer ? 17 : 24));
							for (int position = 0; position < this.layerLists[layer].Count + 1; ++position)
							{
								QueueItem slot = this.GetItem(layer, position);
								slot.Flags = (sbyte) ((int) direction | (int) blocked);
							}
						}
						// The far end starts with ExpandDown when it lies above the range,
						// ExpandUp when below, and all three directions when inside it.
						if (startLayer < firstLayer)
							start.Flags = (sbyte) 2;
						else if (startLayer > lastLayer)
							start.Flags = (sbyte) 1;
						else
							start.Flags = (sbyte) 7;
						Enqueue(start, 0);
						// Asks for every gap in the range, so each reachable slot gets a cost for
						// this edge.
						RunSearch(totalSlots);
						for (int layer = firstLayer; layer <= lastLayer; ++layer)
						{
							int position = 0;
							while (position < this.layerLists[layer].Count + 1)
							{
								QueueItem slot = this.GetItem(layer, position);
								// An unreached gap is excluded for good by setting its Score to
								// int.MaxValue; the guard below keeps later edges from adding to
								// it.
								if (slot.Cost == int.MaxValue)
									slot.Score = int.MaxValue;
								else if (slot.Score < int.MaxValue)
								{
									// On the far end's own layer, gaps start.Position and
									// start.Position+1 touch that node and add nothing. Every
									// further step adds one. Example: with the far end at position
									// 3, gaps 3 and 4 add nothing, gap 1 adds 2 and gap 6 adds 2.
									if (slot.Layer == startLayer)
										if (slot.Position < start.Position)
											slot.Score += (start.Position - slot.Position) * positionWeight;
										else if (slot.Position > start.Position + 1)
											slot.Score += (slot.Position - (start.Position + 1)) * positionWeight;
									slot.Score += slot.Cost * costWeight;
								}
								++position;
							}
						}
						// Fresh stamp for the next edge; Score survives the reset, so it
						// accumulates over all edges.
						++this.stamp;
					}
					int bestScore = int.MaxValue;
					int bestPosition = 0;
					int bestLayer = 0;
					// Adds the layer penalties and keeps the lowest score. Because the comparison
					// is strict, ties go to the earliest layer, then the leftmost gap.
					for (int layer = firstLayer; layer <= lastLayer; ++layer)
					{
						for (int position = 0; position < this.layerLists[layer].Count + 1; ++position)
						{
							QueueItem slot = this.GetItem(layer, position);
							if (slot.Score < int.MaxValue)
							{
								slot.Score += layerPenalties[layer - firstLayer];
								if (slot.Score < bestScore)
								{
									bestScore = slot.Score;
									bestPosition = position;
									bestLayer = layer;
								}
							}
						}
					}
					this.PlaceNode(node, bestLayer, bestPosition, edges);
				}
			}
			else
			{
				// With no edges there is nothing to route, so the node is appended to the end of
				// firstLayer.
				this.graph.RemoveNode(node);
				this.InsertNodeAt(node, firstLayer, this.layerLists[firstLayer].Count + 1);
			}
		}

		/// <summary>
		/// Inserts node into the chosen layer and gap, then runs one search from the node in both
		/// directions. The search targets one item for each edge whose far end lies in another
		/// layer. Edges are then sorted with CrossingComparer, and each is split into dummy nodes
		/// placed along its path. An edge whose far end shares the layer gets no path.
		/// </summary>
		private void PlaceNode(Vertex node, int layer, int position, IObjectList edges)
		{
			this.graph.RemoveNode(node);
			this.layers.GetLayer(layer).Add(node);
			this.InsertNodeAt(node, layer, position);
			IMap targets = (IMap) new HashMap();
			++this.stamp;
			QueueItem start = this.CreateItem((Edge) null, node);
			this.Enqueue(start, 0);
			// Enqueue leaves Flags untouched, so setting them afterwards still applies; ExpandBoth
			// lets the search leave the node both up and down.
			start.Flags = (sbyte) 3;
			int targetCount = 0;
			IObjectIterator iterator = edges.GetIterator();
			while (iterator.HasNext)
			{
				Edge edge = (Edge) iterator.Next();
				Vertex other = edge.GetOpposite(node);
				if (this.nodeLookup.GetNodeInfo(other).Layer != layer)
				{
					QueueItem target = this.GetTargetItem(edge, other);
					++targetCount;
					targets.Put((object) other, (object) target);
				}
			}
			// With no cross-layer edges, the start item is the only queued entry, and it is
			// dropped.
			if (targetCount > 0)
				this.RunSearch(targetCount);
			else
				this.queue.Clear();
			// Sorting before splitting fixes the order in which dummies are inserted. This order
			// matters because InsertNodeAt shifts later nodes of a layer, which changes the
			// relative order of dummies that share a gap.
			IComparer comparer = (IComparer) new NodeInsertionRouter.CrossingComparer(this, node, layer, targets);
			CollectionUtils.SortListWith(edges, comparer);
			IObjectIterator sortedIterator = edges.GetIterator();
			while (sortedIterator.HasNext)
			{
				Edge edge = (Edge) sortedIterator.Next();
				Vertex other = edge.GetOpposite(node);
				QueueItem target = (QueueItem) targets.Get((object) other);
				if (target != null)
				{
					ObjectLinkedList path = this.BuildPath(target);
					this.PositionDummyNodes(edge, path);
				}
				else
					this.PositionDummyNodes(edge, (ObjectLinkedList) null);
			}
		}

		/// <summary>
		/// Routes an edge whose two ends are already placed, and leaves it alone if either end is
		/// missing from the graph. When the ends are more than one layer apart, it searches a path
		/// from the end in the earlier layer to the other end and splits the edge along it. Ends in
		/// the same or adjacent layers only get the split, with no positions assigned.
		/// </summary>
		private void InsertSingleEdge(Edge edge)
		{
			this.edgeAccessor.GetValue(edge);
			if (!this.graph.Contains(edge.Source) || !this.graph.Contains(edge.Target))
				return;
			Vertex source = edge.Source;
			Vertex target = edge.Target;
			int span = this.nodeLookup.GetNodeInfo(target).Layer - this.nodeLookup.GetNodeInfo(source).Layer;
			if (span > 1)
			{
				ObjectLinkedList path = this.RouteBetween(edge, source, target);
				this.PositionDummyNodes(edge, path);
			}
			else if (span == 1)
			{
				this.editor.SplitEdge(edge);
			}
			else if (span == 0)
			{
				this.editor.SplitEdge(edge);
			}
			else if (span == -1)
			{
				this.editor.SplitEdge(edge);
			}
			else if (span < 0)
			{
				ObjectLinkedList path = this.RouteBetween(edge, target, source);
				this.PositionDummyNodes(edge, path);
			}
		}

		/// <summary>
		/// Splits edge through the editor. When that yields a chain, it places each dummy at the
		/// layer and gap of the matching path item; a dummy is the source of a chain edge, and the
		/// edge at FirstCell is skipped. The chain and the path are both walked from LastCell, so
		/// the path must hold at least one item per dummy.
		/// </summary>
		private void PositionDummyNodes(Edge edge, ObjectLinkedList path)
		{
			EdgeList2 chain = this.editor.SplitEdge(edge);
			if (chain != null)
			{
				ChainLink pathCell = path.LastCell;
				for (ChainLink cell = chain.LastCell; cell != chain.FirstCell; cell = cell.GetNext())
				{
					Vertex dummy = ((Edge) cell.Info).Source;
					QueueItem item = (QueueItem) pathCell.Info;
					this.InsertNodeAt(dummy, item.Layer, item.Position);
					pathCell = pathCell.GetNext();
				}
			}
		}
		
		private ObjectLinkedList RouteToLayer(Edge edge, Vertex node, int layer)
		{
			++this.stamp;
			QueueItem start = this.CreateItem(edge, node);
			this.Enqueue(start, 0);
			for (int position = 0; position < this.layerLists[layer].Count + 1; ++position)
			{
				QueueItem slot = this.GetItem(layer, position);
				slot.Flags = (sbyte) 24;
			}
			start.Flags = start.Layer < layer ? (sbyte) 2 : (sbyte) 1;
			QueueItem reached = this.RunSearch(1);
			return this.BuildPath(reached);
		}
		
		/// <summary>
		/// Searches one path from from to to. Every gap of the target's layer is Blocked and is not
		/// a target, so the search can only finish at the target item itself, which ExpandToLayer
		/// prices with CountCrossingsToTarget. The start expands only toward the target's layer.
		/// </summary>
		private ObjectLinkedList RouteBetween(Edge edge, Vertex from, Vertex to)
		{
			++this.stamp;
			QueueItem start = this.CreateItem(edge, from);
			QueueItem target = this.GetTargetItem(edge, to);
			int targetLayer = target.Layer;
			for (int position = 0; position < this.layerLists[targetLayer].Count + 1; ++position)
			{
				QueueItem slot = this.GetItem(targetLayer, position);
				slot.Flags = (sbyte) 8;
			}
			start.Flags = targetLayer < start.Layer ? (sbyte) 1 : (sbyte) 2;
			this.Enqueue(start, 0);
			this.RunSearch(1);
			return this.BuildPath(target);
		}
		
		/// <summary>
		/// Puts node into layer at gap position, renumbering the following nodes in positionMap and
		/// keeping cellMap in step. It first ensures room for Count+2 items, enough for one extra
		/// gap. A position at or past the end appends. Otherwise it walks back from the last node,
		/// raising each index by one and copying gap count-1's arc costs into gap count. Example:
		/// inserting at 1 into [A,B,C] moves C to 3 and B to 2, and copies gap 2 into 3 and gap 1
		/// into 2. Both gaps around the new node then carry old gap 1's arcs.
		/// </summary>
		private void InsertNodeAt(Vertex node, int layer, int position)
		{
			ObjectLinkedList list = this.layerLists[layer];
			int count = list.Count;
			if (this.items[layer].Length < list.Count + 2)
				this.GrowItems(layer, list.Count + 2);
			QueueItem[] layerItems = this.items[layer];
			if (position >= count)
			{
				this.cellMap.SetObject((object) node, list.AddLast(node));
				this.positionMap.SetInt((object) node, count);
			}
			else
			{
				ChainLink cell = list.LastCell;
				while (position < count)
				{
					this.positionMap.SetInt(cell.Info, count);
					if (count > 0 && layerItems[count - 1] != null)
					{
						QueueItem previous = layerItems[count - 1];
						QueueItem current = this.GetItem(layer, count);
						current.UpperCost = previous.UpperCost;
						current.LowerCost = previous.LowerCost;
					}
					--count;
					cell = cell.GetNext();
				}
				if (cell == null)
					this.cellMap.SetObject((object) node, list.AddFirst(node));
				else
					this.cellMap.SetObject((object) node, list.InsertBefore(node, cell));
				this.positionMap.SetInt((object) node, position);
			}
		}
		
		/// <summary>
		/// Returns an item that stands for node as a search goal, stored in its layer's array after
		/// the gap slots so ExpandToLayer can find it. It scans from Count+1 past items already
		/// stamped for this search. It reuses the first stale item, or creates a new one there and
		/// grows the array if needed. The item gets Cost int.MaxValue, TargetReached plus Blocked,
		/// the node's current position, and, when an edge is given, the port constraint of that
		/// edge's end at node.
		/// </summary>
		private QueueItem GetTargetItem(Edge edge, Vertex node)
		{
			int layer = this.nodeLookup.GetNodeInfo(node).Layer;
			int index = this.layerLists[layer].Count + 1;
			QueueItem[] layerItems = this.items[layer];
			for (; index < layerItems.Length; ++index)
			{
				if (layerItems[index] == null)
					break;
				if (layerItems[index].Stamp != this.stamp)
					break;
			}
			if (index < layerItems.Length && layerItems[index] != null)
			{
				QueueItem item = layerItems[index];
				item.Reset();
				item.Node = node;
				item.Stamp = this.stamp;
				item.Layer = layer;
				item.Position = this.positionMap.GetIntValue((object) node);
				item.Cost = int.MaxValue;
				item.Flags = (sbyte) 24;
				if (edge != null && this.usePorts)
					item.Ports = edge.Source == node ? this.nodeLookup.GetEdgeInfo(edge).SourcePortConstraint : this.nodeLookup.GetEdgeInfo(edge).TargetPortConstraint;
				return item;
			}
			QueueItem newItem = this.CreateItem((Edge) null, node);
			newItem.Stamp = this.stamp;
			newItem.Cost = int.MaxValue;
			newItem.Flags = (sbyte) 24;
			if (index >= layerItems.Length)
				this.GrowItems(layer, index + 3);
			this.items[layer][index] = newItem;
			if (edge != null && this.usePorts)
				newItem.Ports = edge.Source == node ? this.nodeLookup.GetEdgeInfo(edge).SourcePortConstraint : this.nodeLookup.GetEdgeInfo(edge).TargetPortConstraint;
			return newItem;
		}
		
		private void GrowItems(int layer, int size)
		{
			// Allocates twice the requested size so growth stays rare; existing items keep their
			// indices.
			QueueItem[] grown = new QueueItem[size * 2];
			Array.Copy((Array) this.items[layer], 0, (Array) grown, 0, this.items[layer].Length);
			this.items[layer] = grown;
		}
		
		/// <summary>
		/// Turns a finished search into the list of gap slots an edge passes through, walking
		/// Predecessor links back from target, which must have a predecessor. The start item and a
		/// node item at the target are left out. A node item in the middle, or a slot from an older
		/// stamp, throws InvalidOperationException. Slots are prepended when the target lies in a
		/// later layer and appended otherwise, so the list always runs from the earliest layer to
		/// the latest.
		/// </summary>
		private ObjectLinkedList BuildPath(QueueItem target)
		{
			bool downwards = target.Layer > target.Predecessor.Layer;
			ObjectLinkedList path = new ObjectLinkedList();
			if (target.Node == null)
			{
				if (target.Stamp != this.stamp)
					throw new System.InvalidOperationException();
				if (downwards)
					path.AddFirst((object) target);
				else
					path.AddLast((object) target);
			}
			QueueItem item = target.Predecessor;
			while (item != null)
			{
				if (item.Predecessor != null)
				{
					if (item.Stamp != this.stamp)
						throw new System.InvalidOperationException();
					if (item.Node == null)
					{
						if (downwards)
							path.AddFirst((object) item);
						else
							path.AddLast((object) item);
						item = item.Predecessor;
						if (item.Stamp != this.stamp)
							throw new System.InvalidOperationException();
					}
					else
						throw new System.InvalidOperationException();
				}
				else
					break;
			}
			return path;
		}
		
		/// <summary>
		/// Dequeues items in cost order until targetCount items flagged TargetReached have come
		/// out, then clears the queue and returns the last of them. A Blocked item is counted but
		/// never expanded. Otherwise ExpandSame moves sideways, ExpandDown moves to the next layer
		/// and ExpandUp to the previous one. If the queue runs dry first, it throws
		/// InvalidOperationException.
		/// </summary>
		private QueueItem RunSearch(int targetCount)
		{
			while (!this.IsQueueEmpty())
			{
				QueueItem item = this.DequeueMin();
				if (((int) item.Flags & 16) == 16)
				{
					--targetCount;
					if (targetCount <= 0)
					{
						this.queue.Clear();
						return item;
					}
				}
				if (((int) item.Flags & 8) != 8)
				{
					if (((int) item.Flags & 4) == 4)
						this.ExpandWithinLayer(item);
					if (((int) item.Flags & 2) == 2)
						this.ExpandToLayer(item, item.Layer + 1);
					if (((int) item.Flags & 1) == 1)
						this.ExpandToLayer(item, item.Layer - 1);
				}
			}
			if (targetCount > 0)
				throw new System.InvalidOperationException("Could not find route to " + (object) targetCount + " items!");
			return (QueueItem) null;
		}
		
		/// <summary>
		/// Counts the edges between target's layer and item's layer that a segment from item to
		/// target's node would cross, and adds item's same-layer arc cost on that side. It uses
		/// out-edges of the target layer's nodes when that layer comes first, and in-edges
		/// otherwise. Nodes before the target contribute, through crossings plus balance, one per
		/// edge ending right of item. Nodes after the target add one per edge ending left of it.
		/// Example: item at 3, a node before the target with an edge to 5 and one after with an
		/// edge to 1 give 1 + 1 = 2. Target's node must be in its layer list.
		/// </summary>
		private int CountCrossingsToTarget(QueueItem item, QueueItem target)
		{
			int layer = target.Layer;
			bool upwards = layer < item.Layer;
			int position = item.Position;
			int crossings = 0;
			int balance = 0;
			ChainLink cell = this.layerLists[layer].FirstCell;
			while (cell.Info != (object) target.Node)
			{
				if (upwards)
				{
					for (Edge edge = ((Vertex) cell.Info).FirstOutEdge; edge != null; edge = edge.NextOutEdge)
						if (this.positionMap.GetIntValue((object) edge.Target) < position)
						{
							++crossings;
							--balance;
						}
						else
							++balance;
				}
				else
				{
					for (Edge edge = ((Vertex) cell.Info).FirstInEdge; edge != null; edge = edge.NextInEdge)
						if (this.positionMap.GetIntValue((object) edge.Source) < position)
						{
							++crossings;
							--balance;
						}
						else
							++balance;
				}
				cell = cell.GetPrevious();
			}
			if (this.usePorts)
			{
				if (upwards)
				{
					for (Edge edge = ((Vertex) cell.Info).FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						if (this.GetPortPenalty(edge.Source, edge, item.Position, target.Ports) != 0)
							++crossings;
					}
				}
				else
				{
					for (Edge edge = ((Vertex) cell.Info).FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						if (this.GetPortPenalty(edge.Target, edge, item.Position, target.Ports) != 0)
							++crossings;
					}
				}
			}
			cell = cell.GetPrevious();
			while (cell != null)
			{
				if (upwards)
				{
					for (Edge edge = ((Vertex) cell.Info).FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						if (this.positionMap.GetIntValue((object) edge.Target) < position)
							++crossings;
					}
				}
				else
				{
					for (Edge edge = ((Vertex) cell.Info).FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						if (this.positionMap.GetIntValue((object) edge.Source) < position)
							++crossings;
					}
				}
				cell = cell.GetPrevious();
			}
			return crossings + balance + (upwards ? item.UpperCost : item.LowerCost);
		}
		
		private int GetPortPenalty(Vertex node, Edge edge, int position, PortSide side)
		{
			bool isSource = node == edge.Source;
			int otherPosition = this.positionMap.GetIntValue((object) (isSource ? edge.Target : edge.Source));
			int offset = position == otherPosition ? -1 : position - otherPosition;
			if (isSource)
				side = this.nodeLookup.GetEdgeInfo(edge).SourcePortConstraint;
			else
				side = this.nodeLookup.GetEdgeInfo(edge).TargetPortConstraint;
			return 0;
		}
		
		/// <summary>
		/// Relaxes every gap of the neighbouring layer, plus any target items stamped for this
		/// search. Each is charged item's cost, plus the number of edges between the two layers the
		/// new segment would cross, plus same-layer arc costs. Going up adds item.UpperCost and the
		/// target's LowerCost; going down adds the reverse. Layers outside the item arrays are
		/// ignored.
		/// </summary>
		private void ExpandToLayer(QueueItem item, int layer)
		{
			if (layer < 0 || layer >= this.items.Length)
				return;
			bool upwards = layer < item.Layer;
			int first = 0;
			int position = item.Position;
			this.GetItem(layer, 0).Offset = 0;
			int slot = first + 1;
			int crossings = 0;
			int balance = 0;
			ChainLink cell = this.layerLists[layer].FirstCell;
			while (cell != null)
			{
				if (upwards)
				{
					for (Edge edge = ((Vertex) cell.Info).FirstOutEdge; edge != null; edge = edge.NextOutEdge)
					{
						// An edge ending exactly at item's position counts as right of a gap item,
						// because that node lies after the gap. For a node item it is ignored,
						// since it is that node's own edge.
						int delta = this.positionMap.GetIntValue((object) edge.Target) - position;
						if (delta < 0)
						{
							++crossings;
							--balance;
						}
						else if (delta > 0 || item.Node == null)
							++balance;
					}
				}
				else
				{
					for (Edge edge = ((Vertex) cell.Info).FirstInEdge; edge != null; edge = edge.NextInEdge)
					{
						int delta = this.positionMap.GetIntValue((object) edge.Source) - position;
						if (delta < 0)
						{
							++crossings;
							--balance;
						}
						else if (delta > 0 || item.Node == null)
							++balance;
					}
				}
				// The Offset of gap k is the balance after the first k nodes: passing an edge that
				// ends left of item removes a crossing, one that ends right adds one, and
				// crossings holds gap 0's total. Example: item at 3, node U0 with an edge to 5 and
				// node U1 with an edge to 1. Then crossings is 1 and the Offsets are 0, 1, 0, so
				// gaps 0, 1, 2 cost 1, 2, 1 before arc costs.
				this.GetItem(layer, slot).Offset = balance;
				cell = cell.GetPrevious();
				++slot;
			}
			int count = this.layerLists[layer].Count;
			int index = first;
			while (index <= count)
			{
				QueueItem target;
				if (upwards)
				{
					target = this.GetItem(layer, index);
					target.Offset += crossings;
					this.Relax(item, target, target.Offset + item.Cost + item.UpperCost + target.LowerCost);
				}
				else
				{
					target = this.GetItem(layer, index);
					target.Offset += crossings;
					this.Relax(item, target, target.Offset + item.Cost + item.LowerCost + target.UpperCost);
				}
				++index;
			}
			// Target items follow the gap slots; the scan stops at the first empty or stale entry,
			// the same rule GetTargetItem uses when filling them.
			QueueItem[] layerItems = this.items[layer];
			int extra = count + 1;
			while (extra < layerItems.Length)
			{
				if (layerItems[extra] == null)
					break;
				if (layerItems[extra].Stamp != this.stamp)
					break;
				QueueItem target = layerItems[extra];
				int cost = this.CountCrossingsToTarget(item, target);
				this.Relax(item, target, item.Cost + cost);
				++extra;
			}
		}
		
		/// <summary>
		/// Decrease-key step. A queued item takes a cheaper cost and this predecessor, a closed
		/// item is left alone, and a new item is queued at the given cost. A new item that still
		/// allows both ExpandUp and ExpandDown, which is the default after Reset, is narrowed to
		/// the travel direction. It gets ExpandDown when it lies in a later layer than from,
		/// ExpandUp when earlier, and from's up/down bits in the same layer. Other bits are kept,
		/// so paths keep heading away from the start.
		/// </summary>
		private void Relax(QueueItem from, QueueItem to, int cost)
		{
			if (this.IsQueued(to))
			{
				if (cost < to.Cost)
				{
					this.DecreaseCost(to, cost);
					to.Predecessor = from;
				}
			}
			else
			{
				if (to.State == (sbyte) 2)
					return;
				this.Enqueue(to, cost);
				if (((int) to.Flags & 3) == 3)
				{
					to.Flags &= (sbyte) -4;
					int layerDelta = to.Layer - from.Layer;
					QueueItem item = to;
					sbyte flags = to.Flags;
					int direction;
					if (layerDelta >= 0)
						direction = layerDelta <= 0 ? (int) from.Flags & 3 : 2;
					else
						direction = 1;
					item.Flags = (sbyte) ((int) flags | direction);
				}
				to.Predecessor = from;
			}
		}
		
		private bool IsQueueEmpty()
		{
			return this.queue.Empty;
		}
		
		private bool IsQueued(QueueItem item)
		{
			return this.queue.Contains((object) item);
		}

		/// <summary>
		/// Stamps the item into the current search and marks it StateQueued at the given cost.
		/// </summary>
		private QueueItem Enqueue(QueueItem item, int cost)
		{
			this.queue.Add((object) item, cost);
			item.Stamp = this.stamp;
			item.State = (sbyte) 1;
			item.Cost = cost;
			return item;
		}
		
		private QueueItem DecreaseCost(QueueItem item, int cost)
		{
			item.Cost = cost;
			this.queue.DecreasePriority((object) item, cost);
			return item;
		}

		/// <summary>
		/// Dequeued items become StateClosed, which Relax uses to keep them closed until a new
		/// stamp resets them.
		/// </summary>
		private QueueItem DequeueMin()
		{
			QueueItem item = (QueueItem) this.queue.Dequeue();
			item.State = (sbyte) 2;
			return item;
		}
		
		/// <summary>
		/// Returns the gap slot at layer and position. It creates the slot on first use, or resets
		/// it when its stamp is older. Reset keeps Score, UpperCost, LowerCost and Layer, so
		/// accumulated scores and same-layer arc costs survive a new stamp.
		/// </summary>
		private QueueItem GetItem(int layer, int position)
		{
			QueueItem item = this.items[layer][position];
			if (item == null)
			{
				item = new QueueItem();
				item.Reset();
				item.Layer = layer;
				item.Position = position;
				item.Stamp = this.stamp;
				this.items[layer][position] = item;
			}
			else if (item.Stamp != this.stamp)
			{
				item.Reset();
				item.Position = position;
				item.Stamp = this.stamp;
			}
			return item;
		}

		/// <summary>
		/// Builds a standalone item for a node, outside the item arrays, at the node's current
		/// layer and position. When an edge is given, it takes the port constraint of that edge's
		/// end at node.
		/// </summary>
		private QueueItem CreateItem(Edge edge, Vertex node)
		{
			QueueItem item = new QueueItem();
			item.Reset();
			item.Node = node;
			item.Position = this.positionMap.GetIntValue((object) node);
			item.Layer = this.nodeLookup.GetNodeInfo(node).Layer;
			item.Stamp = this.stamp;
			if (edge != null && this.usePorts)
				item.Ports = edge.Source == node ? this.nodeLookup.GetEdgeInfo(edge).SourcePortConstraint : this.nodeLookup.GetEdgeInfo(edge).TargetPortConstraint;
			return item;
		}

		/// <summary>
		/// These accessors return null for every argument.
		/// </summary>
		public virtual object GetLayerTag(int layer)
		{
			return null;
		}

		public virtual object GetNodeTag(int node)
		{
			return null;
		}

		public virtual object GetEdgeTag(int source, int target)
		{
			return null;
		}

		public virtual object GetGraphTag()
		{
			return null;
		}

		public virtual object GetSettingsTag()
		{
			return null;
		}
		
		/// <summary>
		/// One search node: a gap slot, a start item for a node, or a target item for a node. Flags
		/// combine the expand bits (1 toward the previous layer, 2 toward the next, 4 sideways)
		/// with Blocked, which stops expansion, and TargetReached, which makes RunSearch count the
		/// item. Cost is the search distance and Score a total kept across stamps. Offset is
		/// scratch space for ExpandToLayer, and UpperCost and LowerCost count the same-layer arcs
		/// over a gap.
		/// </summary>
		internal sealed class QueueItem
		{
			internal const sbyte ExpandUp = (sbyte) 1;
			internal const sbyte ExpandDown = (sbyte) 2;
			internal const sbyte ExpandSame = (sbyte) 4;
			internal const sbyte ExpandBoth = (sbyte) 3;
			internal const sbyte ExpandAll = (sbyte) 7;
			internal const sbyte Blocked = (sbyte) 8;
			internal const sbyte TargetReached = (sbyte) 16;
			internal const sbyte StateNew = (sbyte) 0;
			internal const sbyte StateQueued = (sbyte) 1;
			internal const sbyte StateClosed = (sbyte) 2;
			internal sbyte Flags = (sbyte) 3;
			internal int Stamp;
			internal sbyte State;
			internal int UpperCost;
			internal int LowerCost;
			internal int Layer;
			internal int Position;
			internal Vertex Node;
			internal PortSide Ports;
			internal int Offset;
			internal int Cost;
			internal int Score;
			internal QueueItem Predecessor;
			internal object Payload;

			/// <summary>
			/// Clears the search state but leaves Stamp, Layer, Position, Score, UpperCost and
			/// LowerCost for the caller to keep or overwrite.
			/// </summary>
			public void Reset()
			{
				this.Node = (Vertex) null;
				this.Cost = int.MaxValue;
				this.State = (sbyte) 0;
				this.Predecessor = (QueueItem) null;
				this.Flags = (sbyte) 3;
				this.Offset = 0;
				this.Ports = (PortSide) null;
				this.Payload = (object) null;
			}

			public override string ToString()
			{
				return "QueueItem [" + (object) this.Layer + ":" + (object) this.Position + "] costs: " + (object) this.Cost + " score: " + (object) this.Score;
			}
		}
        
		internal sealed class RouteModes
		{
			internal const int Forward = 1;
			internal const int Backward = 2;
			internal int CurrentMode;
		}
		
		/// <summary>
		/// Passed to the priority queue as its data accessor and setter. Object values are kept in
		/// QueueItem.Payload, while the bool, double and int getters return fixed defaults and
		/// their setters do nothing. Keys must therefore be QueueItem instances.
		/// </summary>
		internal sealed class NullDataMap : ITypedAccessor, IPropertySetter
		{
			public object GetValue(object key)
			{
				return ((QueueItem) key).Payload;
			}
			
			public bool GetBoolValue(object key)
			{
				return false;
			}
			
			public double GetDoubleValue(object key)
			{
				return 0.0;
			}
			
			public int GetIntValue(object key)
			{
				return 0;
			}
			
			public void SetValue(object key, object value)
			{
				((QueueItem) key).Payload = value;
			}
			
			public void SetFlag(object key, bool value)
			{
			}
			
			public void SetWeight(object key, double value)
			{
			}
			
			public void SetIndex(object key, int value)
			{
			}
		}
		
		/// <summary>
		/// Orders a placed node's edges for dummy insertion. Edges with a search target come first,
		/// and among them edges reaching an earlier layer come before those reaching a later one.
		/// Within a side, edges compare their path positions layer by layer outward from the node:
		/// at the first difference the larger position goes first, and a path that is a prefix of
		/// another goes first. Each edge's path is computed once and cached.
		/// </summary>
		internal sealed class CrossingComparer : IComparer
		{
			private readonly IMap pathCache;
			private readonly Vertex node;
			private readonly IMap targets;
			private readonly int layer;
			private readonly NodeInsertionRouter router;
			
			internal CrossingComparer(NodeInsertionRouter router, Vertex node, int layer, IMap targets)
			{
				this.router = router;
				this.pathCache = (IMap) new HashMap();
				this.targets = targets;
				this.layer = layer;
				this.node = node;
			}
			
			int IComparer.Compare(object x, object y)
			{
				Edge firstEdge = (Edge) x;
				Edge secondEdge = (Edge) y;
				Vertex firstOther = firstEdge.GetOpposite(this.node);
				Vertex secondOther = secondEdge.GetOpposite(this.node);
				QueueItem firstTarget = (QueueItem) this.targets.Get((object) firstOther);
				QueueItem secondTarget = (QueueItem) this.targets.Get((object) secondOther);
				if (firstTarget == null)
				{
					if (secondTarget == null)
						return 0;
					return 1;
				}
				if (secondTarget == null)
					return -1;
				bool firstAbove = firstTarget.Layer < this.layer;
				bool secondAbove = secondTarget.Layer < this.layer;
				if (secondAbove != firstAbove)
				{
					if (!firstAbove)
						return 1;
					return -1;
				}
				int[] firstPath = (int[]) this.pathCache.Get((object) firstEdge);
				if (firstPath == null)
					this.pathCache.Put((object) firstEdge, (object) (firstPath = this.GetPathPositions(firstEdge)));
				int[] secondPath = (int[]) this.pathCache.Get((object) secondEdge);
				if (secondPath == null)
					this.pathCache.Put((object) secondEdge, (object) (secondPath = this.GetPathPositions(secondEdge)));
				int index;
				for (index = 0; index < firstPath.Length; ++index)
				{
					if (index >= secondPath.Length)
						break;
					if (firstPath[index] != secondPath[index])
						break;
				}
				if (index < firstPath.Length)
				{
					if (index < secondPath.Length)
						return secondPath[index] - firstPath[index];
					return 1;
				}
				if (index < secondPath.Length)
					return -1;
				return 0;
			}
			
			/// <summary>
			/// Collects the Position of each item on the edge's path, filling the array from its
			/// last index backward, starting at the target and stepping through Predecessor until
			/// the start, which is left out. When the path has one item per layer crossed, index 0
			/// is the slot next to the node.
			/// </summary>
			private int[] GetPathPositions(Edge edge)
			{
				Vertex other = edge.GetOpposite(this.node);
				int span = System.Math.Abs(this.router.nodeLookup.GetNodeInfo(this.node).Layer - this.router.nodeLookup.GetNodeInfo(other).Layer);
				int[] positions = new int[span];
				QueueItem item = (QueueItem) this.targets.Get((object) edge.GetOpposite(this.node));
				int index = positions.Length - 1;
				while (item.Predecessor != null)
				{
					positions[index] = item.Position;
					item = item.Predecessor;
					--index;
				}
				return positions;
			}
		}
	}
}
