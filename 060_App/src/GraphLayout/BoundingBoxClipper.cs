/*
 * Surrounds a layout with a ring of small frame nodes. It gathers the four corners of every node
 * box and every edge point, takes the point list GeometryUtils.CloneMesh returns for them, and
 * measures that list's extent. Walking the list, each original vertex gets at most one 1×1 frame
 * node, placed mod units outside one side of the extent and tied back to the vertex by an edge.
 * Four corner nodes then join the four sides into one closed chain. Every created node is kept in
 * faces, so RemoveFaces works only after ClipToBounds has run on the same graph.
 */
using System;

namespace GraphLayout
{
	using ChainLink = GraphAlgorithms.ChainLink;
	using Edge = GraphAlgorithms.Edge;
	using Vertex = GraphAlgorithms.Vertex;
	using ObjectLinkedList = GraphAlgorithms.ObjectLinkedList;
	using NodeList = GraphAlgorithms.NodeList;
	using LayoutGraph = App.Maps.LayoutGraph;
	using Point2 = App.Geometry.Point2;
	using PointPath = App.Geometry.PointPath;
	using INodeCursor = GraphAlgorithms.INodeCursor;
	using IPointHolder = App.Geometry.IPointHolder;
	using GeometryUtils = App.Geometry.GeometryUtils;
	using IEdgeCursor = GraphAlgorithms.IEdgeCursor;

	/// <summary> Builds an external frame of nodes and edges around the convex hull
	/// of a layout, and removes these frame nodes again.
	/// </summary>
	internal class BoundingBoxClipper
	{
		public virtual void  ClipToBounds(LayoutGraph gmap)
		{
			
			/// Map each corner point to its vertex.
			HashMap pointNodeTable = new HashMap();
			ObjectLinkedList set = new ObjectLinkedList();
			
			/// List of frame nodes.
			faces = new NodeList();


			INodeCursor nodes = gmap.GetNodeCursor();
			Vertex currentVertex;
			while (nodes.IsValid)
			{
				currentVertex = nodes.Node;
				double x1 = gmap.GetX(currentVertex);
				double x2 = gmap.GetX(currentVertex) + gmap.GetWidth(currentVertex);
				double y1 = gmap.GetY(currentVertex);
				double y2 = gmap.GetY(currentVertex) + gmap.GetHeight(currentVertex);
				Point2 corner1 = new Point2(x1, y1);
				set.Add(corner1);
				pointNodeTable.Put(corner1, currentVertex);
				Point2 corner2 = new Point2(x1, y2);
				set.Add(corner2);
				pointNodeTable.Put(corner2, currentVertex);
				Point2 corner3 = new Point2(x2, y1);
				set.Add(corner3);
				pointNodeTable.Put(corner3, currentVertex);
				Point2 corner4 = new Point2(x2, y2);
				set.Add(corner4);
				pointNodeTable.Put(corner4, currentVertex);
				
				nodes.Advance();
			}
			
			IEdgeCursor edges = gmap.GetEdgeCursor();
			Edge e;
			PointPath p;
			IPointHolder points;
			while (edges.IsValid)
			{
				// add each point of the edge
				e = edges.Edge;
				p = gmap.GetPoints(e);
				points = p.GetPointIterator();
				for (; points.IsValid; points.Advance())
					set.Add(points.Point);
				edges.Advance();
			}

			/// Create convex hull of all points.
			ObjectLinkedList convexHull = GeometryUtils.CloneMesh(set);

			// mod is the gap between the extent and the frame; frameStepSize is the width and
			// height of each frame node.
			double mod = 50;
			double frameStepSize = 1;
			// Opposite extremes let the first list point set all four bounds.
			double xmin = double.MaxValue;
			double xmax = double.MinValue;
			double ymin = double.MaxValue;
			double ymax = double.MinValue;
			GraphAlgorithms.ICursor tmpConvexHull = convexHull.GetCursor();
			Point2 tmpPoint;
			while (tmpConvexHull.IsValid)
			{
				tmpPoint = (Point2) tmpConvexHull.Current;
				if (tmpPoint.X < xmin)
					xmin = tmpPoint.X;
				if (tmpPoint.X > xmax)
					xmax = tmpPoint.X;
				if (tmpPoint.Y < ymin)
					ymin = tmpPoint.Y;
				if (tmpPoint.Y > ymax)
					ymax = tmpPoint.Y;
				tmpConvexHull.Advance();
			}

			/// Create 4 empty faces and add some points as frame for the external face.
			NodeList[] frameFaces = new NodeList[4];
			int i;
			for (i = 0; i < 4; i++)
				frameFaces[i] = new NodeList();
			// Indexed by Vertex.Index, so a vertex with several corners in the list gets one frame
			// node; later cells for it are removed.
			bool[] nodesView = new bool[gmap.NodeCount];
			int direction = 0;
			int lastDirection = 0;
			// Starting one unit below both minimums makes the first point's differences positive,
			// so lastDirection stays 0 there.
			double finalX = xmin - 1;
			double finalY = ymin - 1;
			
			// we start with the left to the upper
			NodeList frontFace = new NodeList();
			ChainLink it = convexHull.FirstCell;
			Point2 p1;
			Vertex v1;
			int node_idx;
			while (it != null)
			{
				p1 = (Point2) convexHull.GetCellValue(it);
				v1 = (Vertex) pointNodeTable.Get(p1);
				
				if (v1 != null)
				{
					node_idx = v1.Index;
					
					// first we compute the right q1 direction where to put the edge towards the face
					if (lastDirection == 0)
					{
						// lastDirection is the walk stage and never decreases: 0 becomes 2 when X
						// drops or 1 when Y drops, 1 becomes 3 when Y rises or 2 when X drops, and
						// 2 becomes 3 when Y rises, each change measured against the previous
						// point.
						if ((p1.X - finalX) < 0)
							lastDirection = 2;
					}
					if (lastDirection == 0)
					{
						if ((p1.Y - finalY) < 0)
							lastDirection = 1;
					}
					if (lastDirection == 1)
					{
						if ((p1.Y - finalY) > 0)
							lastDirection = 3;
					}
					if (lastDirection == 1)
					{
						if ((p1.X - finalX) < 0)
							lastDirection = 2;
					}
					if (lastDirection == 2)
					{
						if ((p1.Y - finalY) > 0)
							lastDirection = 3;
					}
					// Each stage picks the nearer of two sides (0 left, 1 top, 2 right, 3 bottom).
					// Example: xmin 0, ymax 80, stage 0, point (10, 70) gives 10 < 10 false, so
					// side 1 and centre (10, 130) with mod 50.
					if (lastDirection == 0)
					{
						if ((p1.X - xmin) < (ymax - p1.Y))
							direction = 0;
						else
							direction = 1;
					}
					if (lastDirection == 1)
					{
						if ((xmax - p1.X) < (ymax - p1.Y))
							direction = 2;
						else
							direction = 1;
					}
					if (lastDirection == 2)
					{
						if ((xmax - p1.X) < (p1.Y - ymin))
							direction = 2;
						else
							direction = 3;
					}
					if (lastDirection == 3)
					{
						if ((p1.X - xmin) < (p1.Y - ymin))
							direction = 0;
						else
							direction = 3;
					}
					
					// we then compute the position of the node
					if (nodesView[node_idx] == false)
					{
						nodesView[node_idx] = true;
						
						// insert node
						GraphAlgorithms.Vertex tmpVertice;
						tmpVertice = gmap.CreateNode();
						faces.Add(tmpVertice);
						gmap.SetSize(tmpVertice, frameStepSize, frameStepSize);
						// Left-side nodes found in stage 0 wait in frontFace and join
						// frameFaces[0] only after the walk.
						if (lastDirection == 0 && direction == 0)
							frontFace.Add(tmpVertice);
						else
							frameFaces[direction].AddLast(tmpVertice);
						if (direction == 0)
							gmap.SetCenter(tmpVertice, xmin - mod, p1.Y);
						if (direction == 1)
							gmap.SetCenter(tmpVertice, p1.X, ymax + mod);
						if (direction == 2)
							gmap.SetCenter(tmpVertice, xmax + mod, p1.Y);
						if (direction == 3)
							gmap.SetCenter(tmpVertice, p1.X, ymin - mod);
						
						// insert edge
						GraphAlgorithms.Edge tmpEdge;
						// The tie edge runs from the frame node to the original vertex and ends
						// exactly at the list point p1.
						tmpEdge = gmap.CreateEdge(tmpVertice, v1);
						gmap.SetTargetPointAbs(tmpEdge, p1);
					}
					else
						convexHull.RemoveCell(it);
				}
				else
					convexHull.RemoveCell(it);
				
				finalX = p1.X;
				finalY = p1.Y;
				it = convexHull.GetNextCell(it);
			}
			
			GraphAlgorithms.ICursor itFrontFace = frontFace.GetCursor();
			while (itFrontFace.IsValid)
			{
				frameFaces[0].Add(itFrontFace.Current);
				itFrontFace.Advance();
			}
			
			/// finalize faces. link them together with new edges
			int j;
			GraphAlgorithms.Vertex finalTmp;
			// Corner j closes side j and opens side (j + 1) % 4, so neighbouring sides share a
			// corner: 0 is top-left, 1 top-right, 2 bottom-right, 3 bottom-left.
			for (j = 0; j < 4; j++)
			{
				finalTmp = gmap.CreateNode();
				faces.Add(finalTmp);
				gmap.SetSize(finalTmp, frameStepSize, frameStepSize);
				
				frameFaces[j].AddLast(finalTmp);
				frameFaces[(j + 1) % 4].AddFirst(finalTmp);
				
				// link position for boundingbox
				if (j == 0)
					gmap.SetCenter(finalTmp, xmin - mod, ymax + mod);
				if (j == 1)
					gmap.SetCenter(finalTmp, xmax + mod, ymax + mod);
				if (j == 2)
					gmap.SetCenter(finalTmp, xmax + mod, ymin - mod);
				if (j == 3)
					gmap.SetCenter(finalTmp, xmin - mod, ymin - mod);
			}
			
			// insert edges
			INodeCursor external;
			GraphAlgorithms.Vertex v2;
			// Every side holds at least its two corners, so its cursor starts valid; chaining each
			// side's nodes in order closes the four sides into one ring through the shared
			// corners.
			for (int faceindex = 0; faceindex < 4; faceindex++)
			{
				external = frameFaces[faceindex].GetNodeCursor();
				v1 = external.Node;
				external.Advance();
				for (; external.IsValid; external.Advance())
				{
					v2 = external.Node;
					gmap.CreateEdge(v1, v2);
					v1 = v2;
				}
			}
		}
		
		public virtual void RemoveFaces(LayoutGraph gmap)
		{
			INodeCursor it;
			for (it = faces.GetNodeCursor(); it.IsValid; it.Advance())
				gmap.RemoveNode(it.Node);
		}

		private NodeList faces;
	}
}
