/*
 * Two-way map between uint ids and strings. Items maps an id to its string and stringsByName maps
 * the string back to its id; AddString fills both, and GetOrAddId gives a new string the id one
 * past the highest seen.
 */
using System.Collections;


internal class StringTable : ZalriLio.Profiler.Engine.Memory.BaseInfos
{
    #region Private fields
    uint lastUniqueId;
	private Hashtable stringsByName = new Hashtable();
    #endregion

    #region Constructor
    internal StringTable()
    {

    }

    #endregion

    internal void InitializeCapacity(int size)
    {
        Items = new Hashtable(size);
        stringsByName = new Hashtable(size);
    }
	#region Internal properties/methods

	/// Indexer
	internal string this[uint uniqueId]
    {
        get
        {
            object nameObj = Items[uniqueId];
            if (nameObj != null)
            {
                return (string)nameObj;
            }

            return string.Empty;
        }
    }

	/// Lookup by string name
	internal uint GetId(string name)
    {
        object idObj = stringsByName[name];
        if (idObj != null)
        {
            return (uint)idObj;
        }

        // An unknown name yields 0, which cannot be told apart from a string stored under id 0.
        return 0;
    }

    internal void AddString(uint uniqueId, string name)
    {
        this.Items.Add(uniqueId, name);
        this.stringsByName.Add(name , uniqueId);
        // Keeping the highest id lets ids arrive out of order: after adding 7 then 3, lastUniqueId
        // stays 7 and the next new string gets 8.
        if (uniqueId > this.lastUniqueId)
        {
            this.lastUniqueId = uniqueId;
        }
    }

    internal void GetOrAddId(string name)
    {
        if (!stringsByName.Contains(name))
        {
            lastUniqueId++;
            AddString(lastUniqueId, name);
        }
    }
	#endregion
}
