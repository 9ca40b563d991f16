/*
 * Shows a borderless, topmost tooltip window that does not take activation. It holds either a
 * single text label or content sized by a derived class. Showing it places the window just below a
 * text line and keeps it inside the current screen horizontally. It hides on a click, on a mouse
 * wheel, or on a show-window message whose lParam is 1. TooltipFormVisible gates hiding and
 * moving. Hover styling applies only when a derived class overrides CanAcceptClick to allow
 * clicks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Core.Interop;
using ZalriLio.SQLPrompt.CommonUI.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.TooltipPopup
{
    public class TooltipForm : BaseForm
    {
        /// <summary>
        /// Starts true so the first HideTooltip call runs even if the tooltip was never shown.
        /// </summary>
        public bool TooltipFormVisible { get; private set; } = true;

        private bool _mouseEntered;

        public TooltipForm()
        {
            InitializeComponent();

            // Clicks on the label go to the form's OnMouseClick, so clicking the text hides the
            // tooltip just as clicking the border does.
            _toolTipText.MouseClick += ToolTipText_MouseClick;
        }

        void ToolTipText_MouseClick(object sender, MouseEventArgs e)
        {
            OnMouseClick(e);
        }

        protected virtual void Reset()
        {
            _toolTipText.Visible = false;
            Invalidate();
        }

        /// <summary>
        /// For derived classes that set the client area size themselves; the label is not touched
        /// here.
        /// </summary>
        protected void ShowTooltipInternal(int leftEdge, int y, int lineHeight, Size size)
        {
            ClientSize = size;
            MoveTooltipEvenIfHidden(leftEdge, y, lineHeight);
            Native.ShowWindow(Handle, ShowWindowCmd.SW_SHOWNA);
            TooltipFormVisible = true;
        }

        public void ShowTooltip(string tooltip, int x, int y, int lineHeight)
        {
            // Reset hides the label first. It is made visible again below, after its colour and
            // text are set.
            Reset();
            Label control = _toolTipText;
            var displaySettings = CalculateDisplaySettings();
            control.ForeColor = displaySettings.Text;
            _toolTipText.Visible = true;
            _toolTipText.Text = tooltip;

            var padding = new PaddingEx(1,2,1,2);

            _toolTipText.Location = new Point(padding.Left, padding.Top);
            // The form is sized from the label's autosized size plus the padding, and the label is
            // offset by the left and top padding.
            Size = _toolTipText.Size + padding;

            MoveTooltipEvenIfHidden(x, y, lineHeight);

            Native.ShowWindow(Handle, ShowWindowCmd.SW_SHOWNA);
            TooltipFormVisible = true;
        }

        public virtual void HideTooltip()
        {
            if (!TooltipFormVisible)
            {
                return;
            }

            try
            {
                // Hide, but don't activate any window
                Native.ShowWindow(Handle, ShowWindowCmd.SW_HIDE);
            }
            catch
            {
            }

            Reset();
            TooltipFormVisible = false;
        }

        public void MoveTooltip(int leftEdge, int y, int lineHeight)
        {
            if (TooltipFormVisible)
            {
                MoveTooltipEvenIfHidden(leftEdge, y, lineHeight);
            }
        }

        /// <summary>
        /// The anchor is the left edge, one line height below y. With a screen right edge of 1920,
        /// a width of 300 and a leftEdge of 1800, X is pulled back to 1620. The left clamp runs
        /// second, so on a screen narrower than the tooltip the left edge wins. Y is never
        /// adjusted.
        /// </summary>
        void MoveTooltipEvenIfHidden(int leftEdge, int y, int lineHeight)
        {
            var sqlPromptWindowBelowLeftCorner = new Point(leftEdge, y + lineHeight);

            var currentScreen = Screen.FromPoint(sqlPromptWindowBelowLeftCorner);
            var screenLimit = currentScreen.Bounds.Right;
            if (sqlPromptWindowBelowLeftCorner.X + Width > screenLimit)
                sqlPromptWindowBelowLeftCorner.X = screenLimit - Width;
            if (sqlPromptWindowBelowLeftCorner.X < currentScreen.Bounds.Left)
                sqlPromptWindowBelowLeftCorner.X = currentScreen.Bounds.Left;

            // Uses the topmost z-order and the no-activate flag, so the window that is active now
            // stays active.
            Native.SetWindowPos(Handle, HWNDConstant.HWND_TOPMOST, sqlPromptWindowBelowLeftCorner.X, sqlPromptWindowBelowLeftCorner.Y, Width, Height, SetWindowPosition.SWP_NOACTIVATE);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 33) // WM_MOUSEACTIVATE
            {
                m.Result = new IntPtr(3); // MA_NOACTIVATE
            }
            else if (m.Msg == 24) // WM_SHOWWINDOW
            {
                if (m.LParam.ToInt32() == 1)
                    HideTooltip();

                base.WndProc(ref m);
            }
            else
                base.WndProc(ref m);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            HideTooltip();

            base.OnMouseClick(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            HideTooltip();

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Returning false keeps the hover colour and the hand cursor off. Derived classes override
        /// this to turn them on.
        /// </summary>
        protected virtual bool CanAcceptClick()
        {
            return false;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _mouseEntered = true;
            Invalidate();

            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _mouseEntered = false;
            Invalidate();

            base.OnMouseLeave(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            var displaySettings = CalculateDisplaySettings();

            Cursor = displaySettings.Cursor;
            var baseBrush = displaySettings.Background;

            // The fill is inset by one pixel and limited to the invalidated area, which leaves the
            // outer pixels for the frame drawn next.
            var clippedBounds = Rectangle.Intersect(e.ClipRectangle, ClientRectangle - new PaddingEx(1));
            e.Graphics.FillRectangle(baseBrush, clippedBounds);

            // Draw a border around the tooltip.
            e.Graphics.DrawRectangle(SystemPens.WindowFrame, ClientRectangle - new PaddingEx(left: 0, top: 0, right: 1, bottom: 1));
        }

        (Color Text, Brush Background, Cursor Cursor) CalculateDisplaySettings() => _mouseEntered && (CanAcceptClick())
                ? // The mouse is hovering over this tooltip.
                (SystemColors.HotTrack, SystemBrushes.Info, Cursors.Hand)
                : // The mouse is not hovering over this tooltip.
                (SystemColors.InfoText, SystemBrushes.Info, Cursors.Default);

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
            _toolTipText = new Label();
            SuspendLayout();
            // 
            // _toolTipText
            // 
            _toolTipText.AutoSize = true;
            _toolTipText.BackColor = Color.Transparent;
            _toolTipText.Location = new Point(0, 0);
            _toolTipText.Name = "_toolTipText";
            _toolTipText.Size = new Size(131, 13);
            _toolTipText.TabIndex = 0;
            _toolTipText.Text = "Here goes the tooltip text";
            // 
            // TooltipForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Info;
            ClientSize = new Size(135, 16);
            Controls.Add(_toolTipText);
            ControlBox = false;
            Font = SystemInformation.MenuFont;
            FormBorderStyle = FormBorderStyle.None;
            Name = "TooltipForm";
            StartPosition = FormStartPosition.Manual;
            Text = "";
            ResumeLayout(false);
            PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private Label _toolTipText;
    }
}
