/*
 * Reads a character LOB column value as a series of SQL string literals. The value comes from the
 * column's new or old value, so each block can be written as its own statement. A text LOB extract
 * is fetched in full through the engine; any other value is read through its string form. Callers
 * call MoveNextBlock before CurrentBlock or CurrentBlockLength, then Dispose to close the reader.
 */
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Scripting;
using System;
using System.IO;
using System.Text;

internal class CharLobBlockReader : BlockReader
{
    private TextReader reader;
    private bool isUnicode;
    private bool hasMoreBlocks = true;
    private StringBuilder blockBuffer;
    private char[] charBuffer;
    private string currentBlock = null;
    private int currentBlockLength;

    public CharLobBlockReader(LogEngine engine, Column column, bool useNewValue, int blockSizeBytes, bool allInOne) : base(blockSizeBytes, allInOne)
    {
        object rawValue = useNewValue ? column.LogEntryField.NewValue : column.LogEntryField.OldValue;
        if (rawValue == null) throw new ArgumentNullException(nameof(rawValue), "Raw value may not be null.");
        this.isUnicode = column.IsUnicode;
        // Engine failures are wrapped so callers can catch one exception type and still see which
        // column failed.
        if (rawValue is TextLOBExtract) {
            try {
                this.reader = engine.GetFullTextLOB(rawValue as TextLOBExtract);
                if (this.reader == null)
                    throw new LobRetrievalFailedException(column);
            } catch (EngineException ex) {
                throw new UnableToRetrieveLOBDataException(column, ex.Message, ex);
            }
        } else
            this.reader = new StringReader(rawValue.ToString());
    }

    /// <summary>
    /// The finalizer passes false, so the reader is closed only through Dispose.
    /// </summary>
    ~CharLobBlockReader()
    {
        this.CloseReader(false);
    }

    public override bool MoveNextBlock()
    { 
        if (!this.hasMoreBlocks) return false;
        // The character buffer is allocated on the first call, and EnsureStarted relies on it. A
        // Unicode column gets half as many chars as bytes: 8000 bytes gives 4000 chars.
        if (this.charBuffer == null)
            //Handle UNICODE
            this.charBuffer = new char[isUnicode ? this.GetBlockSizeBytes() / 2 : this.GetBlockSizeBytes()];
        if (this.blockBuffer == null)
            this.blockBuffer = new StringBuilder(this.charBuffer.Length);
        else
            this.blockBuffer.Length = 0;
        int length = 0;
        // With allInOne the loop drains the reader and ends with length 0. Without it, the
        // condition stops after one Read, leaving that read's length to append below.
        while ((length = this.reader.Read(this.charBuffer, 0, this.charBuffer.Length)) > 0 && this.GetAllInOne())
            this.blockBuffer.Append(this.charBuffer, 0, length);

        if (!this.GetAllInOne() && length > 0)
            this.blockBuffer.Append(this.charBuffer, 0, length);

        // When a read returns nothing, there are no more blocks, so the reader reports the end.
        if (this.blockBuffer.Length == 0) {
            this.hasMoreBlocks = false;
            return false;
        }
        // The length is counted in characters before quoting, so callers can use it as a text
        // offset.
        this.currentBlockLength = this.blockBuffer.Length;
        if (length == 0)
            this.hasMoreBlocks = false;
        this.currentBlock = SqlValueHelper.ToSQLString(this.blockBuffer.ToString(), isUnicode);
        return true;
    }

    private void EnsureStarted()
    {
        if (this.charBuffer == null)
            throw new InvalidOperationException("You can't call this until you've called MoveNext() at least once.");
    }

    public override string CurrentBlock()
    {
        this.EnsureStarted();
        return this.currentBlock;
    }

    public override int CurrentBlockLength
    {
        get
        {
            this.EnsureStarted();
            return this.currentBlockLength;
        }
    }

    protected void CloseReader(bool disposing)
    {
        if (disposing)
            if (this.reader != null)
                this.reader.Close();
    }

    public override void Dispose()
    {
        this.CloseReader(true);
    }
}
