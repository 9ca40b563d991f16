/*
 * Shifts bound integers by one, as when a zero-based index is shown counting from one. Convert
 * adds 1, so 4 shows as 5, and ConvertBack subtracts 1, so edits return to the same base.
 */
using System;
using System.Globalization;
using MahApps.Metro.Converters;

namespace ZalriLio.Honeycomb.Wpf.Converters
{
    class BaseOneIntegerConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed int passes this test, because null and other types fail it. Convert
            // hands those values back unchanged, while ConvertBack returns UnsetValue.
            if (value is int?)
            {
                var intVal = value as int?;
                return intVal + 1;
            }
            return value;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int?)
            {
                var intVal = value as int?;
                return intVal - 1;
            }

            return System.Windows.DependencyProperty.UnsetValue;
        }
    }
}
