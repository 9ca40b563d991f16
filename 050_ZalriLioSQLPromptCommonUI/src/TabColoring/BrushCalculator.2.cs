/*
 * Derives every tab brush for one server category from its HTML colour string. The base colour is
 * converted to HSV once and shifted with Brighten by -0.1 for last-active and -0.2 for darker
 * last-active shades. The flat option changes only the three fill brushes; borders and the
 * inactive fill are solid either way.
 */
using System.Windows;
using System.Windows.Media;
using ZalriLio.SqlPrompt.Metadata.ConnectionColoring;

namespace ZalriLio.SQLPrompt.CommonUI.TabColoring;

public sealed class BrushCalculator
{
    private readonly bool _useFlatColors;

    public BrushCalculator(bool useFlatColors)
    {
        _useFlatColors = useFlatColors;
    }

    public TabColoringBrushes Calculate(IServerCategory serverCategory)
    {
        var baseColor = ColorConversion.FromHtml(serverCategory.Color);
        var baseHsvColor = new HsvColor(baseColor);

        Brush activeBrush;
        Brush lastActiveBrush;
        Brush darkerLastActiveBrush;

        if (_useFlatColors)
        {
            activeBrush = new SolidColorBrush(baseColor);
            lastActiveBrush = new SolidColorBrush(baseHsvColor.Brighten(-0.1).ToColor());
            darkerLastActiveBrush = new SolidColorBrush(baseHsvColor.Brighten(-0.2).ToColor());
        }
        else
        {
            var topColor = baseHsvColor.Brighten(0.3);
            // Points (0,0) to (0,1) make a vertical gradient in the brush's relative box, from the
            // top colour, shifted by 0.3, down to the base colour.
            activeBrush = new LinearGradientBrush(
                topColor.ToColor(),
                baseColor,
                new Point(0.0, 0.0),
                new Point(0.0, 1.0)
            );

            // Both gradient ends take the same -0.1 shift as the flat version, keeping flat and
            // gradient shades aligned.
            lastActiveBrush = new LinearGradientBrush(
                topColor.Brighten(-0.1).ToColor(),
                baseHsvColor.Brighten(-0.1).ToColor(),
                new Point(0.0, 0.0),
                new Point(0.0, 1.0)
            );
            darkerLastActiveBrush = new LinearGradientBrush(
                topColor.Brighten(-0.2).ToColor(),
                baseHsvColor.Brighten(-0.2).ToColor(),
                new Point(0.0, 0.0),
                new Point(0.0, 1.0)
            );
        }

        var activeBorderBrush = new SolidColorBrush(baseColor);
        var lastActiveBorderBrush = new SolidColorBrush(baseHsvColor.Brighten(-0.1).ToColor());
        var darkerLastActiveBorderBrush = new SolidColorBrush(baseHsvColor.Brighten(-0.2).ToColor());
        // Inactive tabs reuse the base colour at half opacity instead of a shifted shade.
        var inactiveBrush = new SolidColorBrush(baseColor) { Opacity = 0.5 };

        // Arguments are positional: the last-active border brushes land in InactiveBorderColor and
        // DarkerInactiveBorderColor.
        return new TabColoringBrushes(
            activeBrush,
            inactiveBrush,
            lastActiveBrush,
            darkerLastActiveBrush,
            activeBorderBrush,
            lastActiveBorderBrush,
            darkerLastActiveBorderBrush
        );
    }
}
