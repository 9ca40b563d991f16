/*
 * Converts a window width into a data grid width by taking a 3-unit margin off each side.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Converters
{
    public class WindowWidthToDataGridWidthConverter : IValueConverter
    {
        private const int _marginWidth = 3;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // Null returns the int 0, while every other input returns a double.
                return 0;
            }

            // Text that doesn't parse leaves width at 0, so the result is -6; an input of 800
            // gives 800 - 2*3 = 794.
            double.TryParse(value.ToString(), out var width);
            return width - (2 * _marginWidth);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
