using App.Geometry;
using GraphAlgorithms;

namespace App.Maps
{
	/// <summary>
	/// Determines the side of a node at which each end of an edge's path crosses the node border.
	/// </summary>
	internal class PortSideAssigner
	{
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public PortSideAssigner()
		{
        }

        public virtual PortSide GetSideOfPort(LayoutGraph graph, Edge edge, bool atSource, bool strong)
        {
            var sourceNode = atSource ? edge.Source : edge.Target;
            // The node box is grown by 2 on each side, so a segment ending right at the border
            // still crosses the tested box.
            var left = graph.GetX(sourceNode) - 2;
            var top = graph.GetY(sourceNode) - 2;
            var right = left + graph.GetWidth(sourceNode) + 4;
            var bottom = top + graph.GetHeight(sourceNode) + 4;
            LineSegment path;
            var edgeLayout = graph.GetPath(edge);
            if (atSource)
            {
                path = edgeLayout.GetSegment(0);
            }
            else
            {
                // For the target end, the last segment of the path is used, starting at the
                // next-to-last point.
                path = edgeLayout.GetSegment(edgeLayout.PointCount() - 2);
            }
            var firstEndPoint = path.FirstEndPoint;
            var secondEndPoint = path.SecondEndPoint;
            // The box edges are tested in the order of these four checks; when a segment crosses
            // two of them, the first match wins.
            if (GeometryUtils.SegmentsIntersect(left, top, left, bottom, firstEndPoint.XCoord, firstEndPoint.YCoord, secondEndPoint.XCoord, secondEndPoint.YCoord))
            {
                return PortSide.ForSideStrength(SideKind.West, strong);
            }
            if (GeometryUtils.SegmentsIntersect(left, top, right, top, firstEndPoint.XCoord, firstEndPoint.YCoord, secondEndPoint.XCoord, secondEndPoint.YCoord))
            {
                return PortSide.ForSideStrength(SideKind.North, strong);
            }
            if (GeometryUtils.SegmentsIntersect(right, bottom, left, bottom, firstEndPoint.XCoord, firstEndPoint.YCoord, secondEndPoint.XCoord, secondEndPoint.YCoord))
            {
                return PortSide.ForSideStrength(SideKind.South, strong);
            }
            if (GeometryUtils.SegmentsIntersect(right, bottom, right, top, firstEndPoint.XCoord, firstEndPoint.YCoord, secondEndPoint.XCoord, secondEndPoint.YCoord))
            {
                return PortSide.ForSideStrength(SideKind.East, strong);
            }
            // A segment that crosses none of the box edges gets the any-side result with the
            // requested strength.
            return PortSide.ForSideStrength(SideKind.Any, strong);
        }

        /// <summary>
        /// Computes weak source and target sides for all edges of the graph.
        /// </summary>
        /// <param name="graph">the graph.</param>
        /// <param name="sourceSides">the store that receives the source sides</param>
        /// <param name="targetSides">the store that receives the target sides</param>
        public virtual void AssignSides(LayoutGraph graph, IMutablePropertyStore sourceSides, IMutablePropertyStore targetSides)
        {
            AssignSidesForEdges(graph, graph.GetEdgeCursor(), sourceSides, false, targetSides, false);
        }

        /// <summary>
        /// Computes source and target sides for the edges of the given cursor.
        /// </summary>
        /// <param name="graph">the graph.</param>
        /// <param name="cursor">the edges to compute the sides for.</param>
        /// <param name="sourceSides">the store that receives the source sides</param>
        /// <param name="sourceStrong">whether the source sides are strong</param>
        /// <param name="targetSides">the store that receives the target sides</param>
        /// <param name="targetStrong">whether the target sides are strong</param>
        public virtual void AssignSidesForEdges(LayoutGraph graph, IEdgeCursor cursor, IMutablePropertyStore sourceSides, bool sourceStrong, IMutablePropertyStore targetSides, bool targetStrong)
        {
            Edge edge;
            // The loop header stores both sides for the current edge before advancing the cursor.
            for (; cursor.IsValid; sourceSides.SetObject(edge, GetSideOfPort(graph, edge, true, sourceStrong)), targetSides.SetObject(edge, GetSideOfPort(graph, edge, false, targetStrong)), cursor.Advance())
            {
                edge = cursor.Edge;
            }
        }
	}
}
