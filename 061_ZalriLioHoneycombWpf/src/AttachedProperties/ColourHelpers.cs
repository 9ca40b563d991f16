using System.Windows;
using System.Windows.Media;

namespace ZalriLio.Honeycomb.Wpf.AttachedProperties
{
    /// <summary>
    /// Attached brushes that store one colour per interaction state on any element. Each defaults
    /// to null and is not inherited, so a getter returns null unless that element set its own
    /// value.
    /// </summary>
    class ColourHelpers
    {
        /// <summary>
        /// The resting background, used when no hover, press, focus or disabled state applies.
        /// </summary>
        public static readonly DependencyProperty StandardBackgroundProperty =
            DependencyProperty.RegisterAttached("StandardBackground", typeof(Brush), typeof(ColourHelpers), new PropertyMetadata(null));

        /// <summary>
        /// Passing null stores a local null value rather than clearing the property.
        /// </summary>
        public static void SetStandardBackground(DependencyObject element, Brush value)
        {
            element.SetValue(StandardBackgroundProperty, value);
        }
        public static Brush GetStandardBackground(DependencyObject element)
        {
            return (Brush)element.GetValue(StandardBackgroundProperty);
        }

        public static readonly DependencyProperty StandardForegroundProperty =
            DependencyProperty.RegisterAttached("StandardForeground", typeof(Brush), typeof(ColourHelpers), new PropertyMetadata(null));

        public static void SetStandardForeground(DependencyObject element, Brush value)
        {
            element.SetValue(StandardForegroundProperty, value);
        }
        public static Brush GetStandardForeground(DependencyObject element)
        {
            return (Brush)element.GetValue(StandardForegroundProperty);
        }

        /// <summary>
        /// The background while the pointer is over the element.
        /// </summary>
        public static readonly DependencyProperty MouseOverBackgroundProperty =
            DependencyProperty.RegisterAttached("MouseOverBackground", typeof(Brush), typeof(ColourHelpers), new PropertyMetadata(null));

        public static void SetMouseOverBackground(DependencyObject element, Brush value)
        {
            element.SetValue(MouseOverBackgroundProperty, value);
        }
        public static Brush GetMouseOverBackground(DependencyObject element)
        {
            return (Brush)element.GetValue(MouseOverBackgroundProperty);
        }

        /// <summary>
        /// The background while a mouse button is held on the element.
        /// </summary>
        public static readonly DependencyProperty MousePressBackgroundProperty =
            DependencyProperty.RegisterAttached("MousePressBackground", typeof(Brush), typeof(ColourHelpers), new PropertyMetadata(null));

        public static void SetMousePressBackground(DependencyObject element, Brush value)
        {
            element.SetValue(MousePressBackgroundProperty, value);
        }
        public static Brush GetMousePressBackground(DependencyObject element)
        {
            return (Brush)element.GetValue(MousePressBackgroundProperty);
        }

        /// <summary>
        /// A single foreground serves both the hover and pressed states; there is no separate pair.
        /// </summary>
        public static readonly DependencyProperty MouseActiveForegroundProperty =
            DependencyProperty.RegisterAttached("MouseActiveForeground", typeof(Brush), typeof(ColourHelpers), new PropertyMetadata(null));

        public static void SetMouseActiveForeground(DependencyObject element, Brush value)
        {
            element.SetValue(MouseActiveForegroundProperty, value);
        }
        public static Brush GetMouseActiveForeground(DependencyObject element)
        {
            return (Brush)element.GetValue(MouseActiveForegroundProperty);
        }

        /// <summary>
        /// The border brush while the element has keyboard focus.
        /// </summary>
        public static readonly DependencyProperty FocusBorderBrushProperty =
            DependencyProperty.RegisterAttached("FocusBorderBrush", typeof(Brush), typeof(ColourHelpers), new PropertyMetadata(null));

        public static void SetFocusBorderBrush(DependencyObject element, Brush value)
        {
            element.SetValue(FocusBorderBrushProperty, value);
        }
        public static Brush GetFocusBorderBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(FocusBorderBrushProperty);
        }

        /// <summary>
        /// The background while the element is disabled.
        /// </summary>
        public static readonly DependencyProperty DisabledBackgroundProperty =
            DependencyProperty.RegisterAttached("DisabledBackground", typeof(Brush), typeof(ColourHelpers), new PropertyMetadata(null));

        public static void SetDisabledBackground(DependencyObject element, Brush value)
        {
            element.SetValue(DisabledBackgroundProperty, value);
        }
        public static Brush GetDisabledBackground(DependencyObject element)
        {
            return (Brush)element.GetValue(DisabledBackgroundProperty);
        }

        /// <summary>
        /// The foreground while the element is disabled, paired with DisabledBackground.
        /// </summary>
        public static readonly DependencyProperty DisabledForegroundProperty =
            DependencyProperty.RegisterAttached("DisabledForeground", typeof(Brush), typeof(ColourHelpers), new PropertyMetadata(null));

        public static void SetDisabledForeground(DependencyObject element, Brush value)
        {
            element.SetValue(DisabledForegroundProperty, value);
        }
        public static Brush GetDisabledForeground(DependencyObject element)
        {
            return (Brush)element.GetValue(DisabledForegroundProperty);
        }
    }
}
