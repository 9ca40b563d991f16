/*
 * Holds NamedValue items in the order they were added. A name-keyed hashtable silently drops any
 * later item whose name is already present.
 */
using System;
using System.Collections;

internal class NamedValueCollection : CollectionBase
{
    private Hashtable hashtable = new Hashtable();

    public NamedValueCollection()
    {
    }

    public void Add(NamedValue c)
    {
        if (!hashtable.Contains(c.Name))
        {
            hashtable.Add(c.Name, c);
            InnerList.Add(c);
        }
    }

    public NamedValue this[int i]
    {
        get	{ return (NamedValue) InnerList[i]; }
    }

    /// <summary>
    /// Reorders only the list, by name; the hashtable needs no change.
    /// </summary>
    public void Sort()
    {
        InnerList.Sort();
    }

}
