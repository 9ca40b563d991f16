/*
 * WPF value converter that maps a fixable flag to a honeycomb brush: true gives the BlueAlfa brush
 * and false gives WarningBright.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ZalriLio.SqlPrompt.Metadata.UI.HoneycombColors;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Converters
{
    public class IsFixableToColorConverter : IValueConverter
    {
        private const HoneycombColorBrush _fixableColorBrush = HoneycombColorBrush.BlueAlfa;
        private const HoneycombColorBrush _unFixableColorBrush = HoneycombColorBrush.WarningBright;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // A null value returns the boolean false instead of a brush.
                return false;
            }
            else
            {
                // A non-null value must be a boxed bool, because the cast throws for any other
                // type.
                return HoneycombColorBrushManager.GetHoneycombColorBrush((bool) value ? _fixableColorBrush : _unFixableColorBrush);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only, so converting back always yields null.
            return null;
        }
    }
}
