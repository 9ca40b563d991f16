namespace ZalriLio.SqlPrompt.PageReader {
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ColumnInfo = SqlPageReader.ColumnInfo;

/// <summary>
/// Wrapper around any  index-pages (non-leaf) from normal indexes
/// </summary>
sealed class LeafPage : IndexPage
{
    private int[] slotOffsets;
    private readonly bool isLeaf;
    private readonly byte[] data;
    private readonly SqlConnection connection;
    private readonly byte[][] slotCache;

    public LeafPage(SqlConnection conn, byte[] bytes) : base()
    {
        connection = conn;

        ParseHeader(bytes);
        slotCache = new byte[Header.m_slotCnt][];
        // Only level 1 loads data and slot offsets; at any other level, GetRow and SlotCount throw
        // NullReferenceException.
        if (Header.m_level == 1)
        {
            data = bytes;
            InitializeStructures();
            isLeaf = true;
        }
    }

    public bool IsLeaf { get { return isLeaf; } }

    /// <summary>
    /// Fills slotOffsets with the page byte offsets of each slot
    /// </summary>
    private void InitializeStructures()
    {
        var pageBytes = data;
        var count = Header.m_slotCnt;
        slotOffsets = new int[count + 1];
        int startByte = pageBytes.Length - 2;
        for (int i = 0; i < count; i++)
        { // get 2-byte little-endian values containing the byte offset of each slot
            int slotDataOffset = BitConverter.ToUInt16(pageBytes, startByte - i * 2);
            slotOffsets[i] = slotDataOffset;
        }
        if (count > 0)
            slotOffsets[count] = Header.m_slotCntX; // sentinel value
        if ((Header.flagBits & 128) > 0)
        {
            throw new PageReadException("System table has Page Compression?");
        }
    }

    /// <summary>
    /// Compare a list of Column keys to a list of ColumnInfo-described values
    /// </summary>
    /// <returns>-1 if all columnsInKey leq columnMatchValues,
    ///           1 if all columnsInKey geq columnMatchValues,
    ///           0 if all columnsInKey eq columnMatchValues or no columns in both lists had matching ids</returns>
    private int CompareRow(byte[] bytes, IList<ColumnInfo> columnsToMatch, IList<ColumnValue> matchingValues)
    {
        int result = 0;
        for (int i = 0; i < columnsToMatch.Count; i++)
        {
            // matchingValues is indexed by ColumnId - 1, so it must be laid out by column id with
            // null for columns not searched on.
            ColumnValue col = matchingValues[columnsToMatch[i].ColumnId - 1];

            if (col == null)
                continue;

            ColumnValue slot = SqlPageReader.ReadColumnValue(bytes, connection, columnsToMatch[i]);

            // Compares the search value against the row. The sign is flipped for descending key
            // columns so it always follows index order.
            result = col.CompareTo(slot);

            if (columnsToMatch[i].IsDescending)
                result *= -1;

            if (result != 0)
                break;
        }
        return result;
    }

    /// <summary>
    /// Do a binary search across the pages of this index entry level for any slot where columnsToMatch <= matchingValues
    /// If any match is present, return the value of leaf-most 'pageID' column for that row
    /// </summary>
    /// <param name="columnsToMatch">The Column Schema of the matching columns to search for</param>
    /// <param name="matchingValues">The column to search for - nulls in this list are tolerated - ignored to find the next-matching row.</param>
    /// <returns></returns>
    public override byte[] FindIndexKey(IList<ColumnInfo> columnsToMatch, IList<ColumnValue> matchingValues)
    {
        int left = 0;
        int right = SlotCount - 1;

        int leftValue = CompareRow(GetRow(left), columnsToMatch, matchingValues);
        int rightValue = CompareRow(GetRow(right), columnsToMatch, matchingValues);

        // The key is outside this page's range when it sorts before the first slot or after the
        // last.
        if (leftValue < 0 || rightValue > 0)
        {
            return null;
        }

        if (rightValue == 0)
        {
            return GetRow(right);
        }

        while (left < right)
        {
            // A weighted binary search - https://en.wikipedia.org/wiki/Binary_search_algorithm#Procedure
            float weight = (-leftValue / (float)rightValue);
            float middle = ((weight * right + left) / (1 + weight));

            var middleInt = (int)Math.Floor(middle);
            var bytes = GetRow(middleInt);

            int middleValue = CompareRow(bytes, columnsToMatch, matchingValues);

            if (middleValue == 0)
            {
                return bytes;
            }

            if (middleValue > 0)
            {
                left = middleInt + 1;
                leftValue = middleValue;
                continue;
            }
            else
            {
                right = middleInt;
                rightValue = middleValue;
            }
        }

        return null;
    }

    /// <summary>
    /// Extract the bytes of the slot with id 'slotId'
    /// </summary>
    public byte[] GetRow(int slotID)
    {
        if (slotCache[slotID] == null)
        {
            // The copy runs from the slot start to the end of the page, so it includes the bytes
            // after the row; readers rely only on the row's own offsets.
            byte[] slot = new byte[8192 - slotOffsets[slotID]];
            System.Buffer.BlockCopy(data, slotOffsets[slotID], slot, 0, slot.Length);
            slotCache[slotID] = slot;
        }
        return slotCache[slotID];
    }

    /// <summary>
    /// Total number of slots in this page
    /// </summary>
    public int SlotCount { get { return slotOffsets.Length - 1; } }
}

/// <summary>
/// Wrapper around data and index-index pages
/// </summary>
class InteriorPage : IndexPage
{
    protected IList<ColumnInfo> LeafSchema;
    protected IList<ColumnInfo> InteriorSchema;
    private readonly SqlConnection connection;
    private int[] slotOffsets;
    private readonly byte[] data;
    private readonly ColumnInfo pointerColumn;
    private readonly byte[][] slotCache;

    protected InteriorPage()
    {
    }
    public InteriorPage(SqlConnection conn, AllocationUnitRef auID, byte[] bytes, IList<ColumnInfo> leafSchema, IList<ColumnInfo> intSchema) : base()
    {
        ParseHeader(bytes);
        AllocationUnit = auID;
        LeafSchema = leafSchema;
        InteriorSchema = intSchema;
        connection = conn;
        data = bytes;
        slotCache = new byte[Header.m_slotCnt][];

        LoadSlotOffsets();
        var columns = KeyColumns;

        pointerColumn = new ColumnInfo();
        // The child page pointer is read as a 6-byte varbinary placed right after the last fixed
        // key column.
        pointerColumn.TypeId = 173; //[varbinary type]
        pointerColumn.Length = 6;
        pointerColumn.ColumnId = columns.Count + 1;

        int offset = 0;
        foreach (ColumnInfo currColumn in columns)
        {
            // Takes the furthest end of any key column. Variable columns have negative offsets and
            // do not move it.
            if (offset < currColumn.Offset + currColumn.Length)
            {
                offset = currColumn.Offset + currColumn.Length;
            }
        }

        pointerColumn.Offset = offset;
    }

    /// <summary>
    /// Calculate the byte offset of each slot on this data page
    /// </summary>
    protected void LoadSlotOffsets()
    {
        int count = Header.m_slotCnt;
        slotOffsets = new int[count + 1]; // allocate one extra for an offset sentinel

        int startByte = data.Length - 2;
        for (int i = 0; i < count; i++)
        { // get 2-byte little-endian values containing the byte offset of each slot
            int slotDataOffset = BitConverter.ToUInt16(data, startByte - i * 2);
            slotOffsets[i] = slotDataOffset;
        }
        if (count > 0)
            slotOffsets[count] = Header.m_slotCntX; // sentinel value
    }

    /// <summary>
    /// Create an enumerator across every slot on this data page
    /// </summary>
    public IEnumerable<byte[]> EnumerateRows()
    {
        for (int i = 0; i < Header.m_slotCnt; i++)
        {
            yield return GetRow(i);
        }
    }

    /// <summary>
    /// Extract the bytes of the slot with id 'slotId'
    /// </summary>
    public byte[] GetRow(int slotID)
    {
        if (slotCache[slotID] == null)
        {
            byte[] slot = new byte[8192 - slotOffsets[slotID]];
            System.Buffer.BlockCopy(data, slotOffsets[slotID], slot, 0, slot.Length);
            slotCache[slotID] = slot;
        }
        return slotCache[slotID];
    }

    /// <summary>
    /// Number of slots in this data page
    /// </summary>
    public int SlotCount { get { return Header.m_slotCntByte; } }

    /// <summary>
    /// Checks if this is a data/index page type
    /// </summary>
    public bool HasSingleSlot { get { return Header.m_type <= 1; } }

    internal int CompareKey(byte[] bytes, IList<ColumnInfo> colsInKey, IList<ColumnInfo> matchColList, IList<ColumnValue> matchingValues)
    {
        int result = 0;
        for (int i = 0; i < colsInKey.Count; i++)
        {
            ColumnValue col = null;
            for (int j = 0; j < matchColList.Count; j++)
            {
                if (matchColList[j].ColumnId == colsInKey[i].ColumnId)
                {
                    // This takes matchingValues at the matched position j, so matchingValues must
                    // be laid out in the same order as matchColList.
                    col = matchingValues[j];
                    break;
                }
            }

            if (col == null)
                continue;

            // m_idxId is passed as the offset of the row's status bytes.
            ColumnValue compcolSlot = SqlPageReader.ReadColumnValue(bytes, connection, colsInKey[i], Header.m_idxId);

            result = col.CompareTo(compcolSlot);

            if (colsInKey[i].IsDescending)
                result *= -1;

            if (result != 0)
                break;
        }
        return result;
    }
    /// <summary>
    /// Do a binary search across the slots of this data page for any slot where colsInKey > matchingValues
    /// </summary>
    public override byte[] FindIndexKey(IList<ColumnInfo> columnsToMatch, IList<ColumnValue> matchingValues)
    {
        byte[] f1;
        int left = 0;
        int right = Header.m_slotCnt - 1;

        IList<ColumnInfo> allCols = KeyColumns;

        int rvb = CompareKey(GetRow(right), allCols, columnsToMatch, matchingValues);

        if (rvb < 0)
        {
            // Looks for the last slot whose key is at or below the search value; slot 0 covers
            // everything below slot 1.
            while (left + 1 < right)
            {
                float middle = (left + right) * .5f;
                var ceiling = (int)Math.Ceiling(middle);
                int currSlot = CompareKey(GetRow(ceiling), allCols, columnsToMatch, matchingValues);

                if (currSlot > 0) // is left of middle row
                {
                    left = ceiling;
                }
                else if (currSlot == 0) // hit jackpot
                {
                    left = ceiling;
                    break;
                }
                else // is right of middle
                {
                    // Keeps right strictly shrinking so the loop always ends.
                    right = Math.Min(ceiling, right - 1);
                }
            }

            f1 = GetRow(left);
        }
        else
        {
            f1 = GetRow(right);
        }

        // The child page id is read from the chosen row's pointer column and fetched next.
        PageId pointer = new PageId(SqlPageReader.ReadColumnValue(f1, connection, pointerColumn, Header.m_idxId).GetData(), 0);

        byte[] final = SqlPageReader.GetPage(connection, pointer);

        if (final != null)
        {// Look up index on this value to find the next data/index page

            PageHeader bodyHeader = PageReaderBase.ReadHeader(final);
            IndexPage result;
            switch (bodyHeader.m_level)
            {
                // Level 2 pages recurse as interior pages; level 1 pages end the search in
                // LeafPage. Any other level, including leaves that report level 0, returns null.
                case 2: // Get next level for body header
                    result = new InteriorPage(connection, AllocationUnit, final, LeafSchema, InteriorSchema);
                    break;
                case 1:
                    result = new LeafPage(connection, final);
                    break;
                default:
                    return null;
            }

            return result.FindIndexKey(columnsToMatch, matchingValues);
        }

        return null;
    }

    /// <summary>
    /// Key columns of the interior schema, see <see cref="InteriorSchema"/>
    /// </summary>
    protected IList<ColumnInfo> KeyColumns
    {
        get { return this.InteriorSchema; }
    }
}
}
