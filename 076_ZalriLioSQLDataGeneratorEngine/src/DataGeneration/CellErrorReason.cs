/*
 * Reasons a generated cell cannot be written as it is. Every reason except NoError carries a
 * Description attribute holding its user-facing text.
 */
using System.ComponentModel;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    public enum CellErrorReason
    {
        NoError,
        [Description("One or more of the generated values will be truncated")]
        Truncated,
        [Description("One or more of the generated values are too wide for this column")]
        CellToWide,
        [Description("This column doesn't allow NULL values")]
        CellCanNotBeNull,
        [Description("This column’s data type doesn’t allow one or more of the generated values")]
        CellIsWrongType
    }
}
