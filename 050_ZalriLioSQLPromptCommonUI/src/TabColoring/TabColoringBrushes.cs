/*
 * An immutable holder for the seven brushes BrushCalculator makes for one server category. There
 * are four tab fills (active, inactive, last active and darker last active) and three border
 * brushes. Each property is get-only and set once in the constructor. The brushes are held by
 * reference, so a change to one is seen by every reader of this instance.
 */
using System.Windows.Media;

namespace ZalriLio.SQLPrompt.CommonUI.TabColoring
{
    public sealed class TabColoringBrushes
    {
        /// <summary>
        /// All seven parameters are Brush, so the compiler can't catch swapped arguments;
        /// BrushCalculator passes them in exactly this order.
        /// </summary>
        public TabColoringBrushes(Brush activeTabColor,
                                  Brush inactiveTabColor,
                                  Brush lastActiveTabColor,
                                  Brush darkerLastActiveTabColor,
                                  Brush borderColor,
                                  Brush inactiveBorderColor,
                                  Brush darkerInactiveBorderColor)
        {
            ActiveTabColor = activeTabColor;
            InactiveTabColor = inactiveTabColor;
            LastActiveTabColor = lastActiveTabColor;
            DarkerLastActiveTabColor = darkerLastActiveTabColor;
            BorderColor = borderColor;
            InactiveBorderColor = inactiveBorderColor;
            DarkerInactiveBorderColor = darkerInactiveBorderColor;
        }

        public Brush ActiveTabColor { get; }

        public Brush InactiveTabColor { get; }

        public Brush LastActiveTabColor { get; }

        public Brush DarkerLastActiveTabColor { get; }

        public Brush BorderColor { get; }

        public Brush InactiveBorderColor { get; }

        public Brush DarkerInactiveBorderColor { get; }
    }
}
