/*
 * Turns a colour string into a vertical gradient brush for one-way WPF bindings, with a brighter
 * shade at the top and the original colour at the bottom. If Enabled is false, the input value is
 * returned as is. If parsing or building the brush throws, the error is reported and the input
 * value is also returned as is.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Metadata.ConnectionColoring;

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
                return value;

            var hex = value as string;

            try
            {
                var convertFromString = (Color)ColorConverter.ConvertFromString(hex);

                var brighter = new HsvColor(convertFromString).Brighten(0.3).ToColor();

                // Start (0,0) and end (0,1) are relative to the painted area, so the gradient runs
                // from top to bottom.
                return new LinearGradientBrush(brighter, convertFromString, new Point(0.0, 0.0), new Point(0.0, 1.0));
            }
            catch (Exception ex)
            {
                ErrorReporter.SendErrorWithoutRateLimit($"Failed to convert {hex} to colour gradient", ex);
                return value;
            }
        }

        /// <summary>
        /// Always returns null, so this converter only supports the source-to-target direction.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
