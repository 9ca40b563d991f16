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

    // MainForm calls the members above in another form: the history is Placeholder, the key
    // shown is Filter (the method or object key the history is filtered on), the active window
    // is Id (-1 until one is entered).
    public ResultsPlaceholder GetHistory() { return this.mPlaceholder; }
    public void SetHistory(ResultsPlaceholder value) { this.mPlaceholder = value; }
    public string GetCurrentKey() { return this.mFilter; }
    public void SetCurrentKey(string value) { this.mFilter = value; }
    public int GetActiveWindowIndex() { return this.mId; }
    public void SetActiveWindowIndex(int value) { this.mId = value; }
}
