/*
 * Turns an int into short badge text. Values up to 5 print as their digits, so 3 becomes "3", and
 * anything above 5 becomes "5+". Null or non-int input gives null, and converting back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows;
using MahApps.Metro.Converters;

namespace ZalriLio.Honeycomb.Wpf.Converters
{
    public class IntegerToCountStringConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var count = value as int?;
            if (count!=null) {
                if (count > 5) {
                    return "5+";
                }
                return count.ToString();
            }
            return null;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return DependencyProperty.UnsetValue;
        }
    }
}
