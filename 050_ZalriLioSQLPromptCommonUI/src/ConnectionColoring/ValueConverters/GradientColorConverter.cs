/*
 * Turns a colour string into a vertical gradient brush for WPF bindings, running from a brightened
 * version of the colour at the top to the colour itself at the bottom. When disabled, or when the
 * value cannot be converted, the input value is returned unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ValueConverters
{
    internal class GradientColorConverter : IValueConverter
    {
        public bool Enabled { get; set; }

        public GradientColorConverter()
        {
            Enabled = true;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!Enabled)
            {
                return value;
            }

            var colorName = value as string;

            try
            {
                var baseColor = (Color) ColorConverter.ConvertFromString(colorName);
                // Brightness is raised by 0.3 in HSV space, and the points (0,0) to (0,1) make the
                // gradient run top to bottom.
                var lineargradient = new LinearGradientBrush(new HsvColor(baseColor).Brighten(0.3).ToColor(), baseColor,
                                                             new Point(0, 0), new Point(0, 1));

                return lineargradient;
            }
            catch (Exception error)
            {
                // The failure is reported and the raw value is returned, so the exception does not
                // leave Convert.
                ErrorReporter.SendError("Failed to convert " + colorName + " to colour gradient", error);
                return value;
            }
        }

        /// <summary>
        /// Only one direction is supported, so converting back yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
