using System.Drawing;
using Xunit;
using ZalriLio.Compare.CommonUI.Shared.Data;
using ZalriLio.Compare.CommonUI.Shared.Model.Data;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data.Rendering;

namespace Backend.Tests
{
    public class CompareShellRowTests
    {
        // One key cell per side; a null value means that side has no row.
        class KeyRow : IRow
        {
            readonly string m_Left, m_Right;
            public KeyRow(string left, string right) { m_Left = left; m_Right = right; }
            public DataRowType Type => DataRowType.InRightSide;
            public DataRowUiDirectionType DisplayType => DataRowUiDirectionType.Right;
            public bool FieldDifferent(IFieldPair field) => false;
            public CellDatatype GetCellLDatatype(int ordinal) => m_Left == null ? CellDatatype.Empty : CellDatatype.Value;
            public CellDatatype GetCellRDatatype(int ordinal) => m_Right == null ? CellDatatype.Empty : CellDatatype.Value;
            public string GetCellLValue(int ordinal) => m_Left;
            public string GetCellRValue(int ordinal) => m_Right;
            public byte[] GetCellLBinaryData(int ordinal) => null;
            public byte[] GetCellRBinaryData(int ordinal) => null;
        }

        // Only the first maxChars characters of a value count towards the column's width, and a
        // side with no row takes no width.
        [Fact]
        public void CellWidthCountsOnlyTheFirstMaxCharsAndEmptyCellsNone()
        {
            using (var bitmap = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 9))
            {
                var longValue = MeasureDisplayString.Measure(g, font, new KeyRow(new string('W', 200), null), false, true, 0, 0, 50);
                var capped = MeasureDisplayString.Measure(g, font, new KeyRow(new string('W', 50), null), false, true, 0, 0, 200);

                Assert.Equal(capped, longValue);
                Assert.Equal(Size.Empty, MeasureDisplayString.Measure(g, font, new KeyRow(null, "W"), false, true, 0, 0, 50));
            }
        }
    }
}
