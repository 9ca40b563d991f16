/*
 * Shows a Windows Forms tooltip over grid cells in place of the grid's own cell hints, and takes
 * the tooltip text from DisplayTip subscribers. Each mouse move or hover runs a hit test on the
 * cursor, raises DisplayTip with a GridTooltipEventArgs, and then shows, keeps or hides the tip.
 * lastRowHandle and lastText record what is on screen, so the tip is reconfigured only when the
 * row or the text changes. Hiding the tip clears both values. When the grid is disposed, the
 * handlers are detached and the tooltip is disposed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace App.Controls
{
	internal class GridTooltipController
	{
		private readonly DevExpress.XtraGrid.GridControl gridControl;
		private readonly DevExpress.XtraGrid.Views.Grid.GridView gridView;
		private readonly System.Windows.Forms.ToolTip toolTip;
		/// <summary>
		/// When true, a tip appears with no initial delay, and the existing tip is not removed
		/// before the new text is set.
		/// </summary>
		private bool instant;
		/// <summary>
		/// int.MinValue means no row is shown. UpdateTooltip also rejects this value as a hit row
		/// handle.
		/// </summary>
		private int lastRowHandle = int.MinValue;
		private string lastText = string.Empty;

		public GridTooltipController(GridControl gridControl, GridView gridView)
		{
            this.gridControl = gridControl;
            this.gridView = gridView;
            this.toolTip = new ToolTip();
            // Turned off so that the grid's built-in hints do not appear alongside this tooltip.
            this.gridView.OptionsHint.ShowCellHints = false;
            this.gridControl.MouseMove += this.OnMouseMove;
            this.gridControl.MouseHover += this.OnMouseHover;
            this.gridControl.Disposed += this.OnGridDisposed;
		}

		public bool Instant
		{
			get => this.instant;
            set => this.instant = value;
		}

        public event ValidationEventHandler DisplayTip;

		private void UpdateTooltip()
		{
			Point point = this.gridControl.PointToClient(Cursor.Position);
			GridHitInfo hitInfoptions = this.gridView.CalcHitInfo(point);
			if (hitInfoptions.InRowCell && hitInfoptions.RowHandle != int.MinValue) {
				// Only the row handle is compared, so moving between cells of one row still counts
				// as the same row. The text check in ShowToolTip picks up any change of text
				// within that row.
				this.ShowTipForCell(hitInfoptions, point, hitInfoptions.RowHandle == this.lastRowHandle);
                this.lastRowHandle = hitInfoptions.RowHandle;
			} else {
                this.HideToolTip();
			}
		}

		private void ShowTipForCell(GridHitInfo hitInfo, Point cursor, bool sameRow)
		{
			GridTooltipEventArgs e = new GridTooltipEventArgs(this.gridView, cursor, hitInfo);
			if (this.DisplayTip != null) {
                this.DisplayTip(this, e);
			}
			if (e.Text == null) {
				e.Text = string.Empty;
			}
			// The tip stays visible only when a subscriber sets DisplayTip to true and supplies
			// non-empty Text. Otherwise it is hidden and the remembered state is reset.
			if (e.DisplayTip && e.Text.Length > 0) {
				this.ShowToolTip(e.Text, sameRow, e.Text == this.lastText);
				this.lastText = e.Text;
			} else {
                this.HideToolTip();
			}
		}

		private void ShowToolTip(string text, bool sameRow, bool sameText)
		{
			if (!sameRow || !sameText) {
				if (!this.Instant) {
					this.toolTip.RemoveAll();
				}
				this.toolTip.InitialDelay = (this.Instant ? 0 : 500);
				this.toolTip.ReshowDelay = 0;
				this.toolTip.ShowAlways = true;
				this.toolTip.Active = true;
                this.toolTip.SetToolTip(this.gridControl, text);
			}
		}

		private void HideToolTip()
		{
			ToolTip toolTip = this.toolTip;
			this.toolTip.Active = false;
			toolTip.RemoveAll();
			this.lastRowHandle = int.MinValue;
			this.lastText = string.Empty;
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
            this.UpdateTooltip();
		}

		private void OnMouseHover(object sender, EventArgs e)
		{
            this.UpdateTooltip();
		}

		private void OnGridDisposed(object sender, EventArgs e)
		{
            this.gridControl.MouseMove -= this.OnMouseMove;
            this.gridControl.MouseHover -= this.OnMouseHover;
            this.gridControl.Disposed -= this.OnGridDisposed;
            this.toolTip.Dispose();
		}
	}
}
