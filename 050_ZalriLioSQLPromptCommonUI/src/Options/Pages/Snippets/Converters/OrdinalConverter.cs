/*
 * Turns a DataGridRow into its one-based row number, so index 0 shows as 1, and turns any other
 * value into 0; ConvertBack returns null.
 */
using System;
using System.Windows.Controls;
using ZalriLio.SqlPrompt.Metadata.UI.Converters;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Converters
{
    class OrdinalConverter : MarkupConverter
    {
        protected override object Convert(object value)
        {
            var row = value as DataGridRow;

            return row != null
                ? row.GetIndex() + 1
                : 0;
        }

        protected override object ConvertBack()
        {
            return null;
        }
    }
}
