namespace ZalriLio.Shared.Utils.TextDifferencing
{
    // this type is to merge the comparison string with the region name
    public struct MyRegion
    {
        /// <summary>
        /// StartLine and EndLine are inclusive indexes into the output list. They start at the
        /// region's header row.
        /// </summary>
        public int StartLine;
        public int EndLine;
        public string Name;

        public MyRegion(int startLine, int endLine, string name)
        {
            StartLine = startLine;
            EndLine = endLine;
            Name = name;
        }
    }
}
