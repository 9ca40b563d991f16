internal sealed class ResultsViewState
{
    /// <summary>
    /// -1 until an id is assigned.
    /// </summary>
    private int mId = -1;
    /// <summary>
    /// Starts empty rather than null; the setter does not guard against null.
    /// </summary>
    private string mFilter = string.Empty;
    private ResultsPlaceholder mPlaceholder = new ResultsPlaceholder();

    public ResultsPlaceholder Placeholder
    {
        get { return this.mPlaceholder; }
        set { this.mPlaceholder = value; }
    }

    public string Filter
    {
        get { return this.mFilter; }
        set { this.mFilter = value; }
    }

    public int Id
    {
        get { return this.mId; }
        set { this.mId = value; }
    }
}
