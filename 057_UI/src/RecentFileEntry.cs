/// <summary>
/// One entry of a results view's navigation history: the key of the method or object shown, the
/// text its Back/Forward menu item reads, and its place in the history.
/// </summary>
internal sealed class RecentFileEntry
{
    private readonly string mKey;
    private readonly string mText;
    private readonly int mIndex;

    public RecentFileEntry(string key, string text, int index)
    {
        this.mKey = key;
        this.mText = text;
        this.mIndex = index;
    }

    public string Key
    {
        get { return this.mKey; }
    }

    public string Text
    {
        get { return this.mText; }
    }

    public int Index
    {
        get { return this.mIndex; }
    }
}
