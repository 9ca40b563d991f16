/*
 * Declares attached brush properties for the standard and disabled backgrounds and foregrounds, so
 * that XAML can set them on any element. Each property is registered with a null default and no
 * change callback. The static Set and Get pairs store values on the element and read them back,
 * and nothing here reacts to a change.
 */
using System.Windows;
using System.Windows.Media;

namespace ZalriLio.Honeycomb.Wpf.AttachedProperties
{
    partial class ColourHelpers
    {
        /// <summary>
        /// A null default means that an element with no value set reads back null, so any consumer
        /// has to allow for a missing brush.
        /// </summary>
        public static readonly DependencyProperty StandardBackgroundProperty =
            DependencyProperty.RegisterAttached("StandardBackground", typeof(Brush), typeof(ColourHelpers), new PropertyMetadata(null));

        /// <summary>
        /// The static Set/Get naming lets XAML write ColourHelpers.StandardBackground on an
        /// element. The element argument is dereferenced directly, so it must not be null.
        /// </summary>
        public static void SetStandardBackground(DependencyObject element, Brush value)
        {
            element.SetValue(StandardBackgroundProperty, value);
        }
        public static Brush GetStandardBackground(DependencyObject element)
        {
            // The cast never fails on stored values, because SetValue rejects any value that is
            // not a Brush for a property registered as Brush.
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

        // MouseOverBackground, MousePressBackground, MouseActiveForeground and FocusBorderBrush
        // stand in the other part of this class (017_ZalriLioHoneycombWpf).

        public static readonly DependencyProperty DisabledBackgroundProperty =
            DependencyProperty.RegisterAttached("DisabledBackground", typeof(Brush), typeof(ColourHelpers), new PropertyMetadata(null));

        /// <summary>
        /// Like the standard brushes, the disabled brushes are only stored here. A style or trigger
        /// must read them for the disabled look to change.
        /// </summary>
        public static void SetDisabledBackground(DependencyObject element, Brush value)
        {
            element.SetValue(DisabledBackgroundProperty, value);
        }
        public static Brush GetDisabledBackground(DependencyObject element)
        {
            return (Brush)element.GetValue(DisabledBackgroundProperty);
        }

        public static readonly DependencyProperty DisabledForegroundProperty =
            DependencyProperty.RegisterAttached("DisabledForeground", typeof(Brush), typeof(ColourHelpers), new PropertyMetadata(null));

        public static void SetDisabledForeground(DependencyObject element, Brush value)
        {
            element.SetValue(DisabledForegroundProperty, value);
        }
        /// <summary>
        /// Returns null when no disabled foreground has been assigned to the element.
        /// </summary>
        public static Brush GetDisabledForeground(DependencyObject element)
        {
            return (Brush)element.GetValue(DisabledForegroundProperty);
        }
    }
}
