/*
 * Lays out a graph one connected component at a time, and holds numeric settings for layering.
 * ComponentLayerer splits the nodes by component and can optionally order the components. For each
 * component it hides the others, runs the wrapped layerer on a copy of the layer collection, and
 * hands that copy and the shared collection to the merger. A graph with exactly one component goes
 * straight to the wrapped layerer. LayeringSettings keeps per-side port gap ratios, an alignment,
 * a label mode and minimum sizes, and validates only the alignment and the mode.
 */
using Algorithms;
using App.Maps;
using GraphAlgorithms;
using GraphLayout;
using System;
using System.Collections;

namespace App.Grid.Layout
{
	internal class ComponentLayerer : IRouter
	{
		private IRouter singleComponentLayerer;

		private IRouteAdjuster merger;

		private IComparer componentComparator;

		public ComponentLayerer(IRouter singleComponentLayerer) : this(singleComponentLayerer, new LaneAlignmentAssigner(), null)
		{
		}

		public ComponentLayerer(IRouter singleComponentLayerer, IRouteAdjuster merger, IComparer componentComparator)
		{
			// The layerer and the merger are both required. The comparator may be null, and then
			// components keep their id order.
			if (singleComponentLayerer != null && merger != null)
			{
				this.componentComparator = componentComparator;
				this.merger = merger;
				this.singleComponentLayerer = singleComponentLayerer;
				return;
			}
			throw new ArgumentNullException();
		}

		public virtual void Layer2(LayoutGraph graph, ILayerCollection layers, INodeLookup nodeLookup)
		{
			IRouter singleComponentLayerer = SingleComponentLayerer;
			IRouteAdjuster merger = Merger;
			IMutableStore componentMap = graph.CreateNodeMap();
			try
			{
				// Fills componentMap with a component id for each node and returns the component
				// count. An empty graph gives zero, so no component is layered.
				int componentCount = ComponentAlgorithms.AssignComponents(graph, componentMap);
				if (componentCount == 1)
				{
					singleComponentLayerer.Layer2(graph, layers, nodeLookup);
					return;
				}
				NodeList[] components = new NodeList[componentCount];
				for (int i = 0; i < components.Length; i++)
				{
					components[i] = new NodeList();
				}
				INodeCursor cursor = graph.GetNodeCursor();
				while (cursor.IsValid)
				{
					Vertex node = cursor.Node;
					// Puts each node into the list at its component id, so before sorting, list i
					// holds component i.
					components[componentMap.GetIntValue(cursor.Node)].Add(node);
					cursor.Advance();
				}
				SortComponents(components, componentMap);
				PartitionIndex partitionIndex = new PartitionIndex(graph, componentMap);
				for (int j = 0; j < componentCount; j++)
				{
					// The id is read back from the list's first node because sorting may have
					// moved the lists away from their id positions.
					object component = componentMap.GetValue(components[j].GetFirstNode());
					partitionIndex.HideOtherPartitions(component);
					// Each component is layered into its own clone of the layer collection, and
					// the merger then combines that clone into the shared one.
					ILayerCollection componentLayers = layers.Clone();
					singleComponentLayerer.Layer2(graph, componentLayers, nodeLookup);
					merger.ApplyPolicy(graph, nodeLookup, componentLayers, layers);
				}
				partitionIndex.RestoreAll();
			}
			finally
			{
				// Runs even when layering throws, so the node map created above is always handed
				// back to the graph.
				graph.RegisterNodeMap(componentMap);
			}
		}

		protected virtual void SortComponents(NodeList[] components, ITypedAccessor componentIds)
		{
			IComparer componentComparator = ComponentComparator;
			if (componentComparator != null)
			{
				ArraySorter.Sort(components, componentComparator);
			}
		}

		//================================
		// Properties

		public virtual IRouter SingleComponentLayerer
		{
			get
			{
				return singleComponentLayerer;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				singleComponentLayerer = value;
			}
		}

		public virtual IRouteAdjuster Merger
		{
			get
			{
				return merger;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				merger = value;
			}
		}

		public virtual IComparer ComponentComparator
		{
			get
			{
				return componentComparator;
			}
			set
			{
				componentComparator = value;
			}
		}
	}

	internal class LayeringSettings
	{
		/// <summary>
		/// One ratio per side, indexed 0 to 3 and defaulting to 0.5. A side outside that range
		/// throws IndexOutOfRangeException from the array access.
		/// </summary>
		private double[] portBorderGapRatios;

		private double layerAlignment = 0.5;

		private double minimumLayerHeight;

		private sbyte nodeLabelMode = 2;

		private double minimumDistance = 5.0;

		public LayeringSettings()
		{
			portBorderGapRatios = new double[4] { 0.5, 0.5, 0.5, 0.5 };
		}

		public virtual void SetPortBorderGapRatio(int side, double ratio)
		{
			portBorderGapRatios[side] = ratio;
		}

		public virtual double PortBorderGapRatios
		{
			set
			{
				for (int i = 0; i < 4; i++)
				{
					SetPortBorderGapRatio(i, value);
				}
			}
		}

		public virtual double GetPortBorderGapRatio(int side)
		{
			return portBorderGapRatios[side];
		}

		public virtual double LayerAlignment
		{
			get
			{
				return layerAlignment;
			}
			set
			{
				// Accepts 0 through 1 inclusive. A NaN fails the upper check and throws, as do 1.5
				// and -0.1.
				if (!(value < 0.0) && value <= 1.0)
				{
					layerAlignment = value;
					return;
				}
				throw new ArgumentException();
			}
		}

		public virtual Rank NodeLabelMode
		{
			get
			{
				return (Rank)nodeLabelMode;
			}
			set
			{
				// The mode is stored as an sbyte in 0 to 3 and defaults to 2. Any other value
				// throws ArgumentException.
				if ((sbyte)value >= 0 && (sbyte)value <= 3)
				{
					nodeLabelMode = (sbyte)value;
					return;
				}
				throw new ArgumentException();
			}
		}

		public virtual double MinimumLayerHeight
		{
			get
			{
				return minimumLayerHeight;
			}
			set
			{
				minimumLayerHeight = value;
			}
		}

		public virtual double MinimumDistance
		{
			get
			{
				return minimumDistance;
			}
			set
			{
				minimumDistance = value;
			}
		}
	}
}
