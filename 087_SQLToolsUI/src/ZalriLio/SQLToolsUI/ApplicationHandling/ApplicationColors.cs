/*
 * Defines the abstract colour scheme for the UI. Subclasses supply the concrete colours, the
 * graded colour pair for each sync direction, and a handler for system colour changes. The base
 * class only supplies a grey text colour derived from the system inactive border colour.
 */
using System.Drawing;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public class ColorPair
    {
        public Color m_Color1;
        public Color m_Color2;
    }

    public abstract class ApplicationColors
    {
        /// <summary>
        /// Each channel is lowered by 20 and floored at 0, so R 244 gives 224 and R 15 gives 0. The
        /// field is readonly and is set once at construction, so a later system colour change only
        /// shows if a subclass overrides LightGrayTextColor.
        /// </summary>
        readonly Color m_LightGrayText =
            Color.FromArgb(SystemColors.InactiveBorder.R > 20 ? SystemColors.InactiveBorder.R - 20 : 0,
                           SystemColors.InactiveBorder.G > 20 ? SystemColors.InactiveBorder.G - 20 : 0,
                           SystemColors.InactiveBorder.B > 20 ? SystemColors.InactiveBorder.B - 20 : 0);

        public abstract Color WhiteColor { get; }

        public abstract Color SelectedRow { get; }

        public abstract Color HighlightColor { get; }

        public virtual Color LightGrayTextColor
        {
            get { return m_LightGrayText; }
        }

        public abstract Color FilterPanelBackground { get; }

        public abstract ColorPair GetGradedBackgroundColor(Projects.UISyncDirection dir);

        public abstract void SystemColorsChanged();
    }
}
