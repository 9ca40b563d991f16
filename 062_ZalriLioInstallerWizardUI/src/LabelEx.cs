/*
 * Shows a word-wrapped label that paints its own text with an ellipsis when it does not fit. It
 * attaches a custom-drawn tooltip with the full text only while that text is taller than the
 * label. The check runs again on every text change and resize, so the tooltip is attached or
 * detached as the label's size and contents change.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZalriLio.InstallerWizard.UI
{
    class LabelEx : Label
    {
        private static readonly PaddingEx s_TipsPadding = new PaddingEx(3, 2, 3, 4);
        private static readonly TextFormatFlags s_TextFormatFlags = TextFormatFlags.WordBreak;
        
        public LabelEx() { SetToolTips(); }


        private void ToolTips_Draw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();

            // These bounds come from the popup size, which included this same padding, so removing
            // it gives back the area the text was measured for.
            Rectangle textRect = e.Bounds - s_TipsPadding;
            TextRenderer.DrawText(e.Graphics, Text, Font, textRect, ToolTipsEx.ForeColour, s_TextFormatFlags);
        }
        
        private void ToolTips_Popup(object sender, PopupEventArgs e)
        {
            // Padding required to correctly render text (because it isn't drawn using this size)
            if (e.AssociatedControl != this) { return; }

            // A height of zero leaves the height unbounded, so the wrapped text is measured at the
            // label's own width.
            var sz = TextRenderer.MeasureText(Text, Font, new Size(Width, 0), s_TextFormatFlags);
            e.ToolTipSize = sz + s_TipsPadding;
        }
        
        protected override void OnMouseEnter(System.EventArgs e) { base.OnMouseEnter(e); Invalidate(); }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            
            ToolTipsEx.Show(this, e.Location);
        }

        private bool IsLabelTooSmall()
        {
            using (Graphics g = Graphics.FromHwnd(this.Handle))
            {
                // Doubling the height leaves room for the measurement to exceed the label, and any
                // measured height above the current one means the text is clipped.
                var proposedSize = new Size(Width, Height* 2);
                var unconstrainedRectangle = TextRendererUtils.MeasureText(g, Text, Font, proposedSize, TextFormatFlags.WordBreak);

                return unconstrainedRectangle.Height > Height;
            }
        }

        private void SetToolTips()
        {
            if (IsLabelTooSmall())
            {
                AttachToolTipsToControl(this);
                return;
            }
            ToolTipsEx.DetachControl(this);
        }
        
        public void AttachToolTipsToControl(Control control)
        {
            ToolTipsEx.AttachToControl(control, ToolTips_Popup, ToolTips_Draw);
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            SetToolTips();
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            SetToolTips();
        }
        
        protected override void OnPaint(PaintEventArgs e)
        {
            TextRendererUtils.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor,
                TextFormatFlags.EndEllipsis | TextFormatFlags.TextBoxControl | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }
    }
}
