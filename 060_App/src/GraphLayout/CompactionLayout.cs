/*
 * Runs the compaction phase, turning an orthogonal representation into node coordinates. Enter
 * first prepares every edge by splitting shapes and resetting rank and weight. In mode 1 it adds
 * connections that tie the corners of each node face. It then runs a LabelLayoutStage with the
 * chosen compactor and scales the coordinates. The phase times are written into the
 * LayoutStatistics that SetOwner provided.
 */
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Algorithms;
namespace GraphLayout
{
	internal class CompactionLayout : IStateMachine
	{
		public const short CompactorStandard = 0;
		public const short CompactorAlternate = 1;
		public const short CompactorAdvanced = 2;
		private OrthogonalRepresentation representation;
		private LayoutGraph layoutGraph;
		private short mode;
		private short compactor;
		/// <summary>
		/// Multiplier applied to both coordinates after compaction; SetIndex sets it.
		/// </summary>
		public int Scale;
		private bool allowFlip;
		private LayoutStatistics statistics;
		/// <summary>
		/// Passed to the stage as its Mode; the default is 3.
		/// </summary>
		private int passes = 3;
		public CompactionLayout()
		{
		}
        public virtual void SetState(OrthogonalRepresentation representation)
		{
			this.representation = representation;
			this.layoutGraph = (LayoutGraph)this.representation.Graph();
		}
		public virtual void SetIndex(int index)
		{
			this.Scale = index;
		}
		public virtual void SetOwner(LayoutStatistics owner)
		{
			this.statistics = owner;
		}
		public virtual void Mode(short value)
		{
			this.mode = value;
		}
		public virtual void Compactor(short value)
		{
			this.compactor = value;
		}
		public virtual int Passes()
		{
			return this.passes;
		}
		public virtual void Passes(int value)
		{
			this.passes = value;
		}
		public virtual bool AllowFlip()
		{
			return this.allowFlip;
		}
		public virtual void AllowFlip(bool value)
		{
			this.allowFlip = value;
		}
		/// <summary>
		/// SetState and SetOwner must run first, because both representation and statistics are
		/// dereferenced here.
		/// </summary>
		public virtual void Enter()
		{
			Logger.TraceLine(this, "------->>> Entering Compaction Phase");
			PausableTimer timer = new PausableTimer();
			foreach (Edge current in this.layoutGraph.GetEdgeArray())
			{
				if (!this.representation.IsInserted(current))
				{
					this.representation.SplitShape(current);
				}
			}
			IEdgeCursor edges = this.representation.Graph().GetEdgeCursor();
			while (edges.IsValid)
			{
				this.representation.SetRank(edges.Edge, 1);
				this.representation.SetWeight(edges.Edge, 1.0);
				edges.Advance();
			}
			ITypedAccessor nodeFaces = this.layoutGraph.GetDataProvider(NodeSplitterKeys.NodeFacesKey);
			if (this.mode == 1)
			{
				GraphAlgorithms.ICursor faces = this.representation.Faces();
				while (faces.IsValid)
				{
					Face face = (Face)faces.Current;
					if (nodeFaces.GetBoolValue(face))
					{
						Vertex[] corners = new Vertex[4];
						IEdgeCursor faceEdges = face.GetCursor();
						while (faceEdges.IsValid)
						{
							Edge edge = faceEdges.Edge;
							if (this.representation.GetAngle(edge) == 1)
							{
								// Each corner slot is indexed by the direction value of an edge
								// with angle 1, and stores that edge's source. A direction with no
								// such edge leaves its slot null.
								corners[this.representation.GetDirectionOf(edge).Value()] = edge.Source;
							}
							faceEdges.Advance();
						}
						// Links corners 1 and 0 horizontally and corners 2 and 1 vertically, so
						// the node face keeps its box shape during compaction.
						Connection horizontal = new Connection(corners[1], corners[0], 2, 1, Direction.Right);
						this.representation.AddComponent(horizontal);
						Connection vertical = new Connection(corners[2], corners[1], 2, 1, Direction.Down);
						this.representation.AddComponent(vertical);
					}
					faces.Advance();
				}
			}
			this.statistics.PreprocessingTime = (int)timer.Elapsed();
			timer.Reset();
			LabelLayoutStage stage = new LabelLayoutStage();
			stage.Mode = this.passes;
			switch (this.compactor)
			{
			// An unknown compactor only logs an error, so the stage runs with no main layouter
			// assigned here.
			default:
				Logger.ErrorLine("Unknown Compactor !");
				break;
			case 0:
				stage.MainLayouter = new SspCompactor();
				stage.PreLayouter = new RectangleDecomposer();
				break;
			case 1:
				stage.MainLayouter = new FlowCompactor();
				stage.PreLayouter = new RectangleDecomposer();
				break;
			case 2:
				stage.MainLayouter = new SimplexCompactor();
				stage.PreLayouter = new RectangleDecomposer();
				break;
			}
			IMutableStore coordinates = this.layoutGraph.CreateNodeMap();
			stage.Graph = this.representation;
			stage.Enabled = this.allowFlip;
			stage.ApplyLayout(coordinates);
			this.statistics.MainTime = (int)timer.Elapsed();
			timer.Reset();
			// X and Y use the same scale. For example, point (3, 5) with Scale 10 becomes (30, 50)
			// and is also set as the node's center.
			int scaleX = this.Scale;
			int scaleY = this.Scale;
			INodeCursor nodes = this.layoutGraph.GetNodeCursor();
			while (nodes.IsValid)
			{
				Vertex node = nodes.Node;
				Point2 point = (Point2)coordinates.GetValue(node);
				Point2 scaled = new Point2(point.X * scaleX, point.Y * scaleY);
				coordinates.SetObject(node, scaled);
				this.layoutGraph.SetCenter(node, scaled.X, scaled.Y);
				nodes.Advance();
			}
			this.layoutGraph.RegisterNodeMap(coordinates);
			this.statistics.InitTime = stage.Phase1Time;
			this.statistics.HeuristicTime = stage.Phase2Time;
			this.statistics.MainLoopTime = stage.Phase3Time;
			this.statistics.PostStepTime = stage.Phase4Time;
			Logger.TraceLine(this, "Prof: -> Total running time of compaction Phase: " + timer);
			Logger.TraceLine(this, "<<<------- Leaving Compaction Phase");
		}
	}
}
