namespace ZalriLio.SQLSourceControl.ObjectDifferencePane
{
    /// <summary>A named run of rows, first to last inclusive, that the viewer can collapse.</summary>
    public class ComparisonRegion
    {
        public ComparisonRegion(int firstRow, int lastRow, string name)
        {
            FirstRow = firstRow;
            LastRow = lastRow;
            Name = name;
        }

        public int FirstRow { get; }
        public int LastRow { get; }
        public string Name { get; }
    }
}
