using System;
using System.Globalization;
using System.Windows.Data;
using HoneycombColorBrush = ZalriLio.SqlPrompt.Metadata.UI.HoneycombColors.HoneycombColorBrush;
using HoneycombColorBrushManager = ZalriLio.SqlPrompt.Metadata.UI.HoneycombColors.HoneycombColorBrushManager;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Converters
{
    public class IsFixableToColorConverter : IValueConverter
    {
        private const HoneycombColorBrush c_FixableColorBrush = HoneycombColorBrush.Green;        
        private const HoneycombColorBrush c_UnFixableColorBrush = HoneycombColorBrush.Yellow;        
        
        /// <summary>
        /// Converts the value retrieved from the view model to a Color used in the UI.
        /// </summary>
        /// <param name="value">
        /// The object to convert.
        /// </param>
        /// <param name="targetType">Not used</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Not used</param>
        /// <returns> The converted object.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // A null value yields false rather than a brush. Non-bool values throw on the cast
                // below.
                return false;
            }

            // Fixable issues are shown green and unfixable ones yellow.
            return HoneycombColorBrushManager.GetHoneycombColorBrush((bool)value ? c_FixableColorBrush : c_UnFixableColorBrush);

        }

        /// <summary>
        /// Not used
        /// </summary>
        /// <param name="value">Not used</param>
        /// <param name="targetType">Not used</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Not used</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
