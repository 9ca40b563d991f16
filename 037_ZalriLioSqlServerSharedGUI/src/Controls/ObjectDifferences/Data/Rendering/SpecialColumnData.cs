/*
 * Represents grid columns that carry no data field, with the header type fixed at construction.
 * The bound property name is the column's own name for Include columns, "Type" for Icon columns
 * and an empty string for anything else.
 */
namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data.Rendering
{
    internal class SpecialColumnData : ColumnData
    {
        internal SpecialColumnData(string name, HeaderType headerType, int desiredWidth)
            : base(name, desiredWidth)
        {
            HeaderType = headerType;
        }

        internal override string RowAdapterPropertyName 
        {
            get
            {
                switch (HeaderType) 
                {
                    case HeaderType.Include:
                        return Name;
                    case HeaderType.Icon:
                        return "Type";
                    default:
                        return "";
                }
            }
        }

        internal override HeaderType HeaderType { get; }
    }
}
