/// <summary>
/// struct to hold the start and end lines of where an object is that has been modified in the merged file
/// </summary>
struct RegionSpan
{
    /// <summary>
    /// Line numbers are zero-based indexes into the merged line list, and the end line is
    /// inclusive.
    /// </summary>
    public RegionSpan(int startLine, int endLine, string name)
    {
        this.StartLine = startLine; this.EndLine = endLine; this.Name = name;
    }
    public int StartLine;
    public int EndLine;
    public string Name;
}
