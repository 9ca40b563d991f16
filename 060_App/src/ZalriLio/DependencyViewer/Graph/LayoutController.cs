using System;
using System.Collections;
using System.Drawing;
using System.IO;
using Animation;
using App.Geometry;
using App.Graph;
using App.Maps;
using GraphAlgorithms;

namespace ZalriLio.DependencyViewer.Graph
{
	/// <summary>
	/// The graph panel's layout manager: runs the chosen layout algorithm on a copy of the visible
	/// diagram and moves the nodes and edges to the result, through the panel's animator when it is
	/// enabled, else at once.
	/// </summary>
	internal class LayoutController : IDisposable
	{
		private static readonly object LayoutStartedKey = new object();
		private static readonly object LayoutCompleteKey = new object();
		private static readonly object LayoutFailedKey = new object();
		private static readonly object LayoutSequenceFinishedKey = new object();
		private static readonly object AnimationStartedKey = new object();
		private static readonly object AnimationFinishedKey = new object();

		private readonly GraphPanel graphPanel;
		private readonly GraphAnimator animator;
		private readonly FrameInterpolator interpolator = new LinearFrameInterpolator();
		private readonly ZalriLio.Util.EventHandlerSet eventHandlers = new ZalriLio.Util.EventHandlerSet();
		private readonly IAlgorithmInfo[] supportedAlgorithms;
		private IAlgorithmInfo currentAlgorithm;
		private bool isAnimating;

		internal LayoutController(GraphPanel owner)
		{
			graphPanel = owner;
			animator = new GraphAnimator(owner);
			animator.AnimationStarted += Animator_AnimationStarted;
			animator.AnimationFinished += Animator_AnimationFinished;
			supportedAlgorithms = new IAlgorithmInfo[] { new BalloonLayout(), new CircularLayout(), new TreeLayout2(), new SpringLayout(), new HierarchicalLayout() };
		}

		public event EventHandler LayoutStarted
		{
			add { eventHandlers.AddHandler(LayoutStartedKey, value); }
			remove { eventHandlers.RemoveHandler(LayoutStartedKey, value); }
		}

		public event EventHandler LayoutComplete
		{
			add { eventHandlers.AddHandler(LayoutCompleteKey, value); }
			remove { eventHandlers.RemoveHandler(LayoutCompleteKey, value); }
		}

		public event ErrorEventHandler LayoutFailed
		{
			add { eventHandlers.AddHandler(LayoutFailedKey, value); }
			remove { eventHandlers.RemoveHandler(LayoutFailedKey, value); }
		}

		public event EventHandler LayoutSequenceFinished
		{
			add { eventHandlers.AddHandler(LayoutSequenceFinishedKey, value); }
			remove { eventHandlers.RemoveHandler(LayoutSequenceFinishedKey, value); }
		}

		public event EventHandler AnimationStarted
		{
			add { eventHandlers.AddHandler(AnimationStartedKey, value); }
			remove { eventHandlers.RemoveHandler(AnimationStartedKey, value); }
		}

		public event EventHandler AnimationFinished
		{
			add { eventHandlers.AddHandler(AnimationFinishedKey, value); }
			remove { eventHandlers.RemoveHandler(AnimationFinishedKey, value); }
		}

		public IAlgorithmInfo[] SupportedAlgorithms => supportedAlgorithms;

		public IAlgorithmInfo DefaultAlgorithm => supportedAlgorithms[0];

		public IAlgorithmInfo CurrentAlgorithm => currentAlgorithm;

		public bool IsAnimating => isAnimating;

		public IAnimation Animator => animator;

		/// <summary>
		/// Lays the visible diagram out with the algorithm. A failure leaves the nodes where they
		/// were and is reported through LayoutFailed.
		/// </summary>
		public void Apply(IAlgorithmInfo algorithm)
		{
			if (algorithm == null)
			{
				throw new ArgumentNullException("algorithm");
			}
			Cancel();
			currentAlgorithm = algorithm;
			eventHandlers.Fire(LayoutStartedKey, this, EventArgs.Empty);
			LayoutContext context;
			try
			{
				context = new LayoutContext(graphPanel.DataModel, algorithm.SupportsSubsetEdgeRouting && graphPanel.HasVisibleSelection);
				CreateStep(algorithm).Apply(context);
			}
			catch (Exception ex)
			{
				eventHandlers.Fire(LayoutFailedKey, this, new ErrorEventArgs(ex));
				eventHandlers.Fire(LayoutSequenceFinishedKey, this, EventArgs.Empty);
				return;
			}
			GraphFrame finalFrame = ReadFinalFrame(context);
			if (animator.Enabled)
			{
				// The animator moves the view to each frame's scroller frame: the layout keeps the current view.
				GraphScroller view = new GraphScroller(graphPanel.VisibleCenterLocationGraphCoords, graphPanel.ZoomPercent);
				FrameQueue frames = interpolator.CreateFrame(context.StartFrame, finalFrame, true);
				foreach (GraphFrame frame in frames)
				{
					frame.ScrollerFrame = view;
				}
				animator.Start(frames, true);
				return;
			}
			foreach (INode node in finalFrame.Nodes)
			{
				finalFrame.ApplyNodeBounds(node);
			}
			foreach (IEdge edge in finalFrame.Edges)
			{
				finalFrame.ApplyEdgePath(edge);
			}
			FinishLayout();
		}

		public void Cancel()
		{
			if (isAnimating)
			{
				animator.Stop();
			}
		}

		/// <summary>
		/// Nodes moved by hand win over the frames still to be played.
		/// </summary>
		public void OnNodesMoved()
		{
			Cancel();
		}

		public void Dispose()
		{
			animator.AnimationStarted -= Animator_AnimationStarted;
			animator.AnimationFinished -= Animator_AnimationFinished;
			animator.Dispose();
		}

		private static LayoutStep CreateStep(IAlgorithmInfo algorithm)
		{
			BalloonLayout balloon = algorithm as BalloonLayout;
			if (balloon != null)
			{
				return new BalloonLayoutStep(balloon);
			}
			if (algorithm is CircularLayout)
			{
				return new CircularLayoutStep();
			}
			TreeLayout2 tree = algorithm as TreeLayout2;
			if (tree != null)
			{
				return new TreeLayout2Step(tree);
			}
			if (algorithm is SpringLayout)
			{
				return new SpringLayoutStep();
			}
			if (algorithm is HierarchicalLayout)
			{
				return new HierarchicalLayoutStep();
			}
			throw new NotSupportedException(algorithm.Name);
		}

		private static GraphFrame ReadFinalFrame(LayoutContext context)
		{
			GraphFrame frame = new GraphFrame();
			GraphBuilder graph = context.OutputLayoutGraph;
			foreach (INode node in context.NodeMap.OurNodes)
			{
				Vertex vertex = context.NodeMap.GetYNode(node);
				frame.SetNodeBounds(node, new Rectangle((int)Math.Round(graph.GetX(vertex)), (int)Math.Round(graph.GetY(vertex)), (int)Math.Round(graph.GetWidth(vertex)), (int)Math.Round(graph.GetHeight(vertex))));
			}
			foreach (IEdge edge in context.EdgeMap.OurEdges)
			{
				Point2[] route = graph.GetPath(context.EdgeMap.GetYEdge(edge)).ToArray();
				Point[] path = new Point[route.Length];
				for (int i = 0; i < route.Length; i++)
				{
					path[i] = new Point((int)Math.Round(route[i].X), (int)Math.Round(route[i].Y));
				}
				frame.SetEdgePath(edge, path);
			}
			return frame;
		}

		private void FinishLayout()
		{
			eventHandlers.Fire(LayoutCompleteKey, this, EventArgs.Empty);
			eventHandlers.Fire(LayoutSequenceFinishedKey, this, EventArgs.Empty);
		}

		private void Animator_AnimationStarted(object sender, EventArgs e)
		{
			isAnimating = true;
			eventHandlers.Fire(AnimationStartedKey, this, EventArgs.Empty);
		}

		private void Animator_AnimationFinished(object sender, EventArgs e)
		{
			isAnimating = false;
			eventHandlers.Fire(AnimationFinishedKey, this, EventArgs.Empty);
			FinishLayout();
		}

		/// <summary>
		/// Evenly spaced in-between frames; the last one is the final layout.
		/// </summary>
		private class LinearFrameInterpolator : FrameInterpolator
		{
			public override FrameQueue CreateFrame(GraphFrame firstFrame, GraphFrame finalFrame, bool includeEdges)
			{
				FrameQueue frames = new FrameQueue();
				for (int i = 1; i <= FrameCount; i++)
				{
					frames.Add(new GraphFrame(firstFrame, finalFrame, (float)i / FrameCount, includeEdges));
				}
				return frames;
			}
		}
	}
}
