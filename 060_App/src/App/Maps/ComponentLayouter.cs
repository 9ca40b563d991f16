/*
 * Lays out each connected part of a graph on its own and then arranges the finished parts next to
 * each other. Apply takes every edge and node out of the graph and puts back one component at a
 * time, so the core layout step and the bounds queries see only that component. The positions and
 * sizes it records go into the shared components array. All elements are then restored, and
 * ArrangeComponentBoxes places the padded boxes in one of several ways: shifted back to their old
 * centres, packed, in a row, in a column, or fitted together as cell grids. Each component is then
 * moved with MoveComponent. The components array is filled only while Apply runs; the comparers
 * read it, and it is cleared in a finally block.
 */
using System;
using System.Text;
using System.Collections;
using GraphLayout;
using App.Geometry;
using GraphAlgorithms;
using Algorithms;
using Geometry;
using Collections;
using App.Layout;
using Ranking;
using zaldaNia.yFiles.Util;

namespace App.Maps
{
	/// <summary>
	/// A layout stage that wraps a core layout step. TryApply and Apply both take the graph apart
	/// by component and rebuild it before they return.
	/// </summary>
	internal class ComponentLayouter : LayoutStageBase
	{
		/// <summary>
		/// The ratio preferredWidth / preferredHeight is the target aspect ratio for packing and
		/// for the non-radial grid search. A height of zero makes that ratio infinite, or NaN when
		/// the width is also zero.
		/// </summary>
		private double preferredWidth;
		private double preferredHeight;
		/// <summary>
		/// Only componentSpacing has an initializer, so gridSpacing starts at 0.0, and a value of
		/// zero or less turns off snapping to the grid.
		/// </summary>
		private double gridSpacing , componentSpacing = 45.0;
		private bool groupingActive = true;
		private bool componentArrangement = true; 
		/// <summary>
		/// The low five bits choose the arrangement mode. Bit 32 keeps original centres or sorts by
		/// centre, and bit 64 shuffles the boxes in mode 0. The default of 1 reaches the default
		/// case, which packs the rectangles.
		/// </summary>
		private sbyte style = 1;

		/// <summary>
		/// Node data keys. LayoutNodeKey gives a bool per node: when that provider exists, only
		/// components with at least one true node go through the core layout. GivenComponentIdKey
		/// gives an id object per node and replaces the connected components.
		/// </summary>
		public static readonly object LayoutNodeKey = "y.layout.ComponentLayouter.LAYOUT_NODE_DPKEY";
		public static readonly object GivenComponentIdKey = "y.layout.ComponentLayouter.GIVEN_COMPONENT_ID_DPKEY";
		
		private bool considerLabels = true;
		/// <summary>
		/// Indexed by component id, set at the start of Apply and set to null in its finally block.
		/// CenterXComparer and CenterYComparer read it through their owner reference.
		/// </summary>
		private ComponentInfo[] components;

		/// <summary>
		/// Chains to the parameterless constructor so the default preferred size of 400 by 400 is
		/// still set.
		/// </summary>
		public ComponentLayouter(ILayoutStep coreLayouter) : this()
		{
			this.CoreLayouter = coreLayouter;
		}

		public ComponentLayouter()
		{
			this.SetPreferredSize(400.0, 400.0);
		}

		/// <summary>
		/// No checks are made here; both values are used only as the numerator and denominator of
		/// the aspect ratio.
		/// </summary>
		public virtual void SetPreferredSize(double width, double height)
		{
			this.preferredWidth = width;
			this.preferredHeight = height;
		}

		/// <summary>
		/// Builds a new Extent on every read, so changing the result does not change the stored
		/// size.
		/// </summary>
		public virtual Extent PreferredLayoutSize
		{
			get
			{
				return new Extent(this.preferredWidth, this.preferredHeight);
			}
		}

		/// <summary>
		/// Checks that the core step can handle each component alone. It removes the whole graph,
		/// puts back one flagged component, asks CanLayoutCore, and removes that component again.
		/// An empty graph or a missing core step returns true without any checks.
		/// </summary>
		public override bool TryApply(LayoutGraph graph)
		{
			if(graph.Empty)
			{
				return true; 
			}
			else
			{ 
				if(this.CoreLayouter != null)
				{
					bool canLayout = true;

					// This temporary node map holds the component id of each node. It is handed
					// back to the graph through RegisterNodeMap before the method returns.
					IMutableStore componentIds = graph.CreateNodeMap();   
					int componentCount = this.CountComponents(graph, componentIds);
 
					IObjectList[] nodeLists = new ObjectList[componentCount];
					IObjectList[] edgeLists = new ObjectList[componentCount];
					bool[] layoutFlags = new bool[componentCount];
					// Starting list sizes use integer division with a floor of 15. For example,
					// 100 nodes in 4 components gives 25, while 20 nodes in 4 components gives 15.
					int nodeCapacity = Math.Max(15, graph.NodeCount / componentCount);
					int edgeCapacity = Math.Max(15, graph.EdgeCount / componentCount);
					ITypedAccessor layoutNodes = graph.GetDataProvider(ComponentLayouter.LayoutNodeKey);
					for(int m=0; m<componentCount; m++)
					{
						nodeLists[m] = new ObjectList(nodeCapacity);
						edgeLists[m] = new ObjectList(edgeCapacity);
						// When there is no LayoutNodeKey provider, every component starts flagged.
						// Otherwise a component is flagged only once one of its nodes reports
						// true.
						layoutFlags[m] = layoutNodes == null;
					}

					IEdgeCursor edgeCursor = graph.GetEdgeCursor();
					while(edgeCursor.IsValid)
					{
						Edge edge = edgeCursor.Edge;
						// An edge goes to its source node's component. With given ids, an edge
						// between two groups therefore stays with its source's group.
						edgeLists[componentIds.GetIntValue(edge.Source)].Add(edge);
						// All edges are taken out before any node, so no node is removed while
						// edges are still attached to it in the graph.
						graph.RemoveEdgeSilently(edge);
						edgeCursor.Advance();
					}	

					INodeCursor nodeCursor = graph.GetNodeCursor();
					while(nodeCursor.IsValid)
					{
						Vertex node = nodeCursor.Node;
						nodeLists[componentIds.GetIntValue(node)].Add(node);
						graph.RemoveNodeSilently(nodeCursor.Node);
						if(layoutNodes != null && layoutNodes.GetBoolValue(node))
						{
							layoutFlags[componentIds.GetIntValue(node)] = true;
						}
						nodeCursor.Advance();
					}

					int component;
					for(component=0; component < componentCount; component++)
					{		  
						// Unflagged components are never shown to CanLayoutCore.
						if(layoutFlags[component])
						{
							int nodeIndex = nodeLists[component].Count - 1;
							while(nodeIndex >= 0)
							{
								graph.AddNodeSilently((Vertex)nodeLists[component].GetElementAt(nodeIndex));
								nodeIndex--;
							}
							for(int k = edgeLists[component].Count - 1; k >= 0; k--)
							{
								graph.AddEdgeSilently((Edge)edgeLists[component].GetElementAt(k));
							}
							// At this point the graph holds only this component, so the check sees
							// it in isolation.
							canLayout = this.CanLayoutCore(graph);
							for(int i = edgeLists[component].Count - 1; i >= 0; i--)
							{
								graph.RemoveEdgeSilently((Edge)edgeLists[component].GetElementAt(i));
							}
							for(int j = nodeLists[component].Count - 1; j >= 0; j--)
							{
								graph.RemoveNodeSilently((Vertex)nodeLists[component].GetElementAt(j));
							}
							// The first component that fails ends the checks and makes false the
							// result. Every component is still restored by the loop below.
							if (!canLayout)
							{
								break;
							}
						}
					}

					// Every component is put back, whether or not it was checked, so the graph
					// ends with the same nodes and edges it started with.
					for(int n=0; n<componentCount; n++)
					{
						int nodeIndex = nodeLists[n].Count - 1;
						while(nodeIndex >= 0)
						{
							graph.AddNodeSilently((Vertex)nodeLists[n].GetElementAt(nodeIndex));
							nodeIndex--;
						}
							
						for(int edgeIndex = edgeLists[n].Count - 1; edgeIndex >= 0; edgeIndex--)
						{
							graph.AddEdgeSilently((Edge)edgeLists[n].GetElementAt(edgeIndex));
						}
					}	

					graph.RegisterNodeMap(componentIds);	 
					return canLayout;
				}
				return true;
			}
		}
		
		/// <summary>
		/// Writes ids 0 to count-1 into componentIds and returns the count. Without given ids it
		/// uses connected components. With given ids, nodes are grouped by id, and the null key
		/// collects nodes that have no id.
		/// </summary>
		protected virtual int CountComponents(LayoutGraph graph, IMutableStore componentIds)
		{
			ITypedAccessor givenIds = graph.GetDataProvider(ComponentLayouter.GivenComponentIdKey);
	
			if(givenIds != null)
			{	 
				IMap map = new HashMap();
				// The null key is seeded ahead of time, so nodes without an id are added to this
				// list and the list read back at the null key is never null.
				map.Put(null, new ObjectList());
				INodeCursor nodeCursor = graph.GetNodeCursor();
				while(nodeCursor.IsValid)
				{
					object id = givenIds.GetValue(nodeCursor.Node);
					IObjectList group = (IObjectList)map.Get(id);
					if(group == null)
					{
						group = new ObjectList();
						map.Put(id, group);
					}
					group.Add(nodeCursor.Node);
					nodeCursor.Advance();
				}
				IObjectList unassigned = (IObjectList)map.Get(null);
				map.Remove(null);
	  
				// Every node has an id. With fewer than two distinct ids, the whole graph is one
				// component with id 0 and the count is 1.
				if(unassigned.Count == 0)
				{
					if(map.Size() < 2)
					{
						INodeCursor allNodes = graph.GetNodeCursor();
						while(allNodes.IsValid)
						{
							componentIds.SetInt(allNodes.Node, 0);
							allNodes.Advance();
						}
					} 
					else 
					{
						object[] arr = (object[])map.GetValues().CopyToTypedArray(new object[map.Size()]);

						// Each group's index after sorting becomes the component id of all its
						// nodes.
						ArraySorter.Sort(arr);
	 
						for(int j=0; j<arr.Length; j++)
						{
							object key = arr[j];
							IObjectList group = (IObjectList)map.Get(key);
							
							IObjectIterator handle = group.GetIterator();
							while(handle.HasNext)
							{
								Vertex node = (Vertex)handle.Next();
								componentIds.SetInt(node, j);
							}	
						}	
						return arr.Length;
					}
					return 1; 
				}
				
				// A mix of nodes with ids and without ids. Connected components are computed
				// first, and each one that contains an id group takes that group's index. If
				// several groups meet in one component, the last group visited wins.
				if(!map.Empty)
				{
					int connectedCount = this.CountConnectedComponents(graph, componentIds);
					int[] componentMap = new int[connectedCount];
					for(int i=0; i<componentMap.Length; i++)
					{
						componentMap[i] = -1;
					}

					object[] arr1 = (object[])map.GetValues().CopyToTypedArray(new object[map.Size()]);
	 
					for(int j=0; j<arr1.Length; j++)
					{
						object key = arr1[j];
						IObjectList group = (IObjectList)map.Get(key);
						
						IObjectIterator handle = group.GetIterator();
						while(handle.HasNext)
						{
							componentMap[componentIds.GetIntValue((Vertex)handle.Next())] = j;
						}
					}

					// Connected components with no id node get new ids after the group indices.
					// For example, with groups A and B and three connected components where only
					// the middle one has no id, componentMap becomes [0, 2, 1] and the count
					// returned is 3.
					int nextId = arr1.Length;
					for(int index=0; index < componentMap.Length; index++)
					{
						int mapped = componentMap[index];
						if(mapped < 0)
						{
							componentMap[index] = nextId++;
						}
					}

					// Nodes without an id inherit the id mapped from their connected component.
					IObjectIterator handle1 = unassigned.GetIterator();
					while(handle1.HasNext)
					{
						Vertex node = (Vertex)handle1.Next();
						componentIds.SetInt(node,componentMap[componentIds.GetIntValue(node)]);
					}

					// Nodes with an id are then set back to their own group index. This overrides
					// the connected component id that CountConnectedComponents wrote for them.
					for(int j=0; j<arr1.Length; j++)
					{
						object key = arr1[j];
						IObjectList group = (IObjectList) map.Get(key);
						IObjectIterator handle = group.GetIterator();
						while(handle.HasNext)
						{
							Vertex node = (Vertex)handle.Next();
							componentIds.SetInt(node,j);
						}
					}

					return nextId;
				}	
				// All nodes lack ids, so the given ids add nothing and plain connected components
				// decide.
				return this.CountConnectedComponents(graph, componentIds);
			}

			return this.CountConnectedComponents(graph, componentIds);
		}

		/// <summary>
		/// When grouping is active and the graph is grouped, a temporary edge links each node to
		/// its parent. A group node and its members then end up in one component. Those edges are
		/// removed again after the ids have been assigned.
		/// </summary>
		private int CountConnectedComponents(LayoutGraph graph, IMutableStore componentIds)
		{
			if(this.GroupingActive && GroupTree.IsGrouped(graph))
			{
				ITypedAccessor nodeIds = graph.GetDataProvider(DataKeys.NodeIdDpKey);
				ITypedAccessor parentIds = graph.GetDataProvider(DataKeys.ParentNodeIdDpKey);
				IMap map = new HashMap();
				INodeCursor nodeCursor = graph.GetNodeCursor();
				for(; nodeCursor.IsValid; nodeCursor.Advance())
				{
					// Maps each node id to its node, so that parent ids can be turned into nodes
					// below.
					map.Put(nodeIds.GetValue(nodeCursor.Node),nodeCursor.Node);
				}
				EdgeList2 addedEdges = new EdgeList2();
				INodeCursor cursor3 = graph.GetNodeCursor();
				while(cursor3.IsValid)
				{
					Vertex node = cursor3.Node;
					object parentId = parentIds.GetValue(node);
					if(parentId != null)
					{
						Vertex parent = (Vertex)map.Get(parentId);
						// A parent id with no matching node adds no link.
						if(parent != null)
						{
							addedEdges.AddLast(graph.CreateEdge(node,parent));
						}
					 }
					cursor3.Advance();
				}
				// The count is taken while the helper edges are still in the graph, so they affect
				// the grouping. After that they are removed from the end of the list back to the
				// start.
				int count = ComponentAlgorithms.AssignComponents(graph, componentIds);
				while(addedEdges.Count > 0)
				{
					graph.RemoveEdge(addedEdges.RemoveLastEdge());
				}
				return count;
			}
			return ComponentAlgorithms.AssignComponents(graph, componentIds);
		}

		public override void Apply(LayoutGraph graph)
		{                              

			if(graph.Empty)
			{
				return;
			}
			// RegisterNodeMap in the finally block returns this per-node store even when the inner
			// layout throws. It also clears components so that the comparers cannot see stale
			// data.
			IMutableStore componentIds = graph.CreateNodeMap();  
			try
			{
				// When given ids exist, each edge whose end nodes carry different given ids is
				// passed to the mutator. RestoreGraph calls ProcessPending on the same mutator
				// after the arrangement.
				GraphMutator mutator = new GraphMutator(graph);
				ITypedAccessor givenIds = graph.GetDataProvider(GivenComponentIdKey);
				if(givenIds != null)
				{
					this.HideInterComponentEdges(mutator, graph, givenIds);
				}
				int componentCount = this.CountComponents(graph, componentIds);
				this.components = new ComponentInfo[componentCount];
				ITypedAccessor layoutNodes = graph.GetDataProvider(LayoutNodeKey);
				for(int m=0; m<componentCount; m++)
				{
					this.components[m] = new ComponentInfo();
					// Every component is marked for layout when no LayoutNodeKey provider exists.
					// Otherwise only components where one of their nodes reports true are marked.
					this.components[m].HasLayoutNode = layoutNodes == null;
				}

				// Same removal as in TryApply: edges grouped by source component first, then
				// nodes, leaving the graph empty.
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while(edgeCursor.IsValid)
				{
					Edge edge = edgeCursor.Edge;
					this.components[componentIds.GetIntValue(edge.Source)].Edges.Add(edge);
					graph.RemoveEdgeSilently(edge);
					edgeCursor.Advance();
				}
	  
				INodeCursor nodeCursor = graph.GetNodeCursor();
				while(nodeCursor.IsValid)
				{
					Vertex node = nodeCursor.Node;
					if(layoutNodes != null && layoutNodes.GetBoolValue(node))
					{
						this.components[componentIds.GetIntValue(node)].HasLayoutNode = true;
					}
					this.components[componentIds.GetIntValue(node)].Nodes.Add(node);
					graph.RemoveNodeSilently(nodeCursor.Node);
					nodeCursor.Advance();
				}
	  
				// Each component is put back alone. Its mean node centre before layout, its
				// bounds, the core layout, its bounds after layout and its padded box are
				// recorded, and then it is removed again before the next component.
				for(int m=0; m<componentCount; m++)
				{    
					ComponentInfo info = this.components[m];
					info.InitialCenter.pointX = 0.0;
					info.InitialCenter.pointY = 0.0;
					INodeCursor nodeCursor1 = info.Nodes.GetNodeCursor();
					while(nodeCursor1.IsValid)
					{
						info.InitialCenter.pointX += graph.GetCenterX(nodeCursor1.Node);
						info.InitialCenter.pointY += graph.GetCenterY(nodeCursor1.Node);
						graph.AddNodeSilently(nodeCursor1.Node);
						nodeCursor1.Advance();
					}
					// Turns the summed centres into a mean. For example, nodes centred at x = 0
					// and x = 100 give an initial centre x of 50.
					info.InitialCenter.pointX /= info.Nodes.Count;
					info.InitialCenter.pointY /= info.Nodes.Count;
					
					IEdgeCursor edgeSegmentCursor = info.Edges.GetCursor2();
					while(edgeSegmentCursor.IsValid)
					{
						graph.AddEdgeSilently(edgeSegmentCursor.Edge);
						edgeSegmentCursor.Advance();
					}
					// GetComponentBounds measures the whole graph, which here holds only this one
					// component.
					RectangleBase bounds = this.GetComponentBounds(graph);
					info.InitialBounds = new RectangleBase.FrameRectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					if(info.HasLayoutNode)
					{
						this.LayoutCore(graph);
					}
					bounds = this.GetComponentBounds(graph);
					info.LayoutBounds = new Rectangle2(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					info.ArrangedBounds = new RectangleBase.FrameRectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					// With a grid, the padded size is rounded up to whole grid steps plus one
					// extra step. For example, width 100, grid 20 and spacing 45 give 45 +
					// (ceil(101 / 20) + 1) * 20 = 185. Without a grid the padded width is 100 + 45
					// = 145.
					if(this.gridSpacing > 0.0)
					{
						double paddedWidth = this.componentSpacing + (Math.Ceiling((bounds.Width + 1.0) / this.gridSpacing) + 1.0) * this.gridSpacing;  
						double paddedHeight = this.componentSpacing + (Math.Ceiling((bounds.Height + 1.0) / this.gridSpacing) + 1.0) * this.gridSpacing;
						info.PaddedBounds.SetBounds(bounds.X,bounds.Y,paddedWidth,paddedHeight); 
					}
					else
					{
						info.PaddedBounds.SetBounds(bounds.X,bounds.Y,bounds.Width + this.componentSpacing,bounds.Height + this.componentSpacing);   
					}
					IEdgeCursor edgeSegmentCursor1 = info.Edges.GetCursor2();
					while(edgeSegmentCursor1.IsValid)
					{
						graph.RemoveEdgeSilently(edgeSegmentCursor1.Edge);
						edgeSegmentCursor1.Advance();
					}   
 
					// FinalCenter is the mean node centre after layout. Mode 0 uses the difference
					// from InitialCenter to move the box back.
					INodeCursor nodeCursor2 = info.Nodes.GetNodeCursor();
					while(nodeCursor2.IsValid)
					{
						info.FinalCenter.pointX += graph.GetCenterX(nodeCursor2.Node);
						info.FinalCenter.pointY += graph.GetCenterY(nodeCursor2.Node);
						graph.RemoveNodeSilently(nodeCursor2.Node);
						nodeCursor2.Advance();
					}
					info.FinalCenter.pointX /= info.Nodes.Count;
					info.FinalCenter.pointY /= info.Nodes.Count;
				}
	  
				// All components are put back together before arranging, so that moves and later
				// stages act on the full graph.
				for(int m=0; m<componentCount; m++)
				{
					INodeCursor nodeCursor4 = this.components[m].Nodes.GetNodeCursor();
					while(nodeCursor4.IsValid)
					{
						graph.AddNodeSilently(nodeCursor4.Node);
						nodeCursor4.Advance();
					}
					IEdgeCursor edgeCursor1 = this.components[m].Edges.GetCursor2();
					while(edgeCursor1.IsValid)
					{
						graph.AddEdgeSilently(edgeCursor1.Edge);
						edgeCursor1.Advance();
					}
				}
				// With arrangement turned off, every component keeps the position the core layout
				// gave it.
				if(this.componentArrangement)
				{
					NodeList[] nodeLists = new NodeList[componentCount];
					EdgeList2[] edgeLists = new EdgeList2[componentCount];
					Rectangle2[] layoutBounds = new Rectangle2[componentCount];
					RectangleBase.FrameRectangle[] boxes = new RectangleBase.FrameRectangle[componentCount];
					for(int k=0; k<componentCount; k++)
					{
						nodeLists[k] = this.components[k].Nodes;
						edgeLists[k] = this.components[k].Edges;
						layoutBounds[k] = this.components[k].LayoutBounds;
						// The boxes are the PaddedBounds objects themselves, so the arrangement
						// writes straight into each ComponentInfo.
						boxes[k] = this.components[k].PaddedBounds;
					}	
					this.ArrangeComponentBoxes(graph, nodeLists, edgeLists, layoutBounds, boxes);
				}
				if(givenIds != null)
				{
					// Runs after the arrangement, so the edges passed to the mutator never go into
					// the bounds or the grids.
					this.RestoreGraph(mutator);
				}
				Logger.TraceLine(this,"done !");
			} 
			finally
			{
				this.components = null;
				graph.RegisterNodeMap(componentIds);
			}
		}
		
		/// <summary>
		/// Returns the bounds of everything currently in the graph, including labels when
		/// ConsiderLabels is set. Apply calls it while only one component is present.
		/// </summary>
		protected virtual RectangleBase GetComponentBounds(LayoutGraph graph)
		{
			return LayoutUtilities.GetLabelsBounds(graph, graph.GetNodeCursor(), graph.GetEdgeCursor(), this.ConsiderLabels);
		}
		
		/// <summary>
		/// Passed to GetLabelsBounds, so it decides whether label areas count toward each
		/// component's measured and padded size.
		/// </summary>
		public virtual bool ConsiderLabels
		{
			get
			{
				return this.considerLabels;
			}
			set
			{
				this.considerLabels = value;
			}
		}
		
		/// <summary>
		/// Mode values 4 and up, taken from the low five bits of Style, hand off to
		/// PlaceComponentsOnGrid. Value 4 and anything above 7 use a filled, non-radial search; 5
		/// uses no fill; 6 uses a radial search with fill; 7 uses a radial search without fill.
		/// Modes 0 to 3 only set box positions, and the shared loop at the end then moves each
		/// component to its box.
		/// </summary>
		protected virtual void ArrangeComponentBoxes(LayoutGraph graph, NodeList[] nodeLists,
			EdgeList2[] edgeLists, Rectangle2[] layoutBounds, RectangleBase[] boxes)
		{
			sbyte styleFlags = (sbyte)this.Style;
			if((styleFlags & 31) >= 4)
			{
				// Bit 32 makes the grid search start from each component's own layout centre
				// instead of the centre of the grid placed so far.
				bool keepCenters = (styleFlags & 32) == 32;
				if((styleFlags & 31) == 4 || (styleFlags & 31) > 7)
				{   
					this.PlaceComponentsOnGrid(graph, nodeLists, edgeLists, layoutBounds, boxes, false, true, keepCenters);
				}
				else if((styleFlags & 31) == 5)
				{   
					this.PlaceComponentsOnGrid(graph, nodeLists, edgeLists, layoutBounds, boxes, false, false, keepCenters);
				}
				else if((styleFlags & 31) == 6)
				{   
					this.PlaceComponentsOnGrid(graph, nodeLists, edgeLists, layoutBounds, boxes, true, true, keepCenters);
				}
				else if((styleFlags & 31) == 7)
				{   
					this.PlaceComponentsOnGrid(graph, nodeLists, edgeLists, layoutBounds, boxes, true, false, keepCenters);
				}
				// The grid placement moves components itself, so this return skips the move loop
				// at the end.
				return; 
			} 
			else
			{ 
				switch(styleFlags & 31)
				{
					// Mode 0 shifts each box by the initial centre minus the final centre. The
					// component returns to where its nodes were centred before layout: an initial
					// x of 50 and a final x of 80 move the box by -30.
					case 0:
						for(int i0=0; i0 < boxes.Length; i0++)
						{
							ComponentInfo info = this.components[i0];
							double dx = info.InitialCenter.pointX - info.FinalCenter.pointX;
							double dy = info.InitialCenter.pointY - info.FinalCenter.pointY;
							boxes[i0].SetFrame(boxes[i0].X + dx, boxes[i0].Y + dy, boxes[i0].Width, boxes[i0].Height);
						}	  
						// Bit 64 builds a throwaway graph with one node per box and runs
						// ShuffleLayouter on it, then copies the new node rectangles back into the
						// boxes.
						if((styleFlags & 64) == 64)
						{
							LayoutGraph boxGraph = new GraphBuilder();
							Vertex[] boxNodes = new Vertex[this.components.Length];
							for(int i1=0; i1 < this.components.Length; i1++)
							{
								boxNodes[i1] = boxGraph.CreateNode();
								IRectangle boxRect = boxGraph.GetNodeLayout(boxNodes[i1]);
								boxRect.SetSize(boxes[i1].Width, boxes[i1].Height);
								boxRect.SetLocation(boxes[i1].X, boxes[i1].Y);
							}
							ShuffleLayouter shuffleLayouter = new ShuffleLayouter();
							shuffleLayouter.BarycenterModeActive = true;
							shuffleLayouter.SimpleModeActive = false;
							shuffleLayouter.MinimalNodeDistance = 0.0;
							shuffleLayouter.HorizontalOverlapCriterium = Wrapping.UnfixedPortLayout;
							shuffleLayouter.Apply(boxGraph);
							for(int i2=0;i2 < this.components.Length;i2++)
							{
								IRectangle shuffledRect = boxGraph.GetNodeLayout(boxNodes[i2]);
								boxes[i2].SetBounds(shuffledRect.X,shuffledRect.Y,shuffledRect.Width,shuffledRect.Height);
							}
						}
						break;
					default:
						// Modes 1 and 4 to 31 reach here, but only mode 1 does, since higher
						// values returned above. The boxes are packed toward the preferred aspect
						// ratio.
						LayoutUtilities.PackRectangles(boxes, null, this.preferredWidth / this.preferredHeight);
						break;
					// Mode 2 lays the boxes out left to right, centred on the tallest unpadded
					// height. With ArrangedBounds heights 100 and 60 and padded heights 145 and
					// 105, the y values become -22.5 and -2.5.
					case 2:
						int[] rowOrder = new int[nodeLists.Length];
						double maxHeight = double.MinValue;
						for(int i3=0; i3 < rowOrder.Length; i3++)
						{
							rowOrder[i3] = i3;
							maxHeight = Math.Max(maxHeight, this.components[i3].ArrangedBounds.Height);
						}
						// With bit 32, the row order follows the components' initial centre x, so
						// their left-to-right order before layout is kept.
						if((styleFlags & 32) == 32)
						{
							ArraySorter.Sort(rowOrder, 0, rowOrder.Length, new ComponentLayouter.CenterXComparer(this));
						}
						double currentX = 0.0;
						for(int i4=0; i4 < rowOrder.Length; i4++)
						{
							int index = rowOrder[i4];
							boxes[index].SetBounds(currentX, (maxHeight - boxes[index].Height) * 0.5, boxes[index].Width, boxes[index].Height);
							currentX += boxes[index].Width;
						}
						break;
					// Mode 3 is mode 2 turned on its side: boxes stack from top to bottom, centred
					// on the widest unpadded width, and bit 32 orders them by initial centre y.
					case 3:
						int[] columnOrder = new int[nodeLists.Length];
						double maxWidth = double.MinValue;
						for(int i5=0; i5 < columnOrder.Length; i5++)
						{
							columnOrder[i5] = i5;
							maxWidth = Math.Max(maxWidth, this.components[i5].ArrangedBounds.Width);
						}
						if ((styleFlags & 32) == 32)
						{
							ArraySorter.Sort(columnOrder, 0, columnOrder.Length, new ComponentLayouter.CenterYComparer(this));
						}
						double currentY = 0.0;
						for(int i6=0; i6 < columnOrder.Length; i6++)
						{
							int index = columnOrder[i6];
							boxes[index].SetBounds((maxWidth - boxes[index].Width) * 0.5, currentY, boxes[index].Width, boxes[index].Height);
							currentY += boxes[index].Height;
						}
						break;
				}
				// Each component moves so that the top-left of its bounds after layout lands on
				// the top-left of its box.
				if(this.gridSpacing <= 0.0)
				{
					for(int i7=0; i7 < boxes.Length; i7++)
					{
						this.MoveComponent(graph, nodeLists[i7], edgeLists[i7],
							new Point2(boxes[i7].X, boxes[i7].Y), layoutBounds[i7]);
					}
				}
				else
				{
					for(int i8=0; i8 < boxes.Length; i8++)
					{
						// The offset is rounded down to whole grid steps, so a component already
						// aligned to the grid stays aligned. With an offset of 47 and a grid of
						// 20, floor(2.35) * 20 moves it by 40.
						double snappedDx = Math.Floor((boxes[i8].X - layoutBounds[i8].X) / this.gridSpacing) * this.gridSpacing;
						double snappedDy = Math.Floor((boxes[i8].Y - layoutBounds[i8].Y) / this.gridSpacing) * this.gridSpacing;
						double targetX = layoutBounds[i8].X + snappedDx;
						double targetY = layoutBounds[i8].Y + snappedDy;
						this.MoveComponent(graph, nodeLists[i8], edgeLists[i8],
							new Point2(targetX, targetY), layoutBounds[i8]);
					}
				}
			}
		}

		/// <summary>
		/// When false, Apply still lays out each component but skips ArrangeComponentBoxes
		/// completely.
		/// </summary>
		public virtual bool ComponentArrangement
		{
			get
			{
				return this.componentArrangement;
			}
			set
			{
				this.componentArrangement = value;
			}
		}
		
		/// <summary>
		/// Moves one component by the vector from the corner of bounds to location. Every node
		/// location is shifted, each edge's point list is rebuilt with shifted copies, and edge
		/// labels are shifted last.
		/// </summary>
		protected virtual void MoveComponent(LayoutGraph graph, NodeList nodes, EdgeList2 edges, Point2 location, Rectangle2 bounds)
		{
			double dx = - bounds.X + location.X;
			double dy = - bounds.Y + location.Y;
			INodeCursor nodeCursor = nodes.GetNodeCursor();
			while(nodeCursor.IsValid)
			{
				Point2 center = graph.GetLocation(nodeCursor.Node);
				graph.SetLocation(nodeCursor.Node, new Point2(center.X + dx, center.Y + dy));
				nodeCursor.Advance();
			}
			IEdgeCursor edgeCursor = edges.GetCursor2();
			while(edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				IObjectList list = new ObjectList();
				GraphAlgorithms.ICursor handle = graph.GetPoints(edge).GetCursor();
				while(handle.IsValid)
				{
					Point2 point = (Point2) handle.Current;
					list.Add(new Point2(point.X + dx, point.Y + dy));
					handle.Advance();
				}
				// A new PointPath replaces the old one instead of changing the points in place.
				graph.SetPoints(edge, new PointPath(list));
				edgeCursor.Advance();
			}
			this.MoveEdgeLabels(graph, nodes, edges, location, bounds);
		}
		
		/// <summary>
		/// Collects into the mutator every edge whose end nodes report different given ids.
		/// </summary>
		private void HideInterComponentEdges(GraphMutator mutator, LayoutGraph graph, ITypedAccessor givenIds)
		{
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while(edgeCursor.IsValid)
			{
				Edge edge = edgeCursor.Edge;
				if(givenIds.GetValue(edge.Source) != givenIds.GetValue(edge.Target))
				{
					mutator.AddEdge(edge);
				}
				edgeCursor.Advance();
			}
		}

		private void RestoreGraph(GraphMutator mutator)
		{
			mutator.ProcessPending();
		}

		/// <summary>
		/// Moves every label candidate of the component's edges by the same offset as
		/// MoveComponent. The candidates are updated in place inside the arrays the provider
		/// returns.
		/// </summary>
		private void MoveEdgeLabels(LayoutGraph graph, NodeList nodes, EdgeList2 edges, Point2 location, Rectangle2 bounds)
		{
			ITypedAccessor edgeLabels = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
			if(edgeLabels != null)
			{
				double dx = - bounds.X + location.X;
				double dy = - bounds.Y + location.Y;
				IEdgeCursor edgeCursor = edges.GetCursor2();
				while(edgeCursor.IsValid)
				{
					LabelCandidate2[] array = (LabelCandidate2[])edgeLabels.GetValue(edgeCursor.Edge);
					if(array != null)
					{
						for(int i=0; i<array.Length; i++)
						{
							array[i].SetPosition(array[i].X + dx, array[i].Y + dy);
						}
					}
					edgeCursor.Advance();
				}
			}
		}

		/// <summary>
		/// A value above zero turns on grid-step padding and snapping, and sets the grid cell size
		/// in PlaceComponentsOnGrid.
		/// </summary>
		public virtual double GridSpacing
		{
			get
			{
				return this.gridSpacing;
			}
			set
			{
				this.gridSpacing = value;
			}
		}

		/// <summary>
		/// Added once to each box size, and used as half-width padding around nodes and labels when
		/// grids are built.
		/// </summary>
		public virtual double ComponentSpacing
		{
			get
			{
				return this.componentSpacing;
			}
			set
			{
				this.componentSpacing = value;
			}
		}

		/// <summary>
		/// Read by CountConnectedComponents. When set and the graph is grouped, members of a group
		/// fall into their parent's component.
		/// </summary>
		public virtual bool GroupingActive
		{
			get
			{
				return this.groupingActive;
			}
			set
			{
				this.groupingActive = value;
			}
		}

		/// <summary>
		/// Stored as an sbyte. ArrangeComponentBoxes reads the low five bits as the mode and bits
		/// 32 and 64 as flags.
		/// </summary>
		public virtual EdgeFlags Style
		{
			get
			{
				return (EdgeFlags) this.style;
			}
			set
			{
				this.style = (sbyte) value;
			}
		}

		/// <summary>
		/// Rasterizes one component into cells of cellWidth by cellHeight. A first pass finds the
		/// cell range covered by node rectangles and edge label rectangles, each grown by half the
		/// component spacing, and by edge points. The range is then widened by two cells on each
		/// side, and the covered cells are set.
		/// </summary>
		private ComponentGrid CreateComponentGrid(LayoutGraph graph, NodeList nodes, EdgeList2 edges,
			double cellWidth, double cellHeight, bool fillInterior)
		{
			int minX = int.MaxValue;
			int maxX = int.MinValue;
			int minY = int.MaxValue;
			int maxY = int.MinValue;
			ITypedAccessor edgeLabels = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutKey);
			RectangleBase.FrameRectangle rectD = new RectangleBase.FrameRectangle();
			double halfSpacing = this.ComponentSpacing * 0.5;
			INodeCursor nodeCursor = nodes.GetNodeCursor();
			while(nodeCursor.IsValid)
			{
				IRectangle nodeRect = graph.GetNodeLayout(nodeCursor.Node);
				// Example: with cell size 45 and half spacing 22.5, a node at x = 100 with width
				// 30 covers x from 77.5 to 152.5, which are columns 1 to 3.
				rectD.SetBounds(nodeRect.X - halfSpacing, nodeRect.Y - halfSpacing, nodeRect.Width + halfSpacing * 2.0, nodeRect.Height + halfSpacing * 2.0);
				minX = Math.Min((int)Math.Floor(rectD.x / cellWidth), minX);
				minY = Math.Min((int)Math.Floor(rectD.y / cellHeight), minY);
				maxX = Math.Max((int)Math.Floor((rectD.x + rectD.width) / cellWidth), maxX);
				maxY = Math.Max((int)Math.Floor((rectD.y + rectD.height) / cellHeight), maxY);
				nodeCursor.Advance();
			}
			IEdgeCursor edgeCursor = edges.GetCursor2();
			while(edgeCursor.IsValid)
			{
				PointPath path = graph.GetPath(edgeCursor.Edge);
				IPointHolder handle = path.GetPointIterator();
				while(handle.IsValid)
				{
					maxX = Math.Max(maxX, (int)Math.Floor(handle.Point.XCoord / cellWidth));
					minY = Math.Min(minY, (int)Math.Floor(handle.Point.YCoord / cellHeight));
					maxY = Math.Max(maxY, (int)Math.Floor(handle.Point.YCoord / cellHeight));
					minX = Math.Min(minX, (int)Math.Floor(handle.Point.XCoord / cellWidth));
					handle.Advance();
				}
				edgeCursor.Advance();
			}
			if(edgeLabels != null)
			{
				IEdgeCursor edgeCursor1 = edges.GetCursor2();
				while(edgeCursor1.IsValid)
				{
					LabelCandidate2[] array = (LabelCandidate2[])edgeLabels.GetValue(edgeCursor1.Edge);
					if(array != null)
					{
						for(int i=0; i<array.Length; i++)
						{
							LabelCandidate2 label = array[i];
							rectD.SetBounds(label.X - halfSpacing, label.Y - halfSpacing, label.Width + halfSpacing * 2.0, label.Height + halfSpacing * 2.0);
							minX = Math.Min((int)Math.Floor(rectD.x / cellWidth), minX);
							minY = Math.Min((int)Math.Floor(rectD.y / cellHeight), minY);
							maxX = Math.Max((int)Math.Floor((rectD.x + rectD.width) / cellWidth), maxX);
							maxY = Math.Max((int)Math.Floor((rectD.y + rectD.height) / cellHeight), maxY);
						}
					}
					edgeCursor1.Advance();
				}
			}
			// The two-cell margin keeps marks inside the grid. MarkRectangle passes the last
			// column plus one as the end, and SetCellRange throws when that end reaches OriginX +
			// Width.
			minX -= 2;
			minY -= 2;
			maxX += 2;
			maxY += 2;
			ComponentGrid grid = new ComponentGrid(minX, minY, maxX - minX, maxY - minY);
			INodeCursor nodeCursor1 = nodes.GetNodeCursor();
			while(nodeCursor1.IsValid)
			{
				IRectangle nodeRect = graph.GetNodeLayout(nodeCursor1.Node);
				rectD.SetBounds(nodeRect.X - halfSpacing, nodeRect.Y - halfSpacing, nodeRect.Width + halfSpacing * 2.0, nodeRect.Height + halfSpacing * 2.0);
				grid.MarkRectangle((int)Math.Floor(rectD.x / cellWidth), (int)Math.Floor(rectD.y / cellHeight), 1 + (int)Math.Floor((rectD.x + rectD.width) / cellWidth), 1 + (int)Math.Floor((rectD.y + rectD.height) / cellHeight));
				nodeCursor1.Advance();
			}
			IEdgeCursor edgeCursor2 = edges.GetCursor2();
			while(edgeCursor2.IsValid)
			{
				PointPath path = graph.GetPath(edgeCursor2.Edge);
				ILineSegmentHolder handle = path.GetSegments();
				while(handle.IsValid)
				{
					LineSegment segment = handle.LineSegment;
					// Edge segments are marked only along their path, without the half-spacing
					// padding that nodes and labels get.
					ComponentLayouter.MarkSegmentCells(grid, segment.FirstEndPoint.XCoord, segment.FirstEndPoint.YCoord, segment.SecondEndPoint.XCoord, segment.SecondEndPoint.YCoord, cellWidth, cellHeight);
					handle.Advance();
				}
				edgeCursor2.Advance();
			}
			if (edgeLabels != null)
			{
				IEdgeCursor edgeCursor3 = edges.GetCursor2();
				while(edgeCursor3.IsValid)
				{
					LabelCandidate2[] array = (LabelCandidate2[])edgeLabels.GetValue(edgeCursor3.Edge);
					if(array != null)
					{
						for(int i=0; i<array.Length; i++)
						{
							LabelCandidate2 label = array[i];
							rectD.SetBounds(label.X - halfSpacing, label.Y - halfSpacing, label.Width + halfSpacing * 2.0, label.Height + halfSpacing * 2.0);
							grid.MarkRectangle((int)Math.Floor(rectD.x / cellWidth), (int)Math.Floor(rectD.y / cellHeight), 1 + (int)Math.Floor((rectD.x + rectD.width) / cellWidth), 1 + (int)Math.Floor((rectD.y + rectD.height) / cellHeight));
						}
					}
					edgeCursor3.Advance();
				}
			}
			// Filling sets the cells enclosed by the shape, so later components are not placed in
			// its gaps.
			if(fillInterior)
			{
				grid.FillInterior();
			}
			return grid;
		}

		/// <summary>
		/// Sets every cell a straight segment passes through. If the segment crosses columns and
		/// rows, it walks cell by cell along the longer axis, marking the cell at each step and
		/// also the next row or column when the line crosses one. If it stays in one column or one
		/// row, that straight run is marked as a rectangle.
		/// </summary>
		internal static void MarkSegmentCells(ComponentGrid grid, double x1, double y1, double x2, double y2, double cellWidth, double cellHeight)
		{
			double deltaX = x2 - x1;
			double deltaY = y2 - y1;
			// The tolerance starts at 0.1 and is divided by ten once for each decimal digit of the
			// rounded cell size plus one: 45 gives 46, two digits, so 0.001. The Math.Min below
			// caps it at 1e-05 in every case.
			double epsilonX = 0.1;
			if(cellWidth > 1.0)
			{
				int digits = 1 + (int)UtilityHelpers.RoundToEven(cellWidth);
				for(; digits > 0; digits /= 10)
				{
					epsilonX /= 10.0;
				}
			}
			epsilonX = Math.Min(epsilonX, 1e-05);
			double epsilonY = 0.1;
			if (cellHeight > 1.0)
			{
				int digits = 1 + (int)UtilityHelpers.RoundToEven(cellHeight);
				for(; digits > 0; digits /= 10)
				{
					epsilonY /= 10.0;
				}
			}
			epsilonY = Math.Min(epsilonY, 1e-05);
			int cellX1 = (int)Math.Floor(x1 / cellWidth);
			int cellY1 = (int)Math.Floor(y1 / cellHeight);
			int cellX2 = (int)Math.Floor(x2 / cellWidth);
			int cellY2 = (int)Math.Floor(y2 / cellHeight);
			int cellSpanX = cellX2 - cellX1;
			int cellSpanY = cellY2 - cellY1;
			// A segment whose length along x is below the tolerance is handled as vertical even if
			// its ends fall in different columns.
			if(cellSpanX != 0 && Math.Abs(deltaX) >= epsilonX)
			{
				if(cellSpanY != 0 && Math.Abs(deltaY) >= epsilonY)
				{
					if(Math.Abs(deltaX) > Math.Abs(deltaY))
					{
						// Right-to-left segments are walked from x2, so the loop always runs from
						// the lower column to the higher one.
						if(cellX1 > cellX2)
						{
							double slope = deltaY / deltaX;
							double currentY = y2;
							double nextY = (Math.Floor(x2 / cellWidth) + 1.0 - cellX2) * slope + y2;
							double stepY = cellWidth * slope;
							for(int i=cellX2; i<cellX1; i++)
							{
								int row = (int)Math.Floor(currentY / cellHeight);
								int nextRow = (int)Math.Floor(nextY / cellHeight);
								grid.SetCell(i, row, true);
								if(row != nextRow && i < cellX1)
								{
									grid.SetCell(i, nextRow, true);
								}
								currentY = nextY;
								nextY += stepY;
							}
							// The end cell is marked separately, along with the end point's actual
							// cell if the walk ended on a different row.
							int lastRow = (int)Math.Floor(currentY / cellHeight);
							grid.SetCell(cellX1, lastRow, true);
							if(lastRow != cellY1)
							{
								grid.SetCell(cellX1, cellY1, true);
							}
						}
						else
						{
							double slope = deltaY / deltaX;
							double currentY = y1;
							double nextY = (Math.Floor(x1 / cellWidth) + 1.0 - cellX1) * slope + y1;
							double stepY = cellWidth * slope;
							for(int i=cellX1; i<cellX2; i++)
							{
								int row = (int)Math.Floor(currentY / cellHeight);
								int nextRow = (int)Math.Floor(nextY / cellHeight);
								grid.SetCell(i, row, true);
								if(row != nextRow)
								{
									grid.SetCell(i, nextRow, true);
								}
								currentY = nextY;
								nextY += stepY;
							}
							int lastRow = (int)Math.Floor(currentY / cellHeight);
							grid.SetCell(cellX2, lastRow, true);
							if(lastRow != cellY2)
							{
								grid.SetCell(cellX2, cellY2, true);
							}
						}
					}
					else if (cellY1 > cellY2)
					{
						double slope = deltaX / deltaY;
						double currentX = x2;
						double nextX = (Math.Floor(y2 / cellHeight) + 1.0 - cellY2) * slope + x2;
						double stepX = cellHeight * slope;
						for(int i=cellY2; i<cellY1; i++)
						{
							int column = (int)Math.Floor(currentX / cellWidth);
							int nextColumn = (int)Math.Floor(nextX / cellWidth);
							grid.SetCell(column, i, true);
							if(column != nextColumn)
							{
								grid.SetCell(nextColumn, i, true);
							}
							currentX = nextX;
							nextX += stepX;
						}
						int lastColumn = (int)Math.Floor(currentX / cellWidth);
						grid.SetCell(lastColumn, cellY1, true);
						if(lastColumn != cellX1)
						{
							grid.SetCell(cellX1, cellY1, true);
						}
					}
					else
					{
						double slope = deltaX / deltaY;
						double currentX = x1;
						double nextX = (Math.Floor(y1 / cellHeight) + 1.0 - cellY1) * slope + x1;
						double stepX = cellHeight * slope;
						for(int i=cellY1; i<cellY2; i++)
						{
							int column = (int)Math.Floor(currentX / cellWidth);
							int nextColumn = (int)Math.Floor(nextX / cellWidth);
							grid.SetCell(column, i, true);
							if(column != nextColumn)
							{
								grid.SetCell(nextColumn, i, true);
							}
							currentX = nextX;
							nextX += stepX;
						}
						int lastColumn = (int)Math.Floor(currentX / cellWidth);
						grid.SetCell(lastColumn, cellY2, true);
						if(lastColumn != cellX2)
						{
							grid.SetCell(cellX2, cellY2, true);
						}
					}
				}
				else
				{
					// Horizontal run: only the row of the first point is marked, from the smaller
					// column to the larger one.
					grid.MarkRectangle(Math.Min(cellX1, cellX2), cellY1, Math.Max(cellX1, cellX2) + 1, cellY1 + 1);
				}
			}
			else
			{
				grid.MarkRectangle(cellX1, Math.Min(cellY1, cellY2), cellX1 + 1, Math.Max(cellY1, cellY2) + 1);
			}
		}

		/// <summary>
		/// Builds a grid for each component, sorts them so the grid with the most set cells comes
		/// first, and uses that grid as the base. Each later grid is centred on a target, shifted
		/// until it no longer overlaps the base, merged into the base, and its component is moved
		/// by the same number of cells.
		/// </summary>
		protected virtual void PlaceComponentsOnGrid(LayoutGraph graph, NodeList[] nodeLists, EdgeList2[] edgeLists, Rectangle2[] layoutBounds, RectangleBase[] boxes, bool radialSearch, bool fillInterior, bool keepCenters)
		{
			double cellWidth;
			double cellHeight;
			if(this.GridSpacing > 0.0)
			{
				// Cells are never smaller than 10 units. A grid spacing of 3 gives factor
				// ceil(3.33) = 4 and cells of 12, so cell edges stay on grid lines.
				if(this.GridSpacing > 10.0)
				{
					cellWidth = this.GridSpacing;
					cellHeight = this.GridSpacing;
				} 
				else 
				{
					int factor = (int)Math.Ceiling(10.0 / this.GridSpacing);
					if(factor < 1)
					{
						factor = 1;
					}
					cellWidth = this.GridSpacing * (double)factor;
					cellHeight = cellWidth;
				} 
			} 
			else 
			{
				// Without a grid, the cell size is the component spacing but at least 25, so the
				// default spacing of 45 gives 45 by 45 cells.
				cellHeight = Math.Max(this.ComponentSpacing, 25.0);
				cellWidth = cellHeight;
			} 
			GridEntry[] entries = new GridEntry[nodeLists.Length];
			for(int i=0; i<nodeLists.Length; i++)
			{  
				entries[i] = new GridEntry();
				entries[i].Index = i;
				entries[i].Grid = this.CreateComponentGrid(graph, nodeLists[i],
					edgeLists[i], cellWidth, cellHeight, fillInterior);
				// The rank is the count of set cells, so larger or denser shapes are placed first.
				entries[i].Rank = entries[i].Grid.Cells.Cardinality();
			}
			// The grids are sorted by the number of set cells (Cardinality), largest
			// first. Entry 0 stays where it is and becomes the base that every other grid is
			// merged into.
			ArraySorter.Sort(entries, new ComponentLayouter.GridEntryComparer());
			ComponentGrid placedGrid = entries[0].Grid;
			for(int j=1; j<entries.Length; j++)
			{
				GridEntry entry = entries[j];
				int targetX;
				int targetY;
				if(keepCenters)
				{
					Rectangle2 rect = layoutBounds[entry.Index];
					// Keeping centres aims each grid at its component's own centre after layout,
					// given in cell units.
					targetX = (int) Math.Round((rect.X + rect.Width * 0.5) / cellWidth);
					targetY = (int) Math.Round((rect.Y + rect.Height * 0.5) / cellHeight);
				}
				else
				{
					// Otherwise the target is the middle of the merged grid so far, so components
					// gather around the biggest one.
					targetX = placedGrid.OriginX + placedGrid.Width/2;
					targetY = placedGrid.OriginY + placedGrid.Height/2;
				}
				entry.Grid.PlaceGrid(placedGrid, targetX, targetY, 
					this.preferredWidth / this.preferredHeight, radialSearch);
				int index = entry.Index;
				// The grid offset counts every cell step the grid was shifted, so multiplying it
				// by the cell size gives the move for the component.
				this.MoveComponent(graph, nodeLists[index], edgeLists[index], 
					new Point2(layoutBounds[index].Left + entry.Grid.GetOffsetX() * cellWidth, 
						       layoutBounds[index].Top + entry.Grid.GetOffsetY() * cellHeight), layoutBounds[index]);
				// The placed grid's cells now live in the base grid, so this copy is dropped.
				entry.Grid = null;
			}
		}

		/// <summary>
		/// Orders component indices by initial centre x in ascending order. Equal or NaN
		/// differences return 0. It depends on owner.components, so it works only while Apply is
		/// running.
		/// </summary>
		private sealed class CenterXComparer : IComparer
		{
			private readonly ComponentLayouter owner;

			public CenterXComparer(ComponentLayouter owner)
			{
				this.owner = owner;
			}

			int IComparer.Compare(object x, object y)
			{	
				int index1 = (int) x;
				int index2 = (int) y;
				double difference = this.owner.components[index1].InitialCenter.pointX - this.owner.components[index2].InitialCenter.pointX;
				if(!(difference > 0.0))
				{
					if(!(difference < 0.0))
					{
						return 0;
					}
					return -1;
				}
				return 1;
			}
		}

		/// <summary>
		/// Same as CenterXComparer but uses the initial centre y, for the column mode.
		/// </summary>
		private sealed class CenterYComparer : IComparer
		{
			private readonly ComponentLayouter owner;

			public CenterYComparer(ComponentLayouter owner)
			{
				this.owner = owner;
			}

			int IComparer.Compare(object x, object y)
			{
				int index1 = (int) x;
				int index2 = (int) y;
				double difference = this.owner.components[index1].InitialCenter.pointY - this.owner.components[index2].InitialCenter.pointY;
				if(!(difference > 0.0))
				{
					if(!(difference < 0.0))
					{
						return 0;
					}
					return -1;
				}
				return 1;
			}
		}	

		/// <summary>
		/// Per-component record filled by Apply: its nodes and edges, mean centres before and after
		/// layout, bounds after layout, and the padded box the arrangement moves.
		/// </summary>
		internal sealed class ComponentInfo
		{
			internal NodeList Nodes;
			internal EdgeList2 Edges;
			internal PointBase.MutablePoint FinalCenter;
			internal RectangleBase.FrameRectangle ArrangedBounds;
			internal PointBase.MutablePoint InitialCenter;
			internal RectangleBase.FrameRectangle InitialBounds;
			internal RectangleBase.FrameRectangle PaddedBounds;
			internal Rectangle2 LayoutBounds;
			/// <summary>
			/// Stays true unless Apply overwrites it. Apply sets it from whether a LayoutNodeKey
			/// provider exists and then from the node flags.
			/// </summary>
			internal bool HasLayoutNode = true;

			public ComponentInfo()
			{
				this.Nodes = new NodeList();
				this.Edges = new EdgeList2();
				this.FinalCenter = new PointBase.MutablePoint();
				this.ArrangedBounds = new RectangleBase.FrameRectangle();
				this.InitialCenter = new PointBase.MutablePoint();
				this.InitialBounds = new RectangleBase.FrameRectangle();
				this.PaddedBounds = new RectangleBase.FrameRectangle();
			}
		}

		/// <summary>
		/// A bitmap of occupied cells in row-major order. A cell (x, y) in absolute cell
		/// coordinates has bit index (y - OriginY) * Width + (x - OriginX). Shift and successful
		/// TryMove calls add to both the origin and the offset, so the offset is the total distance
		/// the grid has moved.
		/// </summary>
		internal sealed class ComponentGrid
		{
			internal int Width;
			internal int Height;
			internal int OriginX , OriginY , OffsetX , OffsetY;
			internal BitVector Cells;

			internal ComponentGrid(int originX, int originY, int width, int height)
			{
				this.Width = width;
				this.Height = height;
				this.OriginX = originX;
				this.OffsetX = 0;
				this.OriginY = originY;
				this.OffsetY = 0;
				this.Cells = new BitVector(width * height);
			}

			internal int GetOffsetX()
			{
				return this.OffsetX;
			}

			internal int GetOffsetY()
			{
				return this.OffsetY;
			}

			/// <summary>
			/// Right and bottom are exclusive rows and columns. Each row goes to SetCellRange,
			/// which throws when right is not below OriginX + Width.
			/// </summary>
			internal void MarkRectangle(int left, int top, int right, int bottom)
			{
				for(int i=top; i<bottom; i++)
				{
					this.SetCellRange(left, right, i, true);
				}
			}

			/// <summary>
			/// Records the smallest and largest set column in each row and set row in each column.
			/// In each row it then starts at a set column below that row's last set column, extends
			/// right while the next column's vertical extent covers the row, and sets that run.
			/// Rows with no set cells keep min Width and max -1, so they are skipped.
			/// </summary>
			internal void FillInterior()
			{
				int[] rowMin = new int[this.Height];
				int[] rowMax = new int[this.Height];
				int[] columnMin = new int[this.Width];
				int[] columnMax = new int[this.Width];
				for(int i=0; i<rowMin.Length; i++)
				{
					rowMin[i] = this.Width;
					rowMax[i] = -1;
				}
				for(int j=0; j<columnMin.Length; j++)
				{
					columnMin[j] = this.Height;
					columnMax[j] = -1;
				}
				int bit = this.Cells.NextSetBit(0);
				while(bit >= 0)
				{
					int column = bit % this.Width;
					int row = bit / this.Width;
					rowMin[row] = Math.Min(rowMin[row], column);
					columnMin[column] = Math.Min(columnMin[column], row);
					rowMax[row] = Math.Max(rowMax[row], column);
					columnMax[column] = Math.Max(columnMax[column], row);
					bit = this.Cells.NextSetBit(bit + 1);
				}
				int rowStart = 0;
				for(int k=0; k<this.Height; k++)
				{
					int column = rowMin[k];
					while(column < rowMax[k])
					{
						if(columnMin[column] <= k && columnMax[column] >= k)
						{
							int end = column + 1;
							for(; columnMin[end] <= k; ++end)
							{
								if(columnMax[end] < k)
								{
									break;
								}
							}
							this.Cells.Set(rowStart + column, rowStart + end);
						}
						++column;
					}
					rowStart += this.Width;
				}
			}

			/// <summary>
			/// Shifts this grid so that its centre sits on the target cell, then searches outward
			/// for a position with no overlap and merges itself into other. A radial search tries
			/// rings of growing radius. The other search grows a rectangle of step counts, choosing
			/// the axis whose step ratio stays closest to the aspect ratio.
			/// </summary>
			internal void PlaceGrid(ComponentLayouter.ComponentGrid other, int targetX, int targetY, double aspectRatio, bool radialSearch)
			{
				int centerX = this.OriginX + this.Width/2;
				int centerY = this.OriginY + this.Height/2;
				this.Shift(targetX - centerX, targetY - centerY);
				if(radialSearch)
				{
					int radius = 0;
					while(!this.TryFindFreePosition(other, 0, 0, radius))
					{
						++radius;
					}
				}
				else
				{
					int stepsX = 0;
					int stepsY = 0;
					if(!this.TryMove(other, 0, 0))
					{
						while(true)
						{
							// A zero step count divides by zero, giving Infinity, and 0 turns into
							// Infinity after inversion, so the first round grows y. With aspect
							// ratio 1, steps (0,1) compare 1 with Infinity and grow x, and steps
							// (1,1) compare 2 with 2 and grow y. The two axes take turns.
							double ratioX = (double)(stepsX + 1) / (double)stepsY / aspectRatio;
							double ratioY = (double)stepsX / (double)(stepsY + 1) / aspectRatio;
							if (ratioX < 1.0)
							{
								ratioX = 1.0 / ratioX;
							}
							if (ratioY < 1.0)
							{
								ratioY = 1.0 / ratioY;
							}
							if(ratioX < ratioY)
							{
								stepsX++;
								// TryMove undoes any shift that fails, so every candidate is
								// measured from the centred start position.
								if(this.TryMove(other, - stepsX, 0) || this.TryMove(other, stepsX, 0))
								{
									other.MergeFrom(this);
									return;
								}
								for(int i=1; i<=stepsY; i++)
								{
									if (this.TryMove(other, - stepsX, - i) || 
										this.TryMove(other, - stepsX, i) || 
										this.TryMove(other, stepsX, - i) || 
										this.TryMove(other, stepsX, i))
									{
										other.MergeFrom(this);
										return;
									}
								}
								continue;
							}
							stepsY++;
							if(this.TryMove(other, 0, -stepsY) || this.TryMove(other, 0, stepsY))
							{
								other.MergeFrom(this);
								return;
							}
							for(int j=1; j<=stepsX; j++)
							{
								if (this.TryMove(other, j, - stepsY) || 
									this.TryMove(other, j, stepsY) || 
									this.TryMove(other, - j, - stepsY) || 
									this.TryMove(other, - j, stepsY))
								{
									other.MergeFrom(this);
									return;
								}
							}
						}
					}
				}
				other.MergeFrom(this);
			}

			/// <summary>
			/// Tests points on a circle of the given radius around a centre that is relative to the
			/// current origin. It uses an integer circle walk, trying the eight symmetric points
			/// for each (a, b) pair and stopping at the first free one. Radius 0 tests only the
			/// current spot.
			/// </summary>
			internal bool TryFindFreePosition(ComponentLayouter.ComponentGrid other, int centerX, int centerY, int radius)
			{
				if(radius == 0)
				{
					return this.TryMove(other, centerX, centerY);
				}
				int a = radius;
				int b = 0;
				int radiusSquared = radius * radius;
				int error = radiusSquared;
				while(a >= b)
				{
					int x = centerX + a;
					int y = centerY + b;
					if(this.TryMove(other, x, y))
					{
						return true;
					}
					y = centerY - b;
					if(this.TryMove(other, x, y))
					{
						return true;
					}
					x = centerX - a;
					y = centerY + b;
					if(this.TryMove(other, x, y))
					{
						return true;
					}
					y = centerY - b;
					if(this.TryMove(other, x, y))
					{
						return true;
					}
					x = centerX + b;
					y = centerY + a;
					if(this.TryMove(other, x, y))
					{
						return true;
					}
					y = centerY - a;
					if(this.TryMove(other, x, y))
					{
						return true;
					}
					x = centerX - b;
					y = centerY + a;
					if(this.TryMove(other, x, y))
					{
						return true;
					}
					y = centerY - a;
					if(this.TryMove(other, x, y))
					{
						return true;
					}
					// The error term follows a² + b² against r². When it has fallen below r², only
					// b grows. Otherwise a shrinks as b grows, so the walk stays near the circle.
					if(error < radiusSquared)
					{
						error += 1 + 2 * b;
						++b;
					}
					else
					{
						error += 2 - 2 * a + 2 * b;
						--a;
						++b;
					}
				}
				return false;
			}

			/// <summary>
			/// Moves the origin for a trial. If there is no overlap, the move is kept and added to
			/// the offset; otherwise the origin is put back and false is returned.
			/// </summary>
			private bool TryMove(ComponentLayouter.ComponentGrid other, int dx, int dy)
			{
				this.OriginX = this.OriginX + dx;
				this.OriginY = this.OriginY + dy;
				if(! this.Overlaps(other))
				{
					this.OffsetX = this.OffsetX + dx;
					this.OffsetY = this.OffsetY + dy;
					return true;
				}
				this.OriginX = this.OriginX - dx;
				this.OriginY = this.OriginY - dy;
				return false;
			}

			/// <summary>
			/// Takes absolute cell coordinates and throws IndexOutOfRangeException for any cell
			/// outside the grid's current area.
			/// </summary>
			public void SetCell(int x, int y, bool value)
			{
				if(x < this.OriginX || x >= this.OriginX + this.Width || y < this.OriginY || y >= this.OriginY + this.Height)
				{
					throw new IndexOutOfRangeException();
				}
				int index = (y - this.OriginY) * this.Width + x - this.OriginX;
				if(value)
				{
					this.Cells.Set(index);
				}
				else
				{
					this.Cells.Clear(index);
				}
			}

			/// <summary>
			/// Works like SetCell for one row, but also rejects toX equal to the right edge.
			/// Callers pass an exclusive end that is at most the last column.
			/// </summary>
			public void SetCellRange(int fromX, int toX, int y, bool value)
			{
				if(fromX < this.OriginX || toX >= this.OriginX + this.Width || y < this.OriginY || y >= this.OriginY + this.Height)
				{
					throw new IndexOutOfRangeException();
				}
				int fromIndex = (y - this.OriginY) * this.Width + fromX - this.OriginX;
				int toIndex = (y - this.OriginY) * this.Width + toX - this.OriginX;
				if(value)
				{
					this.Cells.Set(fromIndex, toIndex);
				}
				else
				{
					this.Cells.Clear(fromIndex, toIndex);
				}
			}

			public void Shift(int dx, int dy)
			{
				this.OriginX = this.OriginX + dx;
				this.OriginY = this.OriginY + dy;
				this.OffsetX = this.OffsetX + dx;
				this.OffsetY = this.OffsetY + dy;
			}

			/// <summary>
			/// If other's area is not fully inside this one, this grid is first enlarged to the box
			/// around both. Each set cell of other is then copied over using absolute coordinates.
			/// </summary>
			public void MergeFrom(ComponentLayouter.ComponentGrid other)
			{
				if(other.OriginX < this.OriginX || other.OriginX >= this.OriginX + this.Width || 
					other.OriginY < this.OriginY || other.OriginY >= this.OriginY + this.Height || 
					other.OriginX + other.Width > this.OriginX + this.Width || 
					other.OriginY + other.Height > this.OriginY + this.Height)
				{
					this.Resize(Math.Min(other.OriginX, this.OriginX), Math.Min(other.OriginY, this.OriginY), 
						Math.Max(other.OriginX + other.Width, this.OriginX + this.Width), 
						Math.Max(other.OriginY + other.Height, this.OriginY + this.Height));
				}
				int bit = other.Cells.NextSetBit(0);
				while(bit >= 0)
				{
					int x = bit % other.Width + other.OriginX;
					int y = bit / other.Width + other.OriginY;
					int index = x - this.OriginX + (y - this.OriginY) * this.Width;
					this.Cells.Set(index);
					bit = other.Cells.NextSetBit(bit + 1);
				}
			}

			/// <summary>
			/// Builds a new bitmap for the given absolute bounds and copies each set cell over. For
			/// example, local (2,1) in a grid with origin (5,5) and width 10 is absolute (7,6).
			/// With new left 3, top 4 and width 12, it becomes index 4 + 2 * 12 = 28.
			/// </summary>
			internal void Resize(int left, int top, int right, int bottom)
			{
				int newWidth = right - left;
				BitVector cells = new BitVector(newWidth * (bottom - top));
				int bit = this.Cells.NextSetBit(0);
				while(bit >= 0)
				{
					int x = bit % this.Width + this.OriginX;
					int y = bit / this.Width + this.OriginY;
					cells.Set(x - left + (y - top) * newWidth);
					bit = this.Cells.NextSetBit(bit + 1);
				}
				this.Cells = cells;
				this.OriginX = left;
				this.OriginY = top;
				this.Width = newWidth;
				this.Height = bottom - top;
			}

			/// <summary>
			/// Returns false early when the areas are apart. Otherwise it walks the set cells of
			/// both grids in row-major order inside the shared window, like merging two sorted
			/// lists, moving whichever grid is behind forward to the other's cell. Two cells at the
			/// same position mean an overlap.
			/// </summary>
			public bool Overlaps(ComponentLayouter.ComponentGrid other)
			{
				if(other.OriginX >= this.OriginX + this.Width || other.OriginY >= this.OriginY + this.Height || 
					other.OriginX + other.Width <= this.OriginX || other.OriginY + other.Height <= this.OriginY)
				{
					return false;
				}
				ComponentLayouter.ComponentGrid first = this;
				ComponentLayouter.ComponentGrid second = other;
				int left = Math.Max(first.OriginX, second.OriginX);
				int right = Math.Min(first.OriginX + first.Width, second.OriginX + second.Width);
				int top = Math.Max(first.OriginY, second.OriginY);
				int bottom = Math.Max(first.OriginY + first.Height, second.OriginY + second.Height);
				if(left >= right || top >= bottom)
				{
					return false;
				}
				int firstIndex = first.FindNextCellInRange(left, top, left, top, right, bottom);
				int secondIndex = second.FindNextCellInRange(left, top, left, top, right, bottom);
				while(firstIndex >= 0 && secondIndex >= 0)
				{
					int firstX = firstIndex % first.Width + first.OriginX;
					int secondX = secondIndex % second.Width + second.OriginX;
					int firstY = firstIndex / first.Width + first.OriginY;
					int secondY = secondIndex / second.Width + second.OriginY;
					if(firstY == secondY)
					{
						if(firstX == secondX)
						{
							return true;
						}
						if(firstX < secondX)
						{
							firstIndex = first.FindNextCellInRange(secondX, secondY, left, top, right, bottom);
						}
						else
						{
							secondIndex = second.FindNextCellInRange(firstX, firstY, left, top, right, bottom);
						}
					}
					else if(firstY < secondY)
					{
						firstIndex = first.FindNextCellInRange(secondX, secondY, left, top, right, bottom);
					}
					else
					{
						secondIndex = second.FindNextCellInRange(firstX, firstY, left, top, right, bottom);
					}
				}
				return false;
			}

			/// <summary>
			/// Static form of FindNextCellInRange that takes the grid as a parameter instead of
			/// using this.
			/// </summary>
			internal static int FindNextCellInGrid(ComponentLayouter.ComponentGrid grid, int startX, int startY, int minX, int minY, int maxX, int maxY)
			{
				int index = startX - grid.OriginX + (startY - grid.OriginY) * grid.Width;
				minX -= grid.OriginX;
				maxX -= grid.OriginX;
				minY -= grid.OriginY;
				maxY -= grid.OriginY;
				bool inRange = index >= 0 && index % grid.Width >= minX && 
					index % grid.Width < maxX && 
					index / grid.Width >= minY && 
					index / grid.Width < maxY;
				while(true)
				{
					if(!inRange)
					{
						if (index % grid.Width < minX)
						{
							index += minX - index % grid.Width;
						}
						else
						{
							index += grid.Width - index % grid.Width;
						}
					}
					index = grid.Cells.NextSetBit(index);
					if(index < 0)
					{
						return -1;
					}
					inRange = index % grid.Width >= minX && 
						index % grid.Width < maxX && 
						index / grid.Width >= minY && 
						index / grid.Width < maxY;
					if(inRange)
					{
						return index;
					}
				}
			}

			/// <summary>
			/// Returns the local bit index of the first set cell at or after the start position
			/// inside the absolute window [minX, maxX) x [minY, maxY), or -1. A position left of
			/// the window jumps to the window's first column in the same row. Any other position
			/// outside it jumps to the start of the next row. NextSetBit is called again until a
			/// hit falls inside the window.
			/// </summary>
			public int FindNextCellInRange(int startX, int startY, int minX, int minY, int maxX, int maxY)
			{
				int index = startX - this.OriginX + (startY - this.OriginY) * this.Width;
				minX -= this.OriginX;
				maxX -= this.OriginX;
				minY -= this.OriginY;
				maxY -= this.OriginY;
				bool inRange = index >= 0 && index % this.Width >= minX && 
					index % this.Width < maxX && 
					index / this.Width >= minY && 
					index / this.Width < maxY;
				while(true)
				{
					if(!inRange)
					{
						if(index % this.Width < minX)
						{
							index += minX - index % this.Width;
						}
						else
						{
							index += this.Width - index % this.Width;
						}
					}
					index = this.Cells.NextSetBit(index);
					if(index < 0)
					{
						return -1;
					}
					inRange = index % this.Width >= minX && index % this.Width < maxX && 
						index / this.Width >= minY && index / this.Width < maxY;
					if(inRange)
					{
						return index;
					}
				}
			}

			/// <summary>
			/// Debug view: the origin, then one text line per row with '#' for set cells and '.'
			/// for clear ones.
			/// </summary>
			public override string ToString()
			{
				StringBuilder stringBuilder = new StringBuilder(this.Width * this.Height + this.Height + 1);
				int index = 0;
				for(int i=0; i<this.Height; i++)
				{
					for(int j=0; j<this.Width; j++)
					{
						if (this.Cells.Get(index))
						{
							stringBuilder.Append('#');
						}
						else
						{
							stringBuilder.Append('.');
						}
						++index;
					}
					stringBuilder.Append('\n');
				}
				return "x: " + this.OriginX + " y: " + this.OriginY + "\n" + stringBuilder.ToString();
			}
		}

		/// <summary>
		/// Index is the component's position in the arrays passed to PlaceComponentsOnGrid. It
		/// stays the same after the entries are sorted by Rank.
		/// </summary>
		internal sealed class GridEntry
		{
			internal int Index;
			internal ComponentGrid Grid;
			internal int Rank;

			public GridEntry()
			{
			}
		}

		/// <summary>
		/// Sorts by Rank from largest to smallest. Ranks are counts of set cells and never
		/// negative, so the subtraction cannot overflow.
		/// </summary>
		private sealed class GridEntryComparer : IComparer
		{
			public GridEntryComparer()
			{
			}

			int IComparer.Compare(object x, object y)
			{
				ComponentLayouter.GridEntry first = (ComponentLayouter.GridEntry) x;
				ComponentLayouter.GridEntry second = (ComponentLayouter.GridEntry) y;
				return second.Rank - first.Rank;
			}
		}
	}
}
