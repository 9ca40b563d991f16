/*
 * Sorts edges at one node by how tightly their port constraint at that node is set. Each edge is
 * scored from the constraint at the end that touches node: -8 if the constraint is strong, plus -4
 * if its side is exactly 1, 2, 4 or 8. Lower scores sort first. The node must be set, by the
 * constructor or SetNode, before sorting.
 */
using System.Collections;

namespace GraphLayout {
    internal class SideComparer : IComparer
    {
        private const int StrongAdjustment = -8;

        private const int SideAdjustment = -4;

        private const int NoAdjustment = 0;

        private App.Maps.LayoutGraph graph;

        private GraphAlgorithms.Vertex node;

        public SideComparer(App.Maps.LayoutGraph graph, GraphAlgorithms.Vertex node)
        {
            this.graph = graph;
            this.node = node;
        }

        /// <summary>
        /// Scores are -12 for a strong single-side constraint, -8 for any other strong one, -4 for
        /// a single side without strength, and 0 for none. In an ascending sort the most
        /// constrained edges therefore come first, and equal scores return 0.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            int adjustForStrongTwin = 0;
            int adjustForStrongTwin2 = 0;
            GraphAlgorithms.Edge first = (GraphAlgorithms.Edge) x;
            GraphAlgorithms.Edge second = (GraphAlgorithms.Edge) y;
            App.Maps.PortSide anchors;
            // The source end is used whenever node is the edge's source, so for a self-loop the
            // source constraint decides.
            if (node == first.Source)
            {
                anchors = App.Maps.PortSide.GetSourceConstraint(graph, first);
            }
            else
            {
                anchors = App.Maps.PortSide.GetTargetConstraint(graph, first);
            }
            App.Maps.PortSide anchors2;
            if (node == second.Source)
            {
                anchors2 = App.Maps.PortSide.GetSourceConstraint(graph, second);
            }
            else
            {
                anchors2 = App.Maps.PortSide.GetTargetConstraint(graph, second);
            }
            if (anchors != null && anchors.Strong)
            {
                adjustForStrongTwin = -8;
            }
            int anchorSideValue = this.GetAnchorSideValue(anchors);
            adjustForStrongTwin += anchorSideValue;
            if (anchors2 != null && anchors2.Strong)
            {
                adjustForStrongTwin2 = -8;
            }
            anchorSideValue = this.GetAnchorSideValue(anchors2);
            adjustForStrongTwin2 += anchorSideValue;
            if (adjustForStrongTwin < adjustForStrongTwin2)
            {
                return -1;
            }
            if (adjustForStrongTwin > adjustForStrongTwin2)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// A null constraint, and side codes 0, 3, 5, 6, 7 or any other value, score 0; only the
        /// single sides 1, 2, 4 and 8 score -4.
        /// </summary>
        private int GetAnchorSideValue(App.Maps.PortSide anchors)
        {
            int score = 0;
            if (anchors != null)
            {
                switch ((int)anchors.Side)
                {
                    case 0:
                        score = 0;
                        break;
                    case 1:
                        score = -4;
                        break;
                    case 2:
                        score = -4;
                        break;
                    case 3:
                        break;
                    case 4:
                        score = -4;
                        break;
                    case 5:
                        break;
                    case 6:
                        break;
                    case 7:
                        break;
                    case 8:
                        score = -4;
                        break;
                    default:
                        break;
                }
            }
            return score;
        }

        /// <summary>
        /// Lets one comparer be reused for another node. Change it only between sorts, since every
        /// score depends on it.
        /// </summary>
        public virtual void SetNode(GraphAlgorithms.Vertex value)
        {
            node = value;
        }
    }
}
