/*
 * Declares six attached Brush properties that can be set on any DependencyObject, so styles and
 * templates can read per-element colours for hover, press, active foreground, focus border and
 * active or inactive tab items. Each property is registered with a null default, so reading one
 * that was never set returns null rather than a fallback brush. The static Set and Get pairs just
 * forward to SetValue and GetValue on the element passed in. WPF's XAML parser recognises an
 * attached property from these method names paired with the registered name, which lets XAML write
 * ColourHelpers.MouseOverBackground as an attribute.
 */
using System.Windows;
using System.Windows.Media;

namespace ZalriLio.Honeycomb.Wpf.AttachedProperties
{
    public partial class ColourHelpers
    {
        /// <summary>
        /// The registered name must equal the suffix of the SetX and GetX methods below; renaming
        /// either one alone stops XAML attribute syntax for this property from resolving.
        /// </summary>
        public static readonly DependencyProperty MouseOverBackgroundProperty =
            DependencyProperty.RegisterAttached("MouseOverBackground", typeof (Brush), typeof (ColourHelpers),
                new PropertyMetadata(null));

        public static readonly DependencyProperty MousePressBackgroundProperty =
            DependencyProperty.RegisterAttached("MousePressBackground", typeof (Brush), typeof (ColourHelpers),
                new PropertyMetadata(null));

        public static readonly DependencyProperty MouseActiveForegroundProperty =
            DependencyProperty.RegisterAttached("MouseActiveForeground", typeof (Brush), typeof (ColourHelpers),
                new PropertyMetadata(null));

        public static readonly DependencyProperty FocusBorderBrushProperty =
            DependencyProperty.RegisterAttached("FocusBorderBrush", typeof (Brush), typeof (ColourHelpers),
                new PropertyMetadata(null));

        public static readonly DependencyProperty ActiveTabItemBrushProperty =
            DependencyProperty.RegisterAttached("ActiveTabItemBrush", typeof (Brush), typeof (ColourHelpers),
                new PropertyMetadata(null));

        public static readonly DependencyProperty InactiveTabItemBrushProperty =
            DependencyProperty.RegisterAttached("InactiveTabItemBrush", typeof (Brush), typeof (ColourHelpers),
                new PropertyMetadata(null));

        /// <summary>
        /// Passing a null element throws, because the value is stored on the element itself rather
        /// than in this class; every other setter here behaves the same way.
        /// </summary>
        public static void SetMouseOverBackground(DependencyObject element, Brush value)
        {
            element.SetValue(MouseOverBackgroundProperty, value);
        }

        public static Brush GetMouseOverBackground(DependencyObject element)
        {
            // The cast cannot fail for a stored value, because registration restricts the property
            // type to Brush; an element with nothing set yields the null default.
            return (Brush) element.GetValue(MouseOverBackgroundProperty);
        }

        public static void SetMousePressBackground(DependencyObject element, Brush value)
        {
            element.SetValue(MousePressBackgroundProperty, value);
        }

        public static Brush GetMousePressBackground(DependencyObject element)
        {
            return (Brush) element.GetValue(MousePressBackgroundProperty);
        }

        public static void SetMouseActiveForeground(DependencyObject element, Brush value)
        {
            element.SetValue(MouseActiveForegroundProperty, value);
        }

        public static Brush GetMouseActiveForeground(DependencyObject element)
        {
            return (Brush) element.GetValue(MouseActiveForegroundProperty);
        }

        public static void SetFocusBorderBrush(DependencyObject element, Brush value)
        {
            element.SetValue(FocusBorderBrushProperty, value);
        }

        public static Brush GetFocusBorderBrush(DependencyObject element)
        {
            return (Brush) element.GetValue(FocusBorderBrushProperty);
        }

        public static void SetActiveTabItemBrush(DependencyObject element, Brush value)
        {
            element.SetValue(ActiveTabItemBrushProperty, value);
        }

        public static Brush GetActiveTabItemBrush(DependencyObject element)
        {
            return (Brush) element.GetValue(ActiveTabItemBrushProperty);
        }

        public static void SetInactiveTabItemBrush(DependencyObject element, Brush value)
        {
            element.SetValue(InactiveTabItemBrushProperty, value);
        }

        public static Brush GetInactiveTabItemBrush(DependencyObject element)
        {
            return (Brush) element.GetValue(InactiveTabItemBrushProperty);
        }
    }
}
