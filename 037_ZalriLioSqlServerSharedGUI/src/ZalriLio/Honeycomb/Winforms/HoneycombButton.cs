using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.Drawing;

namespace ZalriLio.Honeycomb.Winforms
{
    public enum HoneycombButtonStyle
    {
        Default,
        Primary,
        Secondary,
        Cancel,
        Link,
        Toolbar,
        Borderless
    }

    /// <summary>A flat button coloured by its style: Primary is the dialog's main action.</summary>
    public class HoneycombButton : Button
    {
        private HoneycombButtonStyle m_ButtonStyle;
        private Image m_Image;
        private Color? m_ImageColor;

        public HoneycombButton()
        {
            FlatStyle = FlatStyle.Flat;
            ApplyStyle();
        }

        [DefaultValue(HoneycombButtonStyle.Default)]
        public HoneycombButtonStyle ButtonStyle
        {
            get { return m_ButtonStyle; }
            set
            {
                m_ButtonStyle = value;
                ApplyStyle();
            }
        }

        /// <summary>The icon as given; it is shown in ImageColor when that is set.</summary>
        public new Image Image
        {
            get { return m_Image; }
            set
            {
                m_Image = value;
                ApplyImageColor();
            }
        }

        /// <summary>The colour a one-colour icon is drawn in; null shows the icon as it is.</summary>
        [DefaultValue(null)]
        public Color? ImageColor
        {
            get { return m_ImageColor; }
            set
            {
                m_ImageColor = value;
                ApplyImageColor();
            }
        }

        private void ApplyImageColor()
        {
            base.Image = m_Image != null && m_ImageColor.HasValue ? RecolourImage.CreateImage(m_Image, m_ImageColor.Value) : m_Image;
        }

        private void ApplyStyle()
        {
            // High contrast keeps the system's own colours.
            if (SystemInformation.HighContrast)
            {
                FlatStyle = FlatStyle.System;
                return;
            }
            switch (m_ButtonStyle)
            {
                case HoneycombButtonStyle.Primary:
                    SetColours(HoneycombColors.Blue4, HoneycombColors.White, HoneycombColors.Blue4, HoneycombColors.Blue5, HoneycombColors.Blue6);
                    break;
                case HoneycombButtonStyle.Link:
                    SetColours(Color.Transparent, HoneycombColors.Blue4, Color.Empty, Color.Transparent, Color.Transparent);
                    break;
                case HoneycombButtonStyle.Toolbar:
                case HoneycombButtonStyle.Borderless:
                    SetColours(Color.Transparent, HoneycombColors.Gray6, Color.Empty, HoneycombColors.Gray2, HoneycombColors.Gray3);
                    break;
                default:
                    SetColours(HoneycombColors.White, HoneycombColors.Gray6, HoneycombColors.Gray4, HoneycombColors.Gray1, HoneycombColors.Gray2);
                    break;
            }
        }

        private void SetColours(Color back, Color fore, Color border, Color mouseOver, Color mouseDown)
        {
            BackColor = back;
            ForeColor = fore;
            FlatAppearance.BorderSize = border.IsEmpty ? 0 : 1;
            if (!border.IsEmpty)
                FlatAppearance.BorderColor = border;
            FlatAppearance.MouseOverBackColor = mouseOver;
            FlatAppearance.MouseDownBackColor = mouseDown;
        }
    }
}
