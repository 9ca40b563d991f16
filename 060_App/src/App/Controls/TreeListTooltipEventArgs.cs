/*
 * Carries one hit-tested tree list node to DisplayTip subscribers, who set Text and DisplayTip. It
 * also provides layout helpers for that node's row and cells, measured against the cursor point
 * given at construction. Row and cell info are looked up again from the tree list's view info on
 * every access.
 */
using System;
using System.Drawing;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.ViewInfo;

namespace App.Controls
{
	internal class TreeListTooltipEventArgs : EventArgs
	{
		private Point cursor;
		private readonly TreeList treeList;
		private readonly TreeListHitInfo hitInfo;
		private bool displayTip;
		private readonly int nodeOffsetLeft;
		private readonly int nodeOffsetRight;
		private string text = string.Empty;

		public TreeListTooltipEventArgs(TreeList treeList, Point cursor, TreeListHitInfo info)
		{
			this.hitInfo = info;
			this.treeList = treeList;
			this.cursor = cursor;
			RowInfo rowInfo = this.RowInfo;
			// The offsets use TotalBounds, and both stay 0 when there is no row info or the cursor
			// lies outside those bounds.
			if (rowInfo != null) {
				Rectangle bounds = rowInfo.TotalBounds;
				if (bounds.Contains(cursor)) {
					this.nodeOffsetLeft = cursor.X - bounds.Left;
					this.nodeOffsetRight = bounds.Right - cursor.X;
				}
			}
		}

		public TreeListHitInfo HitInfo
		{
			get => this.hitInfo;
		}

		public Rectangle RowBounds
		{
			get
			{
				RowInfo rowInfo = this.RowInfo;
				if (rowInfo == null) {
					// Returns an empty rectangle when no row info is found. Unlike the offsets,
					// this value uses Bounds rather than TotalBounds.
					return default(Rectangle);
				}
				return rowInfo.Bounds;
			}
		}

		public string Text
		{
			get => this.text;
			set => this.text = value;
		}

		public bool DisplayTip
		{
			get => this.displayTip;
			set => this.displayTip = value;
		}

		public int NodeOffsetLeft
		{
			get => this.nodeOffsetLeft;
		}

		public int NodeOffsetRight
		{
			get => this.nodeOffsetRight;
		}

		public RowInfo RowInfo
		{
			get
			{
				if (this.treeList != null && this.HitInfo != null && this.HitInfo.Node != null) {
					return this.treeList.ViewInfo.RowsInfo[this.HitInfo.Node];
				}
				return null;
			}
		}

		public CellInfo GetCell(TreeListColumn column)
		{
			if (this.RowInfo == null) {
				return null;
			}
			return this.RowInfo[column];
		}

		public int GetColumnOffsetLeft(TreeListColumn column)
		{
			CellInfo cell = this.GetCell(column);
			if (cell == null) {
				return 0;
			}
			return this.cursor.X - cell.Bounds.X;
		}

		public int GetColumnOffsetTop(TreeListColumn column)
		{
			CellInfo cell = this.GetCell(column);
			if (cell == null) {
				return 0;
			}
			// The result is positive when the top of the cell is below the cursor. For example,
			// cell Y of 40 and cursor Y of 52 give -12. Returns 0 when there is no cell.
			return cell.Bounds.Y - this.cursor.Y;
		}
	}
}
