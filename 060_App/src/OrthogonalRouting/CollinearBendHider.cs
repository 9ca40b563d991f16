/*
 * Hides the interior path points that lie collinear with their neighbours while the wrapped core
 * layouter runs, then puts them back. Apply strips such points from each selected edge and
 * remembers each one's original index and its offset from the path's first point. It then calls
 * the core layouter and reinserts each point at its index, relative to the edge's new first point.
 * Edges are chosen by a boolean data provider under SelectedEdgesKey, and without one every edge
 * is processed.
 */
using System;
using App.Geometry;
using GraphAlgorithms;
using App.Maps;
using OrthogonalRouting;
using GraphLayout;
using Collections;
using zaldaNia.yFiles.Util;

namespace OrthogonalRouting
{
    internal class CollinearBendHider : LayoutStageBase
    {
        public CollinearBendHider(ILayoutStep coreLayouter) : base(coreLayouter)
        {
        }

        /// <summary>
        /// Always true, because the stage has no requirements of its own.
        /// </summary>
        public override bool TryApply(LayoutGraph graph)
        {
            return true;
        }

        public override void Apply(LayoutGraph graph)
        {
            IObjectList hiddenBends = new ObjectList();
            ITypedAccessor selection = graph.GetDataProvider(CollinearBendHider.SelectedEdgesKey);
            IEdgeCursor edgeCursor = graph.GetEdgeCursor();
            while (edgeCursor.IsValid)
            {
                Edge edge = edgeCursor.Edge;
                // Assumes a path of at least two points; the first and last points are never
                // candidates, since only points with a successor are tested.
                if (selection == null || selection.GetBoolValue(edge))
                {
                    ObjectLinkedList path = graph.GetPathList(edge);
                    ChainLink cell = path.FirstCell;
                    Point2 previous = (Point2)cell.Info;
                    Point2 origin = previous;
                    cell = cell.GetPrevious();
                    Point2 current = (Point2)cell.Info;
                    // index is the candidate's position in the unmodified path, so it still counts
                    // points that were already removed.
                    int index = 1;
                    int count = path.Count;
                    for (cell = cell.GetPrevious(); cell != null; cell = cell.GetPrevious())
                    {
                        Point2 next = (Point2)cell.Info;
                        // After a removal, previous stays where it is, so the next candidate is
                        // tested against the same anchor.
                        if (GeometryUtils.AreCollinear(previous, next, current))
                        {
                            CollinearBendHider.HiddenBend bend = new CollinearBendHider.HiddenBend();
                            checked
                            {
                                bend.edge = edgeCursor.Edge;
                                bend.index = index;
                                // The offset is relative to the first point, so the restored bend
                                // follows the source end: an origin of (10,10) and a bend at
                                // (10,30) give offset (0,20), and with a new first point of
                                // (50,10) the bend returns at (50,30).
                                bend.offset = new Point2(current.XCoord - origin.XCoord, current.YCoord - origin.YCoord);
                                hiddenBends.Add(bend);
                                // cell.GetNext() is the current point's cell, because the walk
                                // advances with GetPrevious.
                                path.RemoveCell(cell.GetNext());
                                current = next;
                            }
                        }
                        else
                        {
                            previous = current;
                            current = next;
                        }
                        index++;
                    }
                    // The path is written back only when something was removed.
                    if (path.Count < count)
                    {
                        graph.SetPath(edgeCursor.Edge, path);
                    }
                }
                edgeCursor.Advance();
            }
            CoreLayouter.Apply(graph);
            // Bends are restored in the order they were recorded, which is ascending index for
            // each edge, so each insertion rebuilds the positions that later indices assume.
            IObjectIterator iterator = hiddenBends.GetIterator();
            while (iterator.HasNext)
            {
                CollinearBendHider.HiddenBend bend = (CollinearBendHider.HiddenBend)iterator.Next();
                ObjectLinkedList path = graph.GetPathList(bend.edge);
                Point2 first = (Point2)path.First;
                ChainLink cell;
                // Counts bend.index cells from the first one, using up the index field.
                for (cell = path.FirstCell; cell != null; cell = cell.GetPrevious(), bend.index--)
                {
                    if (bend.index <= 0)
                    {
                        break;
                    }
                }
                Point2 restored = new Point2(first.XCoord + bend.offset.XCoord, first.YCoord + bend.offset.YCoord);
                path.InsertAfter(restored, cell);
                graph.SetPath(bend.edge, path);
            }
        }

        static CollinearBendHider()
        {
            CollinearBendHider.SelectedEdgesKey = "CollinearBendHider#SELECTED_EDGES";
        }

        public static readonly object SelectedEdgesKey;

        internal class HiddenBend
        {
            internal Point2 offset;

            internal Edge edge;

            internal int index;
        }
    }
}
