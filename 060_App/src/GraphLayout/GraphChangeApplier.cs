/*
 * Turns graph change events into tasks registered on a PausableLayouter, which runs them later
 * against a MappedLayoutGraph. Creating or reinserting a node or edge queues a task that copies it
 * into the mapped graph. After a removal, the queued task looks up the copy by key, removes it,
 * and raises the widths of the neighbours of the original node or of both edge endpoints. Each
 * task holds only the applier and the element, so the mapped graph is read when the task runs, not
 * when it is queued.
 */
namespace GraphLayout
{
    using System;
    using GraphAlgorithms;
    using App.Maps;

    internal class GraphChangeApplier : INodeVisitor
    {
        private PausableLayouter layouter;

        private MappedLayoutGraph graph;

        /// <summary>
        /// Both arguments are required; a null throws ArgumentNullException before any field is
        /// set.
        /// </summary>
        public GraphChangeApplier(PausableLayouter layouter, MappedLayoutGraph graph)
        {
            if (layouter == null) throw new ArgumentNullException("layouter must not be null");
            if (graph == null) throw new ArgumentNullException("graph must not be null");
            this.layouter = layouter;
            this.graph = graph;
        }

        /// <summary>
        /// Event types other than the six checked here queue nothing. The payload is cast to Vertex
        /// or Edge according to the type, so a mismatched payload throws InvalidCastException.
        /// </summary>
        public virtual void HandleChange(GraphChangeEvent change)
        {
            if (change.Type == Phase.NodeCreation || change.Type == Phase.NodeReinsertion)
                QueueNodeRemoval((Vertex)change.Data);
            if (change.Type == Phase.EdgeCreation || change.Type == Phase.EdgeReinsertion)
                QueueEdgeRemoval((Edge)change.Data);
            if (change.Type == Phase.PostNodeRemoval)
                QueueNodeUpdate((Vertex)change.Data);
            if (change.Type == Phase.PostEdgeRemoval)
                QueueEdgeUpdate((Edge)change.Data);
        }

        protected virtual void QueueEdgeUpdate(Edge edge)
        {
            layouter.RegisterListener(new EdgeUpdateTask(this, edge));
        }

        /// <summary>
        /// The mapped copy is removed first, then the widths around both endpoints of the original
        /// edge are raised.
        /// </summary>
        protected virtual void MoveEdge(Edge copy, Edge original)
        {
            graph.RemoveEdge(copy);
            IncreaseNodeWeights(original.Source);
            IncreaseNodeWeights(original.Target);
        }

        protected virtual void QueueNodeUpdate(Vertex vertex)
        {
            layouter.RegisterListener(new NodeUpdateTask(this, vertex));
        }

        protected virtual void MoveNode(Vertex copy, Vertex original)
        {
            graph.RemoveNode(copy);
            IncreaseNodeWeights(original);
        }

        protected virtual void QueueEdgeRemoval(Edge edge)
        {
            layouter.RegisterListener(new EdgeRemoveTask(this, edge));
        }

        protected virtual void QueueNodeRemoval(Vertex vertex)
        {
            layouter.RegisterListener(new NodeRemoveTask(this, vertex));
        }

        /// <summary>
        /// Each neighbour's width in the execution policy becomes its force node's minimum Y plus
        /// 0.5, capped at 1. A neighbour without a force node counts as 0 and gets 0.5. For
        /// example, a minimum Y of 0.3 gives 0.8, and 0.7 gives 1.
        /// </summary>
        protected virtual void IncreaseNodeWeights(Vertex vertex)
        {
            var cursor = vertex.EnumerateNeighborNodes();
            while (cursor.IsValid)
            {
                var neighbor = cursor.Node;
                var weight = 0d;
                var forceNode = layouter.GetForceNode(neighbor);
                if (forceNode != null)
                    weight = forceNode.GetMinY();
                layouter.ExecutionPolicy.SetWidthOf(neighbor, Math.Min(1, weight + 0.5));
                cursor.Advance();
            }
        }

        private class EdgeUpdateTask : IRunnable
        {
            private readonly Edge edge;

            private readonly GraphChangeApplier applier;

            public EdgeUpdateTask(GraphChangeApplier applier, Edge edge)
            {
                this.applier = applier;
                this.edge = edge;
            }

            public void Run()
            {
                // Does nothing when no copy exists for the key or the copy is no longer in the
                // mapped graph, so a repeated or late task has no effect.
                var copy = applier.graph.GetEdgeByKey(edge);
                if (copy == null) return;
                if (!applier.graph.Contains(copy)) return;
                applier.MoveEdge(copy, edge);
            }
        }

        private class NodeUpdateTask : IRunnable
        {
            private readonly Vertex vertex;

            private readonly GraphChangeApplier applier;

            public NodeUpdateTask(GraphChangeApplier applier, Vertex vertex)
            {
                this.applier = applier;
                this.vertex = vertex;
            }

            public void Run()
            {
                // Only a missing copy is checked here, not whether the copy is still in the mapped
                // graph as the edge task does.
                var copy = applier.graph.GetNodeByKey(vertex);
                if (copy == null) return;
                applier.MoveNode(copy, vertex);
            }
        }

        private class EdgeRemoveTask : IRunnable
        {
            private readonly Edge edge;

            private readonly GraphChangeApplier applier;

            public EdgeRemoveTask(GraphChangeApplier applier, Edge edge)
            {
                this.applier = applier;
                this.edge = edge;
            }

            public void Run()
            {
                applier.graph.CopyEdge(edge);
            }
        }

        private class NodeRemoveTask : IRunnable
        {
            private readonly Vertex vertex;

            private readonly GraphChangeApplier applier;

            public NodeRemoveTask(GraphChangeApplier applier, Vertex vertex)
            {
                this.applier = applier;
                this.vertex = vertex;
            }

            public void Run()
            {
                applier.graph.CopyNode(vertex);
            }
        }
    }
}
