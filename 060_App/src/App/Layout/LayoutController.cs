/*
 * Runs a PausableLayouter over a LayoutGraph, either on the caller's thread or on a background
 * thread, and lets other threads steer the run while it is going. Apply stores the graph in
 * currentGraph for the length of the run and chooses an execution policy based on whether the
 * graph is a MappedLayoutGraph. When automatic structure updates are on and the mapped graph's
 * original is a Graph2, Apply attaches a change listener for the run. Update, Evaluate and Run do
 * something only while the layouter runs and currentGraph is set. The per-node setters go through
 * whichever execution policy the latest Apply installed.
 */
using GraphLayout;
using App.Maps;
using GraphAlgorithms;
using App.Geometry;
namespace App.Layout
{
    internal class LayoutController : ILayoutStep
    {
        private readonly PausableLayouter layouter;
        /// <summary>
        /// The constructor makes this the same object as the layouter's termination criterion, so
        /// MaxTime and Quality change when the running layout stops.
        /// </summary>
        private DefaultThresholdPolicy thresholdPolicy;
        private bool automaticStructureUpdate;
        private OutputRestriction outputRestriction;
        /// <summary>
        /// Set at the start of Apply and cleared in its finally block, so it is non-null only while
        /// Apply is in progress; CompletionWaiter also reads it.
        /// </summary>
        private LayoutGraph currentGraph;
        /// <summary>
        /// Both stages are cached per layout run and reset to null by Apply, so a stage built for
        /// one graph is never reused on the next.
        /// </summary>
        private LayouterStage.NodeCenteringStage centeringStage;
        private LayouterStage.NodeMoveStage moveStage;
        public LayoutController()
        {
            outputRestriction = OutputRestriction.None;
            layouter = new PausableLayouter(false);
            layouter.TerminationCriterion = thresholdPolicy = new DefaultThresholdPolicy();
            layouter.AddStage(new CoolDownOptions());
            // Initialize is virtual and called from the constructor, so an override runs before
            // any derived constructor body has run.
            Initialize();
        }
        public virtual void Initialize()
        {
            layouter.DisableAllStages();
        }
        public virtual bool AutomaticStructureUpdateEnabled
        {
            set
            {
                automaticStructureUpdate = value;
            }
            get
            {
                return automaticStructureUpdate;
            }
        }
        /// <see cref="ILayoutStep.TryApply(LayoutGraph)" />
        public virtual bool TryApply(LayoutGraph graph)
        {
            return layouter.TryApply(graph);
        }
        /// <see cref="ILayoutStep.Apply(LayoutGraph)" />
        public virtual void Apply(LayoutGraph graph)
        {
            currentGraph = graph;
            // Clearing the stages makes Update and Evaluate rebuild them against the new graph on
            // first use.
            centeringStage = null;
            moveStage = null;
            GraphChangeApplier changeApplier = null;
            if (graph is MappedLayoutGraph)
            {
                MappedLayoutGraph mappedGraph = (MappedLayoutGraph)graph;
                IDataProvider originalGraph = mappedGraph.OriginalGraph;
                // The listener is attached only when both conditions hold; otherwise changes to
                // the original graph are not forwarded during this run.
                if (automaticStructureUpdate && originalGraph is Graph2)
                {
                    changeApplier = new GraphChangeApplier(layouter, mappedGraph);
                    ((Graph2)originalGraph).AddListener(changeApplier);
                }
                layouter.ExecutionPolicy = new GraphAdapter(layouter);
            }
            else
            {
                layouter.ExecutionPolicy = new DirectGraphAdapter();
            }
            try
            {
                // The restriction is applied and activated before the layout and deactivated after
                // it. Deactivate sits inside the try block, so it is skipped if layouter.Apply
                // throws, while the finally block still runs.
                outputRestriction.Apply(layouter);
                outputRestriction.Activate(layouter, graph);
                layouter.Apply(graph);
                outputRestriction.Deactivate(layouter, graph);
            }
            finally
            {
                // A non-null changeApplier means the graph was a MappedLayoutGraph whose original
                // is a Graph2, so both casts hold.
                if (changeApplier != null)
                {
                    ((Graph2)((MappedLayoutGraph)graph).OriginalGraph).RemoveListener(changeApplier);
                    changeApplier = null;
                }
                // Once this is cleared, Update, Evaluate and Run do nothing until the next Apply.
                currentGraph = null;
            }
        }
        public virtual System.Threading.Thread LayoutAsync(LayoutGraph graph)
        {
            // The thread runs a full Apply. IsBackground means it does not keep the process alive,
            // and the returned thread can be joined to wait for the layout.
            var thread = new System.Threading.Thread(o =>
            {
                Apply(graph);
            });
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }
        public virtual void Update()
        {
            if (layouter.IsRunning && currentGraph != null)
            {
                // The stage is made on first use in each layout and then kept, so it stays bound to
                // the graph of that layout.
                if (centeringStage == null)
                {
                    centeringStage = new LayouterStage.NodeCenteringStage(layouter, currentGraph);
                }
                centeringStage.CenterNodes();
            }
        }
        /// <summary>
        /// Returns the result of MoveNodes, or 0 when no layout is running or no graph is set.
        /// </summary>
        public virtual double Evaluate(double dx, double dy)
        {
            if (layouter.IsRunning && currentGraph != null)
            {
                // The move stage is created lazily once per layout, in the same way as the
                // centering stage.
                if (moveStage == null)
                {
                    moveStage = new LayouterStage.NodeMoveStage(layouter, currentGraph);
                }
                return moveStage.MoveNodes(dx, dy);
            }
            return 0;
        }
        public virtual void Cancel()
        {
            layouter.NotifyWaiters();
        }
        public virtual long LastWakeupTime
        {
            get
            {
                return layouter.LastCheckTime;
            }
        }
        public virtual void QueueEvent(System.EventHandler handler, System.EventArgs args)
        {
            layouter.ExecutionPolicy.Execute(new EventInvoker(handler, args));
        }
        public virtual void Wake()
        {
            layouter.RequestStop();
        }
        public virtual bool Stopped
        {
            get
            {
                return layouter.IsCanceled;
            }
        }
        public virtual bool Sleeping
        {
            get
            {
                return layouter.IsWaiting;
            }
        }
        public virtual bool Running
        {
            get
            {
                return layouter.IsRunning;
            }
        }
        public virtual double WorkingRatio
        {
            set
            {
                layouter.CoolingFactor = value;
            }
            get
            {
                return layouter.CoolingFactor;
            }
        }
        public virtual double PreferredEdgeLength
        {
            set
            {
                layouter.NodeSpacing = value;
            }
        }
        public virtual double PreferredNodeDistance
        {
            set
            {
                layouter.EdgeSpacing = value;
            }
        }
        public virtual void SetEdgeWeight(Edge edge, double value)
        {
            layouter.ExecutionPolicy.MoveBy(edge, value);
        }
        public virtual void SetNodeMass(Vertex node, double value)
        {
            layouter.ExecutionPolicy.SetHeightOf(node, value);
        }
        public virtual void SetNodeSize(Vertex node, double width, double height)
        {
            layouter.ExecutionPolicy.SetSize(node, width, height);
        }
        public virtual void SetNodePriority(Vertex node, double value)
        {
            layouter.ExecutionPolicy.SetLabelHeight(node, value);
        }
        public virtual void SetNodeRadius(Vertex node, double value)
        {
            layouter.ExecutionPolicy.SetWidthOf(node, value);
        }
        public virtual double GetNodeMetric(Vertex node)
        {
            // Gives 0 when the layouter has no force node for the vertex; otherwise it gives that
            // node's minimum Y.
            IVertex vertex = layouter.GetForceNode(node);
            if (vertex == null)
            {
                return 0;
            }
            return vertex.GetMinY();
        }
        public virtual void SetNodeMargin(Vertex node, double value)
        {
            layouter.ExecutionPolicy.SetXOf(node, value);
        }
        public virtual void SetNodeOffset(Vertex node, double value)
        {
            layouter.ExecutionPolicy.SetYOf(node, value);
        }
        public virtual Point2 GetNodeLocation(Vertex node)
        {
            return layouter.GetNodeCenter(node);
        }
        public virtual double GetNodeX(Vertex node)
        {
            return layouter.GetNodeCenter(node).X;
        }
        public virtual double GetNodeY(Vertex node)
        {
            return layouter.GetNodeCenter(node).Y;
        }
        public virtual long MaxTime
        {
            set
            {
                thresholdPolicy.MaxTicks = value;
            }
            get
            {
                return thresholdPolicy.MaxTicks;
            }
        }
        public virtual double Quality
        {
            set
            {
                thresholdPolicy.Factor = value;
            }
            get
            {
                return thresholdPolicy.Factor;
            }
        }
        public virtual void Start()
        {
            Run(false);
        }
        public virtual void Run(bool waitForCompletion)
        {
            // Does nothing unless a layout is running on a graph.
            if (Running && currentGraph != null)
            {
                // The check is needed because CompletionWaiter casts currentGraph to
                // MappedLayoutGraph.
                if (!(currentGraph is MappedLayoutGraph))
                {
                    throw new System.InvalidOperationException("The given graph is not an instance of CopiedGraphLayout");
                }
                var waiter = new CompletionWaiter(this);
                if (waitForCompletion)
                {
                    // The lock is taken before the waiter is queued, and the waiter takes the same
                    // lock to pulse. If another thread runs the waiter, its PulseAll cannot happen
                    // until Monitor.Wait has released the lock, so the signal is never lost. If
                    // the policy runs it inline, the lock is re-entered on the same thread.
                    lock (waiter)
                    {
                        layouter.ExecutionPolicy.Execute(waiter);
                        do
                        {
                            layouter.NotifyWaiters();
                            // The 100 ms timeout makes the loop re-check isComplete and Running.
                            // The loop therefore ends when the waiter has run or when the layouter
                            // has stopped, even if the waiter never runs.
                            System.Threading.Monitor.Wait(waiter, 100);
                        }
                        while (!waiter.isComplete && Running);
                    }
                    return;
                }
                // Without waiting, the waiter is only queued, and SyncElements runs whenever the
                // policy executes it.
                layouter.ExecutionPolicy.Execute(waiter);
            }
        }
        /// <summary>
        /// By default no restriction is applied.
        /// </summary>
        public virtual OutputRestriction OutputRestriction
        {
            get
            {
                return outputRestriction;
            }
            set
            {
                outputRestriction = value;
            }
        }
        public virtual void Resume()
        {
            layouter.StopAndWait();
        }
        /// <summary>
        /// Wraps an event handler so it can be queued on the execution policy. The handler is
        /// invoked with a null sender on whichever thread the policy uses.
        /// </summary>
        private sealed class EventInvoker : IRunnable
        {
            private readonly System.EventHandler handler;
            private readonly System.EventArgs args;
            public EventInvoker(System.EventHandler handler, System.EventArgs args)
            {
                this.handler = handler;
                this.args = args;
            }
            public void Run()
            {
                handler(null, args);
            }
        }
        private sealed class CompletionWaiter : IRunnable
        {
            /// <summary>
            /// Written and read under the waiter's own lock: Run checks it after each Monitor.Wait.
            /// </summary>
            internal bool isComplete;
            private readonly LayoutController controller;
            public CompletionWaiter(LayoutController controller)
            {
                this.controller = controller;
            }
            public void Run()
            {
                // The finally block sets isComplete and pulses even if SyncElements throws, so a
                // waiting Run call still leaves its loop.
                try
                {
                    ((MappedLayoutGraph)controller.currentGraph).SyncElements();
                }
                finally
                {
                    lock (this)
                    {
                        isComplete = true;
                        System.Threading.Monitor.PulseAll(this);
                    }
                }
            }
        }
    }
}
