using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Core.Interop;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.TooltipPopup
{
    public partial class TooltipForm : BaseForm
    {
        public bool TooltipFormVisible { get; private set; } = true;
        readonly Brush _inactiveBackgrounBrush = SystemBrushes.Info;
        private bool _mouseEntered;

        public TooltipForm()
        {
            InitializeComponent();
            _toolTipText.MouseClick += ToolTipText_MouseClick;
            _toolTipRichText.MouseClick += ToolTipRichText_MouseClick;
        }

        private void ToolTipText_MouseClick(object sender, MouseEventArgs e)
        {
            OnMouseClick(e);
        }

        private void ToolTipRichText_MouseClick(object sender, MouseEventArgs e)
        {
            OnMouseClick(e);
        }

        /// <summary>
        /// Wraps plain text in a minimal RTF header and escapes every char of 128 or above, since
        /// RTF source is read as 7-bit. Null passes through as null.
        /// </summary>
        private static string FixUnicode(string richText)
        {
            if (richText == null)
            {
                return null;
            }

            // Text not already starting with "{\rtf" gets an RTF group with code page 1252, so the
            // \'xx escapes below are read in that code page.
            if (!richText.StartsWith("{\\rtf", StringComparison.Ordinal))
            {
                richText = "{\\rtf1\\ansi\\ansicpg1252 " + richText + "}";
            }

            // First see if there any non-plain chars
            int i = 0;
            for (; i < richText.Length; ++i)
            {
                if (richText[i] >= 128)
                {
                    break;
                }
            }

            // All-ASCII input is returned as is, with no StringBuilder allocated.
            if (i >= richText.Length)
            {
                return richText;
            }

            var sb = new StringBuilder(richText.Length);

            // Copy over the plain chars from before
            sb.Append(richText, 0, i);

            for (; i < richText.Length; ++i)
            {
                char c = richText[i];

                // See whether we need to escape this character
                if (c >= 128)
                {
                    if (c < 256)
                    {
                        sb.AppendFormat("\\'{0:x2}", (int)c);
                    }
                    else
                    {
                        sb.AppendFormat("\\u{0}?", (int)c);
                    }
                }
                else
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        protected virtual PaddingEx RichTextPadding => new PaddingEx(2, 1, 2, 2).ScaleForDpi();

        protected virtual void Reset()
        {
            _toolTipText.Visible = false;
            _toolTipRichText.Visible = false;
            Font = SystemInformation.MenuFont;
            Invalidate();
        }

        /// <summary>
        /// Shows rich text without activating the window (SW_SHOWNA), so the editor keeps focus.
        /// </summary>
        protected void ShowRichTextTooltipInternal(string tooltip, int x, int y, int lineHeight)
        {
            _toolTipRichText.Visible = true;
            _toolTipRichText.Rtf = FixUnicode(tooltip);
            PaddingEx padding = RichTextPadding;
            Size preferredSize = _toolTipRichText.PreferredSize;
            //Workaround: We're adding some width to account for the difference between the results of SizeFromTextSize and Graphics.MeasureText methods.
            _toolTipRichText.Size = new Size(preferredSize.Width + 30, preferredSize.Height);
            _toolTipRichText.Location = new Point(padding.Left, padding.Top);

            // The form is sized from the unwidened preferred size, so the 30 extra pixels on the
            // box are clipped by the form.
            Size = preferredSize + padding;

            MoveTooltipEvenIfHidden(x, y, lineHeight);
            Native.ShowWindow(Handle, ShowWindowCmd.SW_SHOWNA);
            TooltipFormVisible = true;
        }

        protected void ShowTooltipInternal(int leftEdge, int y, int lineHeight, Size size)
        {
            ClientSize = size;

            MoveTooltipEvenIfHidden(leftEdge, y, lineHeight);
            Native.ShowWindow(Handle, ShowWindowCmd.SW_SHOWNA);
            TooltipFormVisible = true;
        }

        public void ShowTooltip(string tooltip, int x, int y, int lineHeight)
        {
            ShowTooltip(tooltip, x, x, y, lineHeight);
        }

        /// <summary>
        /// rightEdge is accepted but not used; placement uses only leftEdge.
        /// </summary>
        public void ShowTooltip(string tooltip, int leftEdge, int rightEdge, int y, int lineHeight)
        {
            Reset();

            _toolTipText.Visible = true;
            _toolTipText.Text = tooltip;
            var padding = new PaddingEx(1, 2, 1, 2);
            _toolTipText.Location = new Point(padding.Left, padding.Top);

            // Padding must be applied before moving, because the move clamps against the final
            // Width.
            Size = _toolTipText.Size + padding;

            MoveTooltipEvenIfHidden(leftEdge, y, lineHeight);
            Native.ShowWindow(Handle, ShowWindowCmd.SW_SHOWNA);
            TooltipFormVisible = true;
        }

        public virtual void HideTooltip()
        {
            // Hiding an already hidden tooltip is a no-op, so Reset is not run twice.
            if (TooltipFormVisible == false)
                return;

            try
            {
                Native.ShowWindow(Handle, ShowWindowCmd.SW_HIDE);
            }
            catch
            {
                // workaround: temporary until Prompt stops hiding because it loses the focus.
            }

            Reset();
            TooltipFormVisible = false;
        }

        /// <summary>
        /// This is just MoveTooltipEvenIfHidden() when it's visible.
        /// </summary>
        public void MoveTooltip(int x, int y, int lineHeight)
        {
            MoveTooltip(x, x, y, lineHeight);
        }

        /// <summary>
        /// This is just MoveTooltipEvenIfHidden() when it's visible.
        /// </summary>
        public void MoveTooltip(int leftEdge, int rightEdge, int y, int lineHeight)
        {
            if (TooltipFormVisible)
                MoveTooltipEvenIfHidden(leftEdge, y, lineHeight);
        }

        /// <summary>
        /// Move the tooltip to a location such that the given line is just above it, and the left-hand edge of the tooltip text is
        /// aligned with the the given horizontal pixel position. If the tooltip would go off screen to the right, it is instead
        /// moved left to fit on screen.
        /// </summary>
        /// <param name="leftEdge">The new x co-ordinate after moving this form.</param>
        /// <param name="y">The y position on the screen of the top of the line you're aligning the tooltip with.</param>
        /// <param name="lineHeight">The height of the line you want the tooltip to be just after.</param>
        private void MoveTooltipEvenIfHidden(int leftEdge, int y, int lineHeight)
        {
            // The right-edge clamp runs before the left-edge clamp, so a tooltip wider than the
            // screen is pinned to the screen's left edge.
            int x = leftEdge;

            y += lineHeight;
            // The screen is picked from the point below the line, so on multi-monitor setups the
            // clamping uses the monitor the tooltip appears on.
            var screen = Screen.FromPoint(new Point(x, y));
            int farRight = screen.Bounds.Right;
            
            if (x + Width > farRight)
                x = farRight - Width;
            if (x < screen.Bounds.Left)
                x = screen.Bounds.Left;
            
            // Topmost placement with SWP_NOACTIVATE lets the tooltip float over the editor without
            // taking focus.
            Native.SetWindowPos(Handle, HWNDConstant.HWND_TOPMOST, x, y, Width, Height, (uint)SWP.SWP_NOACTIVATE);
        }

        protected override void WndProc(ref Message m)
        {
            // Stop this form from ever stealing focus - some parts of SSMS forces us to be visible from time to time
            if (m.Msg == 24) //WM_SHOWWINDOW
            {
                // LParam of 1 marks a show request not made by this form; it is hidden again at
                // once so it never appears uninvited.
                if (m.LParam.ToInt32() == 1)
                {
                    HideTooltip();
                }
                base.WndProc(ref m);
            }
            else if (m.Msg == 33)//WM_MOUSEACTIVATE
            {
                // Mouse clicks do not activate the window, yet still raise click events.
                m.Result = (IntPtr)(int)MouseActivate.MA_NOACTIVATE;
            }
            else
            {
                base.WndProc(ref m);
            }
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
        /// When this returns false, hovering never switches to the gradient background.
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
            // The gradient brush is created on every paint and is not disposed here; the system
            // brush must not be disposed.
            Brush backgroundBrush = _mouseEntered && CanAcceptClick()
                                    ? new LinearGradientBrush(ClientRectangle,
                                                              Color.FromArgb(183, 206, 241),
                                                              Color.FromArgb(163, 190, 229),
                                                              90.0f)
                                    : _inactiveBackgrounBrush;

            // The fill stays one pixel inside the client area, so the frame drawn next is not
            // overpainted.
            Rectangle backgroundRectangle = Rectangle.Intersect(e.ClipRectangle, ClientRectangle - new PaddingEx(1));
            e.Graphics.FillRectangle(backgroundBrush, backgroundRectangle);

            // Width and height are reduced by one because DrawRectangle draws one pixel past the
            // given size.
            e.Graphics.DrawRectangle(SystemPens.WindowFrame, ClientRectangle - new PaddingEx(0, 0, 1, 1));
        }
    }
}
