/*
 * Shows a borderless tooltip window that does not take activation next to a tree view node, and
 * hides it once the mouse leaves that node. Show records the node and sets the in-node flag. The
 * tree view's mouse and key handlers clear that flag and call MaybeHide, which hides the window
 * through Win32 without closing it. Every show and hide path checks that it runs on the tree
 * view's UI thread, and Dispose removes the handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing.Helpers;
using JetBrains.Annotations;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Win32;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms
{
    public class ObjectExplorerTooltipForm : BaseForm
    {
        [NotNull] private readonly TreeView m_TreeView;

        /// <summary>
        /// Used as a guard against flickering (TFS-160769)
        /// </summary>
        [CanBeNull]
        private TreeNode m_CurrentNode;

        /// <summary>
        /// Since you don't seem to get a MouseLeave event when you hove over a <see cref="TreeNode"/>, we track this
        /// separately (TFS-160813)
        /// </summary>
        private bool m_MouseInTreeViewNode;

        private System.ComponentModel.IContainer components;
        private ObjectExplorerTooltipContentsControl m_ObjectExplorerTooltipContentsControl;

        /// <summary>
        /// The options come from the service locator, not the caller. The thread check runs before
        /// InitializeComponent, so a form created off the tree view's thread fails before any
        /// controls are built.
        /// </summary>
        public ObjectExplorerTooltipForm([NotNull] TreeView treeView) : base(Engine.Utils.NinjectExtensions.ServiceLocator.Get<UIOptions>())
        {
            m_TreeView = treeView;
            RequireUIThread();

            InitializeComponent();

            m_TreeView.MouseLeave += TreeViewMouseLeave;
            m_TreeView.MouseMove += TreeViewMouseMove;
            m_TreeView.MouseWheel += TreeViewMouseWheel;
            m_TreeView.KeyDown += TreeViewKeyDown;
        }

        public void Show([NotNull] TreeNode node, Point cursorPosition, [NotNull] ObjectExplorerNodeVisualCue nodeVisualCue)
        {
            // one of the worst sources of flicker is movement of the tooltip causing the cursor to come within
            // its bounds, causing in turn the tooltip to hide, which causes the cursor to leave, which shows and
            // moves the tooltip, etc. So push the tooltip content control to below our current point by the vertical
            // bounds of the cursor (plus hotspot faff, because we are probably heavy metal.

            var p = new Point(cursorPosition.X, cursorPosition.Y);
            // Cursor.Current can be null, so Arrow supplies the size. A 32-pixel-high cursor with
            // hotspot Y of 0 moves the tooltip 32 pixels down, just below the cursor image.
            var cursor = Cursor.Current ?? Cursors.Arrow;
            p.Offset(0, cursor.Size.Height - cursor.HotSpot.Y);

            m_CurrentNode = node;
            // Show is the only place this becomes true, so the tooltip stays up until a handler
            // finds the mouse off m_CurrentNode or outside the tree.
            m_MouseInTreeViewNode = true;

            m_ObjectExplorerTooltipContentsControl.SetToolTip(nodeVisualCue);
            // Location must be set before ShowToolTip because SetWindowPos reads it there.
            Location = p;
            ShowToolTip();
        }

        #region Events

        private void TreeViewMouseLeave(object sender, EventArgs e)
        {
            m_MouseInTreeViewNode = false;
            MaybeHide();
        }

        private void TreeViewMouseMove(object sender, MouseEventArgs e)
        {
            MaybeHide(e.Location);
        }

        private void TreeViewKeyDown(object sender, KeyEventArgs e)
        {
            // A key press can move nodes under a mouse that has not moved, so a position check is
            // posted to run after the tree view has handled the key.
            ScheduleMaybeHide();
        }

        private void TreeViewMouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel scrolling moves nodes under the cursor without a MouseMove, so the same
            // deferred check is needed here.
            ScheduleMaybeHide();
        }

        #endregion

        private void ScheduleMaybeHide()
        {
            // BeginInvoke defers the check to the tree view's message loop. MousePosition is in
            // screen coordinates, so it is converted to client coordinates before GetNodeAt uses
            // it.
            m_TreeView.BeginInvoke(
                new MethodInvoker(
                    () => Reporter.Do(
                        () =>
                        {
                            var mousePositionOnTreeView = m_TreeView.PointToClient(MousePosition);
                            MaybeHide(mousePositionOnTreeView);
                        })));
        }

        private void MaybeHide(Point mouseLocation)
        {
            RequireUIThread();

            // Cheeky hack to workaround problem whereby mouse moves off treenode to rightclick menu, and we
            // don't get a notification event for this (TFS-169113)
            if (m_CurrentNode != null && m_TreeView.GetNodeAt(mouseLocation) != m_CurrentNode)
            {
                // GetNodeAt returns null over empty space, which also differs from m_CurrentNode
                // and so hides the tooltip.
                m_MouseInTreeViewNode = false;
                MaybeHide();
            }
        }

        private void MaybeHide()
        {
            if (HaveLeft)
                HideToolTip();
        }

        /// <summary>
        /// Only the in-node flag decides this; m_CurrentNode is not consulted.
        /// </summary>
        private bool HaveLeft => !m_MouseInTreeViewNode;

        private void HideToolTip()
        {
            RequireUIThread();
            m_CurrentNode = null;
            // SW_HIDE is used instead of Hide or Close, so the form and its handle stay alive for
            // the next Show; nothing happens once the form is disposed.
            if (!IsDisposed && Handle != IntPtr.Zero)
                UnManagedApi.ShowWindow(Handle, ShowWindowCmd.SW_HIDE);
        }

        private void RequireUIThread()
        {
            if (m_TreeView.InvokeRequired)
                throw new InvalidOperationException("Shouldn't do this not on the UI thread");
        }

        private void ShowToolTip()
        {
            ShowToolTip(Engine.Utils.NinjectExtensions.ServiceLocator.Get<IWin32Window>());
        }

        private void ShowToolTip(IWin32Window parent)
        {
            // SWP_NOSIZE keeps the current size and SWP_NOACTIVATE keeps focus on the tree view.
            // The parent handle goes in as the insert-after window for z-order.
            const int SWP_NOSIZE = 0x0001;
            const int SWP_NOACTIVATE = 0x0010;

            RequireUIThread();

            if (IsDisposed)
                return;

            // don't mess in here, ugly code ahead
            NativeMethods.SetWindowPos(Handle, parent.Handle, Location.X, Location.Y, Width, Height, SWP_NOACTIVATE | SWP_NOSIZE);
            // www.codeproject.com/KB/miscctrl/TransparentMovableToolTip.aspx
            UnManagedApi.ShowWindow(Handle, ShowWindowCmd.SW_SHOWNA);
            // WS_EX_TOOLWINDOW keeps the tooltip off the taskbar and out of the Alt+Tab list.
            UnManagedApi.AddWindowStyleEx(Handle, WindowStylesEx.WS_EX_TOOLWINDOW);
            // Resizing after the show lets the contents control's auto-size set the window size;
            // an empty preferred size keeps the current one.
            var preferredSize = m_ObjectExplorerTooltipContentsControl.PreferredSize;
            if (!preferredSize.IsEmpty)
                Size = preferredSize;
        }

        protected override void WndProc(ref Message m)
        {
            // Answering WM_MOUSEACTIVATE with MA_NOACTIVATE means a click on the tooltip neither
            // activates it nor takes focus. Every other message goes to the base form.
            const int WM_MOUSEACTIVATE = 33;
            const int MA_NOACTIVATE = 3;

            if (m.Msg == WM_MOUSEACTIVATE)
            {
                m.Result = new IntPtr(MA_NOACTIVATE);
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // Subtracting the pen width keeps the right and bottom edges inside the form, because
            // DrawRectangle draws one pixel past the width and height; at 144x27 the frame runs
            // from 0,0 to 143,26.
            Pen pen = Pens.Black;
            e.Graphics.DrawRectangle(pen, 0, 0, Width - pen.Width, Height - pen.Width);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The tree view holds references to these handlers, so without removing them it
                // keeps the disposed form reachable and keeps calling into it.
                m_TreeView.MouseLeave -= TreeViewMouseLeave;
                m_TreeView.MouseMove -= TreeViewMouseMove;
                m_TreeView.MouseWheel -= TreeViewMouseWheel;
                m_TreeView.KeyDown -= TreeViewKeyDown;
            }
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_ObjectExplorerTooltipContentsControl = new ObjectExplorerTooltipContentsControl();
            this.SuspendLayout();
            // 
            // m_ObjectExplorerTooltipContentsControl
            // 
            this.m_ObjectExplorerTooltipContentsControl.Dock = DockStyle.Fill;
            this.m_ObjectExplorerTooltipContentsControl.Location = new Point(0, 0);
            this.m_ObjectExplorerTooltipContentsControl.Name = "m_ObjectExplorerTooltipContentsControl";
            this.m_ObjectExplorerTooltipContentsControl.Size = new Size(144, 27);
            this.m_ObjectExplorerTooltipContentsControl.TabIndex = 0;
            // 
            // ObjectExplorerTooltipForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.Info;
            this.ClientSize = new Size(144, 27);
            this.Controls.Add(this.m_ObjectExplorerTooltipContentsControl);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "ObjectExplorerTooltipForm";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "ObjectExplorerTooltipForm";
            this.ResumeLayout(false);
        }
    }
}
