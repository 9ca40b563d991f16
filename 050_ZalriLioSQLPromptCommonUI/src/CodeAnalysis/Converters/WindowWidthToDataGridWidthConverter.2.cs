using System;
using System.Globalization;
using System.Windows.Data;
using HoneycombColorBrush = ZalriLio.SqlPrompt.Metadata.UI.HoneycombColors.HoneycombColorBrush;
using HoneycombColorBrushManager = ZalriLio.SqlPrompt.Metadata.UI.HoneycombColors.HoneycombColorBrushManager;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Converters
{
    public class WindowWidthToDataGridWidthConverter : IValueConverter
    {
        private const int c_MinWindowWidth = 460;
        private const int c_ScrollBarWidth = 20; // width of the vertical scroll bar
        private const int c_MarginWidth = 10;

        /// <summary>
        /// Converts the window width to a DataGrid width.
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
                return 0;
            }

            // An unparsable value leaves width at 0, which the minimum below then raises.
            double.TryParse(value.ToString(), out double width);

            var dataGridWidth = width - c_ScrollBarWidth - 2 * c_MarginWidth;

            // The result never drops below 460 - 20 - 2*10 = 420. For example, a window width of
            // 1000 gives 1000 - 20 - 20 = 960.
            if (width < c_MinWindowWidth)
            {
                // the window has its default width, but the DataGrid width should be smaller
                dataGridWidth = c_MinWindowWidth - c_ScrollBarWidth - 2 * c_MarginWidth;
            }
            
            return dataGridWidth;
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
