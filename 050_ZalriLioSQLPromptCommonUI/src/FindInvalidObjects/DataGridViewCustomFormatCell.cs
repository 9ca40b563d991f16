/*
 * Text cell whose displayed value can come from a delegate the caller supplies instead of the
 * grid's normal formatting.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    public class DataGridViewCustomFormatCell : DataGridViewTextBoxCell
    {
        public Func<object, object> FormatMethod { get; set; }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // With FormatMethod set, the raw value goes straight to it and the style and
            // converters are ignored; with it null, base formatting applies.
            return FormatMethod != null ? FormatMethod(value) : base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        public override object Clone()
        {
            // base.Clone does not carry FormatMethod over, so it is copied here; without that,
            // cloned cells fall back to base formatting.
            var dest = (DataGridViewCustomFormatCell)base.Clone();
            dest.FormatMethod = FormatMethod;
            return dest;
        }
    }
}
