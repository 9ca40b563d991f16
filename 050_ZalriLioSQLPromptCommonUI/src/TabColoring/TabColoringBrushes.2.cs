/*
 * Carries the seven brushes for one tab colour scheme as get-only properties, so none of them can
 * be reassigned after construction.
 */
using System.Windows.Media;

namespace ZalriLio.SQLPrompt.CommonUI.TabColoring;

    public sealed class TabColoringBrushes
    {
        public Brush ActiveTabColor { get; }
        public Brush InactiveTabColor { get; }
        public Brush LastActiveTabColor { get; }
        public Brush DarkerLastActiveTabColor { get; }
        public Brush BorderColor { get; }
        public Brush InactiveBorderColor { get; }
        public Brush DarkerInactiveBorderColor { get; }

        /// <summary>
        /// All seven parameters share the Brush type, so swapped arguments still compile; callers
        /// such as BrushCalculator must pass them in exactly this order.
        /// </summary>
        public TabColoringBrushes(Brush activeTabColor, Brush inactiveTabColor, Brush lastActiveTabColor, Brush darkerLastActiveTabColor, Brush borderColor, Brush inactiveBorderColor, Brush darkerInactiveBorderColor)
        {
            ActiveTabColor = activeTabColor;
            InactiveTabColor = inactiveTabColor;
            LastActiveTabColor = lastActiveTabColor;
            DarkerLastActiveTabColor = darkerLastActiveTabColor;
            BorderColor = borderColor;
            InactiveBorderColor = inactiveBorderColor;
            DarkerInactiveBorderColor = darkerInactiveBorderColor;
        }
    }
