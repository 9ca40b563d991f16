using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ZalriLio.SqlPrompt.Metadata.UI.Buttons
{
    /// <summary>
    /// The small cross in a popup's corner. It only draws the cross: the popup closes itself in
    /// the cross's MouseDown handler, which bubbles on to the popup unless marked handled.
    /// </summary>
    public class ClosePopupButton : Border
    {
        public ClosePopupButton()
        {
            Width = 16;
            Height = 16;
            // A transparent background makes the whole square clickable, not just the lines.
            Background = Brushes.Transparent;
            Cursor = Cursors.Hand;
            Child = new Path
            {
                Data = System.Windows.Media.Geometry.Parse("M 4,4 L 12,12 M 12,4 L 4,12"),
                Stroke = Brushes.Gray,
                StrokeThickness = 1.5
            };
        }
    }
}
