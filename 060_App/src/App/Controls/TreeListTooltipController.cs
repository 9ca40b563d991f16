/*
 * Shows a Windows Forms tooltip over tree list nodes instead of the tree list's own tooltips, and
 * takes the text from DisplayTip subscribers. Each mouse move or hover runs a hit test on the
 * cursor, raises DisplayTip with a TreeListTooltipEventArgs, and then shows, keeps or hides the
 * tip. lastNode and lastText record what is shown, so the tip is reconfigured only when the node
 * or the text changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace App.Controls
{
	internal class TreeListTooltipController
	{
		/// <summary>
		/// Null means no node is shown. HideToolTip resets it so that the next node hit counts as
		/// new.
		/// </summary>
		private DevExpress.XtraTreeList.Nodes.TreeListNode lastNode;
		private readonly System.Windows.Forms.ToolTip toolTip;
		private readonly DevExpress.XtraTreeList.TreeList treeList;
		private bool instant;
		private string lastText = string.Empty;

        public TreeListTooltipController(TreeList treeList)
		{
			this.treeList = treeList;
			this.toolTip = new ToolTip();
			this.treeList.OptionsBehavior.ShowToolTips = false;
			this.treeList.MouseMove += this.OnTreeListMouseMove;
			this.treeList.MouseHover += this.OnTreeListMouseHover;
		}

		public bool Instant
		{
			get => this.instant;
            set => this.instant = value;
		}

        public event ErrorEventHandler2 DisplayTip;

		private void UpdateTooltip()
		{
			Point point = this.treeList.PointToClient(Cursor.Position);
			TreeListHitInfo node = this.treeList.CalcHitInfo(point);
			// Any hit that has a node counts, whichever part of the row is under the cursor. Nodes
			// are compared with ==.
			if (node.Node != null) {
				this.ShowTipForNode(node, point, node.Node == this.lastNode);
				this.lastNode = node.Node;
			} else {
                this.HideToolTip();
			}
		}

		private void ShowTipForNode(TreeListHitInfo hitInfo, Point cursor, bool sameNode)
		{
			TreeListTooltipEventArgs e = new TreeListTooltipEventArgs(this.treeList, cursor, hitInfo);
			if (this.DisplayTip != null) {
                this.DisplayTip(this, e);
			}
			if (e.Text == null) {
				e.Text = string.Empty;
			}
			if (e.DisplayTip && e.Text.Length > 0) {
				this.ShowToolTip(e.Text, sameNode, e.Text == this.lastText);
				this.lastText = e.Text;
			} else {
                this.HideToolTip();
			}
		}

		private void ShowToolTip(string text, bool sameNode, bool sameText)
		{
			if (!sameNode || !sameText) {
				// In non-instant mode the old tip is cleared, and the new text then uses the 500
				// ms InitialDelay set below.
				if (!this.Instant) {
					this.toolTip.RemoveAll();
				}
				this.toolTip.InitialDelay = (this.Instant ? 0 : 500);
				this.toolTip.ReshowDelay = 0;
				this.toolTip.ShowAlways = true;
				this.toolTip.Active = true;
				this.toolTip.SetToolTip(this.treeList, text);
			}
		}

		private void HideToolTip()
		{
			ToolTip toolTip = this.toolTip;
			this.toolTip.Active = false;
			toolTip.RemoveAll();
			this.lastNode = null;
			this.lastText = string.Empty;
		}

		private void OnTreeListMouseMove(object sender, MouseEventArgs e)
		{
            this.UpdateTooltip();
		}

		private void OnTreeListMouseHover(object sender, EventArgs e)
		{
            this.UpdateTooltip();
		}
	}
}
