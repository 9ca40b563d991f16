/*
 * An anchor control, one pixel square, that places a BeakyManualToolTip at its own screen
 * position. Every property change, move and visibility change calls ResetToolTip, which re-targets
 * the tooltip and then shows or hides it. Close requests from the tooltip are raised again as
 * UserRequestedClose. The tooltip is put in the components container, so Dispose releases it with
 * the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList.ToolTips
{
    public class ToolTipTarget : System.Windows.Forms.UserControl
    {
        protected readonly BeakyManualToolTip ToolTip = new BeakyManualToolTip();

        private bool _tipVisible;
        private IContainer components;

        public event EventHandler UserRequestedClose;

        public ToolTipTarget()
        {
            InitializeComponent();
            // The container is created here because InitializeComponent does not create one.
            components = new Container();
            components.Add(ToolTip);
            ToolTip.UserRequestedClose += (a, b) => DoUserRequestedClose();
        }

        public void ResetToolTip()
        {
            // The target is the control's top-left corner in screen coordinates, and it is
            // refreshed only while the tip is wanted.
            if (_tipVisible)
                ToolTip.Target = PointToScreen(Point.Empty);

            // The tip is shown only when it is requested, the control is visible and the designer
            // is not running. Otherwise it is hidden, so hiding the control hides the tip even
            // while TipVisible is true.
            if (!DesignMode && _tipVisible && Visible)
                ToolTip.ShowToolTip(FindForm());
            else
                ToolTip.HideToolTip();
        }

        /// <summary>
        /// Unlike the other properties, setting Html does not call ResetToolTip.
        /// </summary>
        public string Html
        {
            get => ToolTip.Html;
            set => ToolTip.Html = value;
        }

        /// <summary>
        /// Setting this property always calls ResetToolTip, even when the value is unchanged.
        /// </summary>
        public bool TipVisible
        {
            get => _tipVisible;
            set
            {
                _tipVisible = value;
                ResetToolTip();
            }
        }

        public int BeakOffset
        {
            get => ToolTip.BeakOffset;
            set
            {
                ToolTip.BeakOffset = value;
                ResetToolTip();
            }
        }

        public BeakyManualToolTip.Style ToolTipStyle
        {
            get => ToolTip.BeakStyle;
            set
            {
                ToolTip.BeakStyle = value;
                ResetToolTip();
            }
        }

        private void DoUserRequestedClose()
        {
            UserRequestedClose?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// These two handlers, wired in InitializeComponent, keep the tip following the control as
        /// it moves, appears or disappears.
        /// </summary>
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
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ToolTipTarget
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ToolTipTarget";
            this.Size = new Size(1, 1);
            this.VisibleChanged += new EventHandler(this.ToolTipTarget_VisibleChanged);
            this.Move += new EventHandler(this.ToolTipTarget_Move);
            this.ResumeLayout(false);
        }
    }
}
