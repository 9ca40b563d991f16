/*
 * Markup extension that returns its Size as a double. FontSizeConverter lets XAML supply that size
 * with units, such as "12pt".
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;

namespace ZalriLio.Honeycomb.Wpf.MarkupExtensions
{
    class FontSizeExtension : MarkupExtension
    {
        [TypeConverter(typeof(FontSizeConverter))]
        public double Size { get; set; }

        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            return Size;
        }
    }
}
