/*
 * Gives a WPF control's rectangle in its parent's space: the VisualTreeHelper offset as origin,
 * and ActualWidth/ActualHeight as size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Reflector.Application.Util {
  internal static class ControlBoundsHelper {
    public static Rect GetBoundsInParentCoordinateSpace(Control control) {
      Vector offset = VisualTreeHelper.GetOffset(control);
      return new Rect(offset.X, offset.Y, control.ActualWidth, control.ActualHeight);
    }
  }
}
