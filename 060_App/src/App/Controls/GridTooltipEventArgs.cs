/*
 * Carries one hit-tested grid cell to DisplayTip subscribers, who fill in Text and DisplayTip. It
 * also exposes the cell's layout and the cursor's horizontal distance from each edge of the cell.
 */
using System;
using System.Drawing;
using System.Reflection;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace App.Controls
{
	internal class GridTooltipEventArgs : EventArgs
	{
		private Point cursor;
		private readonly GridView gridView;
		private readonly GridHitInfo hitInfo;
		private bool displayTip;
		private readonly int cellOffsetLeft;
		private readonly int cellOffsetRight;
		private string text = string.Empty;

		public GridTooltipEventArgs(GridView gridView, Point cursor, GridHitInfo info)
		{
			this.hitInfo = info;
			this.gridView = gridView;
			this.cursor = cursor;
			GridCellInfo cellInfo = this.GridCellInfo;
			// Both offsets stay 0 when there is no cell info or the cursor lies outside the cell.
			// For example, bounds from 100 to 180 with cursor X at 130 give a left offset of 30
			// and a right offset of 50.
			if (cellInfo != null && cellInfo.Bounds.Contains(cursor)) {
				this.cellOffsetLeft = cursor.X - cellInfo.Bounds.Left;
				this.cellOffsetRight = cellInfo.Bounds.Right - cursor.X;
			}
		}

		public GridHitInfo GridHitInfo
		{
			get => this.hitInfo;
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

		public int GridCellOffsetLeft
		{
			get => this.cellOffsetLeft;
		}

		public int GridCellOffsetRight
		{
			get => this.cellOffsetRight;
		}

		public GridViewInfo GridViewInfo
		{
			get
			{
				if (this.gridView == null) {
					return null;
				}
				// Reads the view's non-public fViewInfo field through reflection. The as cast
				// returns null if the value is not a GridViewInfo.
				return typeof(GridView).GetField("fViewInfo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this.gridView) as GridViewInfo;
			}
		}

		public GridCellInfo GridCellInfo
		{
			get
			{
				if (this.gridView == null) {
					return null;
				}
				return this.GridViewInfo.GetGridCellInfo(this.GridHitInfo);
			}
		}
	}
}
