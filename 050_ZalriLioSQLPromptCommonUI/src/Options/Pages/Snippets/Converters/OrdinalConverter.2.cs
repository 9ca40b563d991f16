/*
 * Turns a DataGrid row into its 1-based row number for display, one way only.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using MahApps.Metro.Converters;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Converters
{
    class OrdinalConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GetIndexFromDataGridItem(value);
        }

        internal static int GetIndexFromDataGridItem(object value)
        {
            if (value is DataGridRow row)
            {
                // GetIndex is zero-based, so the first row shows 1.
                return row.GetIndex() + 1;
            }

            // Any value that isn't a DataGridRow shows 0.
            return 0;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way binding: nothing is written back.
            return null;
        }
    }
}
