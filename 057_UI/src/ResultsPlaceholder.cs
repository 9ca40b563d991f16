using System.Collections.Generic;

/// <summary>
/// A results view's navigation history (Back/Forward): the entries in the order they were shown
/// and the place of the current one. Adding an entry drops the ones ahead of the current place.
/// </summary>
internal sealed class ResultsPlaceholder
{
    private readonly List<RecentFileEntry> mEntries = new List<RecentFileEntry>();
    private int mCurrent = -1;

    public void Add(string key, string text)
    {
        mEntries.RemoveRange(mCurrent + 1, mEntries.Count - mCurrent - 1);
        mEntries.Add(new RecentFileEntry(key, text, mEntries.Count));
        mCurrent = mEntries.Count - 1;
    }

    public RecentFileEntry GetCurrent()
    {
        return mCurrent < 0 ? null : mEntries[mCurrent];
    }

    public RecentFileEntry[] GetBackEntries()
    {
        return mCurrent <= 0 ? new RecentFileEntry[0] : mEntries.GetRange(0, mCurrent).ToArray();
    }

    public RecentFileEntry[] GetForwardEntries()
    {
        return mEntries.GetRange(mCurrent + 1, mEntries.Count - mCurrent - 1).ToArray();
    }

    public void MoveTo(int index)
    {
        mCurrent = index;
    }

    public void GoBack()
    {
        mCurrent--;
    }

    public void GoForward()
    {
        mCurrent++;
    }
}
