/*
 * Draws a flat button whose trimmed text and image are laid out as one row, centred horizontally,
 * without calling the base painting. OnPaint queues each part as a width plus a draw callback, in
 * the order TextImageRelation asks for. It then fills the back colour and runs the callbacks.
 * Hover and pressed flags from the mouse handlers choose the fill colour, and Enabled chooses
 * between the normal and the disabled image and fore colour. When AutoSize is on, setting Text,
 * ImageTextPadding or AutoSize recomputes Width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Controls
{
    internal class FlatButton : Button
    {
        private class PositionableItem
        {
            public PositionableItem(int width, Action<int> render)
            {
                Width = width;
                Render = render;
            }

            public int Width { get; }

            public Action<int> Render { get; }
        }

        /// <summary>
        /// Collects items left to right, and on Render centres the whole row in m_Width with
        /// m_Padding between neighbours. Example: width 100, padding 4 and items 16 and 50 give a
        /// start of (100 - 4 - 66) / 2 = 15, so the first item draws at 15 and the second at 15 +
        /// 16 + 4 = 35.
        /// </summary>
        private class ItemPositioner
        {
            private readonly List<PositionableItem> m_ItemSizes;
            private readonly int m_Padding;
            private readonly int m_Width;

            public ItemPositioner(int width, int padding)
            {
                m_Width = width;
                m_Padding = padding;
                m_ItemSizes = new List<PositionableItem>();
            }

            public void AddItem(int width, Action<int> render)
            {
                m_ItemSizes.Add(new PositionableItem(width, render));
            }

            public void Render()
            {
                // With no items this is negative, but the loop then draws nothing, so it has no
                // effect.
                var totalPadding = (m_ItemSizes.Count - 1) * m_Padding;
                var totalWidth = m_ItemSizes.Sum(x => x.Width);

                var currentX = (m_Width - totalPadding - totalWidth) / 2;

                var firstItem = true;
                foreach (var positionableItem in m_ItemSizes)
                {
                    // Padding goes only between items, so it is skipped before the first one.
                    if (firstItem)
                        firstItem = false;
                    else
                        currentX += m_Padding;

                    positionableItem.Render(currentX);
                    currentX += positionableItem.Width;
                }
            }
        }

        private bool m_AutoSize;
        private int m_ImageTextPadding;

        private string m_Text;
        private string m_TextTrimmed;

        private bool m_MouseOver;
        private bool m_MouseDown;

        public Color DisabledForeColor { get; set; }

        public Image DisabledImage { get; set; }

        private Image CurrentImage =>
            Enabled ? Image : DisabledImage;

        private Color CurrentForeColor =>
            Enabled ? ForeColor : DisabledForeColor;

        /// <summary>
        /// Pressed takes precedence over hover, so the pressed colour shows from OnMouseDown until
        /// OnMouseUp.
        /// </summary>
        private Color CurrentBackColor
        {
            get
            {
                if (m_MouseDown)
                    return FlatAppearance.MouseDownBackColor;

                if (m_MouseOver)
                    return FlatAppearance.MouseOverBackColor;

                return BackColor;
            }
        }

        public int ImageTextPadding
        {
            get => m_ImageTextPadding;

            set
            {
                m_ImageTextPadding = value;
                UpdateWidth();
            }
        }

        public override bool AutoSize
        {
            get => m_AutoSize;

            set
            {
                m_AutoSize = value;
                UpdateWidth();
            }
        }

        public override string Text
        {
            set
            {
                m_Text = value;
                // OnPaint measures and draws the trimmed copy, while the getter returns the
                // untrimmed value and UpdateWidth measures that.
                m_TextTrimmed = m_Text.Trim();
                UpdateWidth();
            }
            get => m_Text;
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            var gfx = pevent.Graphics;

            // Items are only queued here. Their callbacks capture gfx, so ip.Render must run
            // inside this paint call while that Graphics is valid.
            var ip = new ItemPositioner(Width, ImageTextPadding);

            if (TextImageRelation == TextImageRelation.TextBeforeImage)
            {
                PositionCurrentText(ip, gfx);
                PositionCurrentImage(ip, gfx);
            }
            else
            {
                PositionCurrentImage(ip, gfx);
                PositionCurrentText(ip, gfx);
            }

            // The fill comes after queuing but before ip.Render, so text and image draw on top of
            // it. A Transparent colour skips the fill.
            if (CurrentBackColor != Color.Transparent)
                using (var backBrush = new SolidBrush(CurrentBackColor))
                    gfx.FillRectangle(backBrush, ClientRectangle);

            ip.Render();
        }

        private void UpdateWidth()
        {
            if (!m_AutoSize)
                return;

            // Width is the width of Image plus ImageTextPadding on each side plus the text width
            // that TextRenderer measures for the untrimmed Text.
            Width = (Image?.Width ?? 0)
                    + 2 * ImageTextPadding
                    + TextRenderer.MeasureText(Text, Font).Width;
        }

        private void PositionCurrentText(ItemPositioner ip, Graphics gfx)
        {
            // Blank or whitespace-only text adds no item, so an image on its own is centred by
            // itself.
            if (string.IsNullOrWhiteSpace(m_TextTrimmed))
                return;

            // Measured with the same Graphics and Font that DrawString uses, then truncated to
            // whole pixels.
            var width = (int) gfx.MeasureString(m_TextTrimmed, Font).Width;

            ip.AddItem(width, xPosition => RenderCurrentText(gfx, xPosition));
        }

        private void RenderCurrentText(Graphics gfx, int xPosition)
        {
            // Centres the text vertically by font height. For example, Height 30 and a 15-pixel
            // font give y = 7, because integer division drops the half.
            var yPosition = (Height - Font.Height) / 2;

            using (var textBrush = new SolidBrush(CurrentForeColor))
                gfx.DrawString(
                    m_TextTrimmed,
                    Font,
                    textBrush,
                    xPosition,
                    yPosition
                );
        }

        private void PositionCurrentImage(ItemPositioner ip, Graphics gfx)
        {
            if (CurrentImage == null)
                return;

            // Enabled picks the image through CurrentImage, and the same choice sizes it here and
            // draws it in RenderCurrentImage.
            ip.AddItem(CurrentImage.Width, xPosition => RenderCurrentImage(gfx, xPosition));
        }

        private void RenderCurrentImage(Graphics gfx, int xPosition)
        {
            var img = CurrentImage;

            var yPosition = (Height - img.Height) / 2;

            gfx.DrawImage(
                img,
                new Rectangle(xPosition, yPosition, img.Width, img.Height)
            );
        }

        /// <summary>
        /// These flags only pick the fill colour in CurrentBackColor; the base calls still raise
        /// the usual mouse events.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            m_MouseOver = true;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            m_MouseOver = false;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            m_MouseDown = true;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            m_MouseDown = false;
            base.OnMouseUp(e);
        }
    }
}
