namespace ZalriLio.SqlServer.SharedGUI.Dialogs.MyProjects
{
    /// <summary>The project list's sort: which column, and which way.</summary>
    public class ColumnSort
    {
        public ColumnSort(int columnIndex, bool ascending)
        {
            ColumnIndex = columnIndex;
            Ascending = ascending;
        }

        public int ColumnIndex { get; }

        public bool Ascending { get; }
    }
}
