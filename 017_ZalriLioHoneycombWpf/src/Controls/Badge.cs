/*
 * Declares a templated Badge control that holds two dependency properties: Count, which defaults
 * to 0, and InvisibleIfZeroCount, which defaults to true. The class only stores these values, so
 * how a badge shows its count or hides itself is left to the style and template that bind to them.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZalriLio.Honeycomb.Wpf.Controls
{
    public class Badge : Control
    {
        public static readonly DependencyProperty CountProperty =
            DependencyProperty.Register("Count", typeof (int), typeof (Badge), new PropertyMetadata(0));

        /// <summary>
        /// No code in this class reads the flag, so hiding a badge at zero works only if the
        /// applied template acts on it.
        /// </summary>
        public static readonly DependencyProperty InvisibleIfZeroCountProperty =
            DependencyProperty.Register("InvisibleIfZeroCount", typeof (bool), typeof (Badge), new PropertyMetadata(true));

        static Badge() {
            // The default style key is Badge, so Badge picks up its own default style and template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Badge), new FrameworkPropertyMetadata(typeof(Badge)));
        }

        public int Count {
            get { return (int)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        public bool InvisibleIfZeroCount
        {
            get { return (bool)GetValue(InvisibleIfZeroCountProperty); }
            set { SetValue(InvisibleIfZeroCountProperty, value); }
        }
    }
}
