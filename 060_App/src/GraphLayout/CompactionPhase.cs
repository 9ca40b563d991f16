/*
 * Runs one compaction pass over an orthogonal representation. A GridLayout built from the
 * representation is computed first. A LabelLayoutStage then compacts its output network, using the
 * compactor chosen by CompactorKind and the configured segment strategy, and the result is written
 * back to the layout graph. SetState must come before Enter, since Enter reads Context and Graph.
 * SetOwner must supply the statistics object that Enter fills with step timings, width, height and
 * total span. The timer is reset after the first two steps, so each stored time covers only its
 * own step.
 */
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using Algorithms;
using Geometry;

namespace GraphLayout
{
    internal class CompactionPhase : IStateMachine
    {
        public virtual bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// The representation's graph is cast to LayoutGraph, so any other graph type makes the
        /// cast throw.
        /// </summary>
        public virtual void SetState(OrthogonalRepresentation state)
        {
            Graph = (LayoutGraph)state.Graph();
            Context = state;
        }

        public virtual short PreferredWedge
        {
            get { return preferredWedge; }
            set { preferredWedge = value; }
        }

        /// <summary>
        /// The value becomes MaximumGap, which Enter passes to GridLayout together with the
        /// preferred wedge.
        /// </summary>
        public virtual void SetIndex(int index)
        {
            MaximumGap = index;
        }

        public virtual short CompactorKind
        {
            set { compactorKind = value; }
        }

        public virtual int MinimumGap
        {
            get { return minimumGap; }
            set { minimumGap = value; }
        }

        public virtual bool PreserveOrder
        {
            set { preserveOrder = value; }
        }

        public virtual ISegmentVisitor Strategy
        {
            set { strategy = value; }
        }

        public virtual void SetOwner(LayoutStatistics owner)
        {
            statistics = owner;
        }

        public virtual void Enter()
        {
            Logger.TraceLineAtLevel(this, 1, "------->>> Entering Compaction Phase");
            var timer = new PausableTimer();
            Logger.TraceLineAtLevel(this, 2, "-----> Introduce dummy nodes for labels");
            Logger.TraceLineAtLevel(this, 2, "-----> Split nodes");
            var layout = new GridLayout(Context, preferredWedge, MaximumGap);
            // PreserveOrder reaches GridLayout through a static call, while Enabled goes to this
            // instance's SimplifyEdges setter.
            GridLayout.SetDebugMode(preserveOrder);
            layout.set_SimplifyEdges(Enabled);
            layout.ComputeLayout();
            statistics.PreprocessingTime = (int)timer.Elapsed();
            timer.Reset();
            Logger.TraceLineAtLevel(this, 2, "-----> Do compaction");
            var stage = new LabelLayoutStage();
            stage.MainLayouter = CreateCompactor();
            stage.Graph = layout.get_OutputNetwork();
            // One node map on the output network's graph carries the compaction result from the
            // stage into layout.ApplyLayout and is then registered on that graph.
            var store = layout.get_OutputNetwork().Graph().CreateNodeMap();
            var cells = layout.get_NodeCells();
            // Only a RectangleDecomposer2 strategy receives the node cells as its filter; any
            // other strategy is used as given.
            if (strategy is RectangleDecomposer2) ((RectangleDecomposer2)strategy).set_Filter(cells);
            stage.PreLayouter = strategy;
            stage.Mode = minimumGap;
            stage.ApplyLayout(store);
            statistics.MainTime = (int)timer.Elapsed();
            timer.Reset();
            layout.ApplyLayout(store, Graph);
            layout.get_OutputNetwork().Graph().RegisterNodeMap(store);
            statistics.PostprocessingTime = (int)timer.Elapsed();
            statistics.TotalEdgeLength = layout.get_TotalSpan();
            statistics.Height = layout.get_Height();
            statistics.Width = layout.get_Width();
            statistics.InitTime = stage.Phase1Time;
            statistics.HeuristicTime = stage.Phase2Time;
            statistics.MainLoopTime = stage.Phase3Time;
            statistics.PostStepTime = stage.Phase4Time;
            Logger.TraceLineAtLevel(this, 3, "-> Total running time of compaction Phase: " + timer);
            Logger.TraceLineAtLevel(this, 1, "<<<------- Leaving Compaction Phase");
        }

        /// <summary>
        /// CompactorKind 0, 1 and 2 give a new SspCompactor, FlowCompactor or SimplexCompactor. Any
        /// other value logs an error and returns null, which Enter then sets as the stage's main
        /// layouter.
        /// </summary>
        protected virtual ISegmentAction CreateCompactor()
        {
            switch (compactorKind)
            {
                case 0:
                    return new SspCompactor();
                case 1:
                    return new FlowCompactor();
                case 2:
                    return new SimplexCompactor();
                default:
                    Logger.ErrorLine("Unknown Compactor !");
                    return null;
            }
        }

        public static readonly object BorderDpKey;

        protected OrthogonalRepresentation Context;

        protected LayoutGraph Graph;

        private ISegmentVisitor strategy;

        private short preferredWedge;

        protected short compactorKind;

        /// <summary>
        /// minimumGap 3 and MaximumGap 50 apply until MinimumGap or SetIndex changes them.
        /// </summary>
        protected int minimumGap = 3;

        protected int MaximumGap = 50;

        private bool preserveOrder;

        private LayoutStatistics statistics;

        private bool enabled;

        /// <summary>
        /// Because the default strategy is a RectangleDecomposer2, Enter passes it the node cells
        /// unless Strategy is replaced.
        /// </summary>
        public CompactionPhase()
        {
            strategy = new RectangleDecomposer2();
        }

        static CompactionPhase()
        {
            BorderDpKey = "y.layout.orthogonal.kandinsky.KanCompactor.BORDER_DPKEY";
        }
    }
}
