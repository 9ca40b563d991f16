/*
 * Turns a server category's HTML color into the seven brushes used to paint a tab and its border.
 * The color is parsed once and also held as an HsvColor, from which shades are made with
 * Brighten(-0.1) and Brighten(-0.2). A constructor flag picks solid fills or vertical gradients
 * that start from a Brighten(0.3) shade. Border brushes are solid in both modes, and the inactive
 * fill is always the base color at half opacity. The results are bundled into a
 * TabColoringBrushes.
 */
using System.Windows;
using System.Windows.Media;
using ZalriLio.SqlPrompt.Options.ConnectionColoring;
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring;

namespace ZalriLio.SQLPrompt.CommonUI.TabColoring
{
    public sealed class BrushCalculator
    {
        /// <summary>
        /// Chosen once per calculator, so every category it handles gets the same fill style.
        /// </summary>
        private readonly bool _useFlatColors;

        public BrushCalculator(bool useFlatColors)
        {
            _useFlatColors = useFlatColors;
        }

        public TabColoringBrushes Calculate(IServerCategory serverCategory)
        {
            // Parsing goes through System.Drawing's ColorTranslator, so any string it rejects
            // fails here before any brush is built.
            var baseColor = ColorConversion.FromHtml(serverCategory.Color);

            var hsvColor = new HsvColor(baseColor);

            Brush activeColor;
            Brush lastActiveTabColor;
            Brush darkerLastActiveTabColor;
            if (_useFlatColors)
            {
                activeColor = new SolidColorBrush(baseColor);
                // Uses the same -0.1 and -0.2 Brighten steps as the inactive border brushes below,
                // so each last-active fill matches its border shade.
                lastActiveTabColor = new SolidColorBrush(hsvColor.Brighten(-0.1).ToColor());
                darkerLastActiveTabColor = new SolidColorBrush(hsvColor.Brighten(-0.2).ToColor());
            }
            else
            {
                // Points (0,0) to (0,1) are relative to the filled area, so each gradient runs
                // from the top edge to the bottom edge.
                var lighterHsv = hsvColor.Brighten(0.3);
                activeColor = new LinearGradientBrush(lighterHsv.ToColor(),
                                                      baseColor,
                                                      new Point(0, 0),
                                                      new Point(0, 1));

                // Both ends are shifted by -0.1, so the last-active gradient has the same form as
                // the active one, only one step darker.
                lastActiveTabColor = new LinearGradientBrush((lighterHsv.Brighten(-0.1)).ToColor(),
                                                             hsvColor.Brighten(-0.1).ToColor(),
                                                             new Point(0, 0),
                                                             new Point(0, 1));
                darkerLastActiveTabColor = new LinearGradientBrush((lighterHsv.Brighten(-0.2)).ToColor(),
                                                                   hsvColor.Brighten(-0.2).ToColor(),
                                                                   new Point(0, 0),
                                                                   new Point(0, 1));
            }

            // Border brushes stay solid whatever the flag, so only the fills change between flat
            // and gradient modes.
            var borderColor = new SolidColorBrush(baseColor);
            var inactiveBorderColor = new SolidColorBrush(hsvColor.Brighten(-0.1).ToColor());
            var darkerInactiveBorderColor = new SolidColorBrush(hsvColor.Brighten(-0.2).ToColor());
            // The inactive fill is the base color at 0.5 opacity in both modes and gets no
            // Brighten step.
            var inactiveTabColor = new SolidColorBrush(baseColor)
            {
                Opacity = 0.5
            };

            return new TabColoringBrushes(activeColor,
                                          inactiveTabColor,
                                          lastActiveTabColor,
                                          darkerLastActiveTabColor,
                                          borderColor,
                                          inactiveBorderColor,
                                          darkerInactiveBorderColor);
        }
    }
}
