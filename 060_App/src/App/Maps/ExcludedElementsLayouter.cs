/*
 * Hides every node whose entry in the selected-nodes provider is false, together with each edge
 * touching such a node. It lets the core layouter work on what remains, then puts the hidden
 * elements back. Apply and TryApply run the same remove, lay out, restore sequence. The two lists
 * carry the removed elements from the first step to the last, so one instance holds per-call state
 * between those steps.
 */
namespace App.Maps {
    
    
    internal class ExcludedElementsLayouter : LayoutStageBase {
        
        /// <summary>
        /// Holds edges taken out by RemoveExcluded until RestoreExcluded adds them back;
        /// RestoreExcluded drains it, so it is empty again after each Apply or TryApply.
        /// </summary>
        internal GraphAlgorithms.EdgeList2 removedEdges;
        
        /// <summary>
        /// Holds nodes taken out by RemoveExcluded; drained by RestoreExcluded in the same call.
        /// </summary>
        internal GraphAlgorithms.NodeList removedNodes;
        
        public ExcludedElementsLayouter(ILayoutStep coreLayouter) : 
                this() {
            this.CoreLayouter = coreLayouter;
        }
        
        public ExcludedElementsLayouter() {
            this.removedEdges = new GraphAlgorithms.EdgeList2();
            this.removedNodes = new GraphAlgorithms.NodeList();
        }
        
        public override void Apply(LayoutGraph graph) {
            // Without a core layouter nothing is removed or laid out, so the graph is left
            // untouched.
            if ((this.CoreLayouter != null)) {
                this.RemoveExcluded(graph);
                this.LayoutCore(graph);
                this.RestoreExcluded(graph);
            }
        }
        
        public override bool TryApply(LayoutGraph graph) {
            if ((this.CoreLayouter != null)) {
                this.RemoveExcluded(graph);
                bool flag = this.CoreLayouter.TryApply(graph);
                this.RestoreExcluded(graph);
                return flag;
            }
            // With no core layouter there is nothing that could fail, so success is reported.
            return true;
        }
        
        /// <summary>
        /// Edges are removed before nodes so that no removed node still carries edges. A node
        /// counts as excluded when its entry in the selected-nodes provider is false.
        /// </summary>
        private void RemoveExcluded(GraphAlgorithms.Graph2 graph) {
            GraphAlgorithms.ITypedAccessor included = graph.GetDataProvider(LayouterKeys.SelectedNodesKey);
            if ((included != null)) {
                for (GraphAlgorithms.IEdgeCursor edgeCursor = graph.GetEdgeCursor(); edgeCursor.IsValid; edgeCursor.Advance()) {
                    GraphAlgorithms.Edge edge = edgeCursor.Edge;
                    if (((included.GetBoolValue(edge.Source) == false) 
                                || (included.GetBoolValue(edge.Target) == false))) {
                        this.removedEdges.PushFirst(edge);
                        graph.RemoveEdgeSilently(edge);
                    }
                }
                for (GraphAlgorithms.INodeCursor nodeCursor = graph.GetNodeCursor(); nodeCursor.IsValid; nodeCursor.Advance()) {
                    if ((included.GetBoolValue(nodeCursor.Node) == false)) {
                        this.removedNodes.PushFirst(nodeCursor.Node);
                        graph.RemoveNodeSilently(nodeCursor.Node);
                    }
                }
            }
        }
        
        private void RestoreExcluded(GraphAlgorithms.Graph2 graph) {
            // Nodes go back first because each restored edge needs both of its endpoints in the
            // graph. When the provider was missing, both lists are empty and nothing happens here.
            for (; (this.removedNodes.Empty == false); ) {
                graph.AddNodeSilently(this.removedNodes.PopNode());
            }
            for (; (this.removedEdges.Empty == false); ) {
                graph.AddEdgeSilently(this.removedEdges.RemoveLastEdge());
            }
        }
    }
}
