/*
 * Gathers the grid items spanning a rectangle and passes a vertex to each one. RenderCells and
 * ProcessCells both get their list from GetCellsIn and differ only in which item method receives
 * the vertex.
 */
using Collections;
using GraphAlgorithms;
using App.Maps;

namespace GraphLayout
{
	internal class GridCellSweep : GridLayer
	{
		public GridCellSweep(double cellWidth, double cellHeight) : base(cellWidth, cellHeight)
		{
		}

		public override void RenderCells(Vertex vertex, IRectangle rect)
		{
			double x = rect.X;
			double y = rect.Y;
			double width = rect.Width;
			double height = rect.Height;
			IObjectList cells = GetCellsIn(x, y, width, height);
			IObjectIterator iterator = cells.GetIterator();
			while (iterator.HasNext)
			{
				GridItem item = (GridItem)iterator.Next();
				item.vmethod_0(vertex);
			}
		}

		public override void ProcessCells(Vertex vertex, IRectangle rect)
		{
			double x = rect.X;
			double y = rect.Y;
			double width = rect.Width;
			double height = rect.Height;
			IObjectList cells = GetCellsIn(x, y, width, height);
			IObjectIterator iterator = cells.GetIterator();
			while (iterator.HasNext)
			{
				GridItem item = (GridItem)iterator.Next();
				item.vmethod_1(vertex);
			}
		}

		public virtual IObjectList GetCellsIn(double x, double y, double width, double height)
		{
			// The far edges x + width and y + height give the last column and row. Both loops use
			// <=, so those are included, and a zero-size rectangle still yields the one cell
			// holding (x, y).
			int firstColumn = vmethod_10(x);
			int firstRow = vmethod_11(y);
			int lastColumn = vmethod_10(x + width);
			int lastRow = vmethod_11(y + height);
			IObjectList cells = new ObjectList();
			// Rows form the outer loop, so items are listed row by row, with the lowest column
			// index first within each row.
			for (int row = firstRow; row <= lastRow; row++)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					cells.Add(vmethod_9(column, row));
				}
			}
			return cells;
		}
	}
}
