/*
 * Keeps the update history of one LOB, fixed at construction by its id, row id, table id and
 * column info, as an ordered list of entries that pair a sequence number with a log entry extract.
 * AddUpdate appends entries; the indexer, ModificationCount and GetUpdateSeqNumber read them back.
 * The LOB's new value is held either as a file name or as a new row id, and setting one clears the
 * other.
 */
using System;
using System.Collections;
using ZalriLio.LogRescue.Engine;

internal class LobModificationHistory
{
    private UInt32 lobID;
    private RowId lobRowID;
    private int tableID;
    private SqlColumnInfo columninfo;

    private RowId newLobRowID; // for the new versions
    private String filename; // for the new versions
    private ArrayList history;

    private LobModificationHistory() {
    }

    internal LobModificationHistory(uint lobID, RowId lobRowID, int tableID, SqlColumnInfo columninfo)
    {
        // A NULL row id is rejected, so every instance refers to a real LOB row.
        if (RowId.IsEqual(lobRowID, RowId.NULL))
        {
            throw new EngineException("Argument exception: Wrong initialization for the LOB modification history!");
        }

        this.history = new ArrayList(2);
        this.lobID = lobID;
        this.lobRowID = lobRowID;
        this.tableID = tableID;
        this.columninfo = columninfo;
    }
    internal UInt32 LOBID
    {
        get { return this.lobID; }
    }
    internal int TABLEID
    {
        get { return this.tableID; }
    }

    internal RowId LOBROWID
    {
        get { return this.lobRowID; }
    }
    internal SqlColumnInfo COLUMNINFO
    {
        get { return this.columninfo; }
    }




    internal String Value
    {
        get { return this.filename; }
        set {
            // A null assignment is ignored, so this setter cannot clear the file name.
            if (null != value)
            {
                this.filename = value;
                this.newLobRowID = RowId.NULL;
            }
        }
    }
    internal RowId ValueRowId
    {
        get { return this.newLobRowID;  }
        // Assigning RowId.NULL is ignored, so only a real row id replaces the file name.
        set { if (RowId.IsNotEqual(value, RowId.NULL))
            {
                this.newLobRowID = value;
                this.filename = null;
            }
         }
    }



    internal void AddUpdate(int updateSequenceNumber, LogEntryExtract lex)
    {
        this.history.Add(new UpdateEntry(updateSequenceNumber, lex));
    }
    internal UpdateEntry this[int historyindex]
    {
        get { return (UpdateEntry)this.history[historyindex]; }
    }
    internal int ModificationCount
    {
        get { return this.history.Count; }
    }
    /// <summary>
    /// Returns the list position of the first entry whose LogEntry is == lex, not its stored
    /// UpdateSequenceNumber. If lex is the third entry added, the result is 2; if lex is not found,
    /// the result is -1.
    /// </summary>
    internal int GetUpdateSeqNumber(LogEntryExtract lex)
    {
        for (int i = 0; i < this.history.Count; i++)
            if (this[i].LogEntry == lex) return i;

        return -1;

    }
    internal class UpdateEntry
    {
        internal int UpdateSequenceNumber;
        internal LogEntryExtract LogEntry;
        internal UpdateEntry(int updateSequenceNumber, LogEntryExtract lex)
        {
            this.UpdateSequenceNumber = updateSequenceNumber;
            this.LogEntry = lex;
        }
    }


}
