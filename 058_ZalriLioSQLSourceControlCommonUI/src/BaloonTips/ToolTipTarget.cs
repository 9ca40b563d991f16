/*
 * Places an invisible 1x1 control whose screen position is the point the beak of its own
 * BeakyManualToolTip aims at. Whenever the control moves, changes visibility or has TipVisible
 * set, ResetToolTip pushes the current Html and screen position to the tooltip and shows or hides
 * it. A close request from the tooltip clears the visible flag and is passed on as this control's
 * UserRequestedClose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.BaloonTips
{
    /// <summary>
    /// This control creates a tool tip using a BeakyToolTip, and displays it whenever it is asked to
    /// </summary>
    internal class ToolTipTarget : UserControl
    {
        public event EventHandler UserRequestedClose;

        private string m_Html = string.Empty;
        private bool m_TipVisible;

        private readonly BeakyManualToolTip m_ToolTip = new BeakyManualToolTip();

        private IContainer components;

        public ToolTipTarget()
        {
            InitializeComponent();

            // The container is created after InitializeComponent and holds the tooltip form, so
            // the Dispose override below disposes that form too.
            components = new Container();
            components.Add(ToolTip);
            
            ConfigureToolTip();

            ToolTip.UserRequestedClose += (sender, e) =>
                {
                    // Clearing the flag keeps later moves or visibility changes from showing the
                    // tip again after the user closed it.
                    m_TipVisible = false;
                    DoUserRequestedClose();
                };
        }

        public void ResetToolTip()
        {
            // Html and position are pushed only while the tip should be visible. The tip is shown
            // only at run time, with the flag set and this control visible; any other case hides
            // it.
            if (m_TipVisible) ConfigureToolTip();

            if (!DesignMode && m_TipVisible && Visible)
            {
                ToolTip.ShowToolTip();
            }
            else
            {
                ToolTip.HideToolTip();
            }
        }

        private void ConfigureToolTip()
        {
            // Make the tool tip's Html look like we want
            ToolTip.Html = Html;

            // The screen coordinates of this control's top-left corner are the point the beak tip
            // is placed on.
            Point target = PointToScreen(Point.Empty);
            ToolTip.Target = target;
        }

        public string Html
        {
            get { return m_Html; }
            // A new value is not sent to the tooltip here; it takes effect at the next
            // ConfigureToolTip, through TipVisible, ResetToolTip or BeakOffset.
            set { m_Html = value; }
        }

        public bool TipVisible
        {
            set
            {
                m_TipVisible = value;
                ResetToolTip();
            }
            get { return m_TipVisible; }
        }

        public int BeakOffset
        {
            get { return ToolTip.BeakOffset;}
            set
            {
                ToolTip.BeakOffset = value;
                // The new offset changes where the form must sit, so the target is set again; this
                // repositions the tip without showing or hiding it.
                ConfigureToolTip();
            }
        }

        public BeakyManualToolTip.Style ToolTipStyle
        {
            get { return ToolTip.BeakStyle; }
            // Only the outline is redrawn here; the form's vertical placement, which depends on
            // the style, is recomputed at the next ConfigureToolTip.
            set { ToolTip.BeakStyle = value; }
        }

        public BeakyManualToolTip ToolTip
        {
            get { return m_ToolTip; }
        }

        private void DoUserRequestedClose()
        {
            EventHandler handler = UserRequestedClose;
            if (handler == null) return;
            handler(this, EventArgs.Empty);
        }

        private void ToolTipTarget_VisibleChanged(object sender, EventArgs e)
        {
            ResetToolTip();
        }

        private void ToolTipTarget_Move(object sender, EventArgs e)
        {
            ResetToolTip();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ToolTipTarget
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Name = "ToolTipTarget";
            this.Size = new Size(1, 1);
            this.VisibleChanged += new EventHandler(this.ToolTipTarget_VisibleChanged);
            this.Move += new EventHandler(this.ToolTipTarget_Move);
            this.ResumeLayout(false);
        }
    }
}
