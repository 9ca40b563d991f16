using System;
using System.IO;
using System.Text;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Scripting;
using SysDebug = System.Diagnostics.Debug;

namespace ZalriLio.LogRescue.Scripting
{
/// <summary>
/// Lets caller request successive portions of a large value column from a recovery log
/// </summary>
abstract internal class BlockReader : IDisposable
{
    private int _blockSizeBytes;
    private bool _allInOne;

    /// <summary>
    /// Moves to the next block
    /// </summary>
    public abstract bool MoveNextBlock();

    /// <summary>
    /// Returns the current block string
    /// </summary>
    public abstract string CurrentBlock();

    /// <summary>
    /// Returns the length of the current block (which may be different to the number of characters in it, so can't
    /// just do a CurrentBlock().Length).  We need this because we construct a <i>single</i> blockstring with
    /// multiple SQL statements within, but we might want to record the number of columns in each of those
    /// statements for feedback to the user later.
    /// </summary>
    /// <returns>The number of bytes (may be different than number of characters for some kinds of column!)</returns>
    public abstract int CurrentBlockLength { get; }

    /// <summary>
    /// Dispose of the objects we use (must do so when done, can't rely on finaliser being called quickly
    /// or ever, depending on the scripting host we use!)
    /// </summary>
    public abstract void Dispose();

    /// <summary>
    /// Construct a BlockReader
    /// </summary>
    /// <param name="blockSizeBytes">Maximum size of block to return, in bytes, note that the unicode versions may return smaller sized blocks</param>
    /// <param name="allInOne">Flag indicating whether to return a CAST statement for the entire value rather than multiple chunks</param>
    protected BlockReader(int blockSizeBytes, bool allInOne)
    {
        _blockSizeBytes = blockSizeBytes;
        _allInOne = allInOne;
    }


    #region Accessors
    protected int GetBlockSizeBytes()
    {
        return _blockSizeBytes;
    }


    protected bool GetAllInOne()
    {
        return _allInOne;
    }

    #endregion
}

/// <summary>
/// Specialisation of BlockReader for Image and VarBinary column types.
/// </summary>
internal class LobBlockReader : BlockReader
{
	private Stream _stream;
	private bool _firstBlock;
    private StringBuilder _sb;
    private byte[] _binaryData;
    private string _currentString = null;  //the current block string
    private int _currentByteLength;        //length of the current data block, in bytes

	/// <summary>
	/// Prepare to iterate over this large value column in blocks
	/// </summary>
	/// <param name="blockSizeBytes">Maximum size of blocks to return, may be smaller in the case of unicode extracts</param>
	/// <param name="allInOne">Flag indicating whether to return a CAST statement for the entire value rather than multiple chunks.</param>
	public LobBlockReader(LogEngine engine, Column column, bool useNewValue, 
        int blockSizeBytes, bool allInOne) : base(blockSizeBytes, allInOne)
	{
        _firstBlock = true;

		object rawValue = useNewValue ? column.LogEntryField.NewValue : column.LogEntryField.OldValue;
		if (rawValue == null)
			throw new ArgumentNullException("rawValue", "Raw value may not be null.");
		else if (rawValue is ImageLOBExtract)
		{
			try
			{
				_stream = engine.GetFullImageLOB(rawValue as ImageLOBExtract);
				if (_stream == null)
					throw new LobRetrievalFailedException(column);
			}
			catch (EngineException ex)
			{
				throw new ZalriLio.LogRescue.Scripting.UnableToRetrieveLOBDataException(column, ex.Message, ex);
			}
		}
		else if (rawValue is byte[])
		{
			_stream = new MemoryStream(rawValue as byte[]);
		}
		else
			throw new System.ArgumentException(string.Format("Unrecognised type for raw value in column {0}: {1}",
				column, rawValue.GetType()), "column");
	}

    /// <summary>
    /// Finaliser
    /// </summary>
    ~LobBlockReader()
    {
        this.Dispose2(false);
    }


    /// <summary>
    /// Move to the next block of data.  Note that it may return an empty block!  This is to enable the
    /// caller to modify its batch size appropriately.
    /// </summary>
    /// <returns>true if <c>currentBlock</c> may be read, <c>false</c> otherwise</returns>
	public override bool MoveNextBlock()
    {
        if (!_firstBlock)
            return false;

        if (_binaryData == null)
            _binaryData = new byte[this.GetBlockSizeBytes()]; //we assume that .Read() will complete a full read unless EOF is reached.

        if (_sb == null)
            _sb = new StringBuilder(_binaryData.Length);
        else
            _sb.Length = 0;

        //this approach could be fun if the stream blocked for a long period while delivering data, since we won't get to see any of it until it
        //it's all available and our client needs control back! We could solve this by pushing the data extraction into a threaded producer
        //but then either we'd have to read ahead into the read buffer or we'd need a mechanism for pausing the reading thread when its
        //current block fills...
        int i = 0;
        int bytesRead = 0;
        while ((bytesRead = _stream.Read(_binaryData, 0, _binaryData.Length)) > 0 && this.GetAllInOne() == true)
        {
            _sb.Append(SqlValueHelper.ToSQLBinary(_binaryData, 0, bytesRead, (0==i)));

            i += bytesRead;
        }

        if (this.GetAllInOne() == false)
        {
            //we didn't try to build the entire array in one statement so checkIdx is the start of a new block as it were
            int checkIdx = 0;

            while (checkIdx < bytesRead)
            {
                if (0 != checkIdx && this._binaryData.Length <= 8000)
                    _sb.Append("\\\r\n"); //line continuation character - cf SQL reference topic for CAST in BOL

                _sb.Append(SqlValueHelper.ToSQLBinary(this._binaryData, checkIdx, System.Math.Min(40, bytesRead - checkIdx), (0==checkIdx)));

                checkIdx += 40;
            }

            i += bytesRead;
        }

        if (_sb.Length == 0)
        {
            _firstBlock = false;
            return false;
        }

        _currentByteLength = i;
        if (bytesRead == 0)
            _firstBlock = false;

        this._currentString = _sb.ToString();


        return true;
    }

    private void ThrowIfNotInit()
    {
        if (null == _binaryData)
            throw new InvalidOperationException("You can't call this until you've called MoveNext() at least once.");
    }

    /// <summary>
    /// Returns the current block string
    /// </summary>
	public override string CurrentBlock()
    {
        ThrowIfNotInit();

        return _currentString;
    }

    public override int CurrentBlockLength
    {
        get
        {
            ThrowIfNotInit();

            return _currentByteLength;
        }
    }

    /// <summary>
    /// Actual implementation.  The stream is only closed when disposing is true, i.e. when called from Dispose()
    /// rather than from the finaliser.
    /// </summary>
    protected void Dispose2(bool disposing)
    {
        if (disposing && this._stream != null)
            this._stream.Close();
    }

    public override void Dispose()
    {
        Dispose2(true);
    }
}
}
