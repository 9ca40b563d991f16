/*
 * Measures the size a cell's displayed text needs. It reads the datatype from the requested side,
 * turns it into the string the grid shows, measures that string in the given font and pads the
 * width.
 */
using System;
using System.Drawing;
using ZalriLio.Compare.CommonUI.Shared.Model.Data;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data.Rendering
{
    internal static class MeasureDisplayString
    {
        const string c_BinaryDataString = "Binary Data";

        public static Size Measure(Graphics g, Font font, IRow row, bool key, bool inLeft, int lColumnIndex, int rColumnIndex, int maxChars)
        {
            string value;
            var dataType = inLeft ? row.GetCellLDatatype(lColumnIndex) : row.GetCellRDatatype(rColumnIndex);
            switch (dataType)
            {
                case CellDatatype.Empty:
                    // Empty cells take no space and skip the padding added below.
                    return new Size(0,0);
                case CellDatatype.Binary:
                    value = c_BinaryDataString;
                    break;
                case CellDatatype.Null:
                    value = "<NULL>";
                    break;
                case CellDatatype.Value:
                    var left = inLeft;
                    if (key && row.GetCellLDatatype(lColumnIndex) == CellDatatype.Empty)
                        left = false;
                    value = left ? row.GetCellLValue(lColumnIndex) : row.GetCellRValue(rColumnIndex);
                    // Long values are cut to maxChars before measuring; with maxChars 10, a
                    // 25-character value is measured as its first 10 characters.
                    value = value.Substring(0, Math.Min(maxChars, value.Length));
                    break;
                default:
                    // Any datatype other than these four throws.
                    throw new ArgumentOutOfRangeException();
            }

            var stringSize = g.MeasureString(value, font).ToSize();
            // Adds 8 pixels of width to the measured text.
            stringSize.Width += 8;

            return stringSize;
        }
    }
}
