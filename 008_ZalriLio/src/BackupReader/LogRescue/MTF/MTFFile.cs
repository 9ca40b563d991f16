/*
 * Parses a Microsoft Tape Format backup, either plain or with an "MSSQLBAK" header marking it as
 * compressed, and collects the SQL Server backup sets it contains as DatabaseBackup records. The
 * constructor checks the signature, picks the stream to parse and then walks descriptor blocks
 * from m_Offset, dispatching on each block's DBLKType. Each handler leaves the shared cursor
 * m_Offset at the next block, stepping over streams as a 22-byte header plus Length, rounded up to
 * 4. SSET starts a new current record; MSCI, MSDA and MSLS fill that record, so they rely on an
 * SSET appearing first, and MSLS appends it to DataBaseBackups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.MTF;
using MTFLib;

namespace ZalriLio.BackupReader.LogRescue.MTF;

internal sealed class MTFFile
{
    #region private members
    /// <summary>
    /// Size of the scratch buffer used for block and stream headers; Read demands that the whole
    /// buffer be filled, so a header within 256 bytes of the stream end stops the walk.
    /// </summary>
    private const int MAX_DBLK_SIZE = 256;

    /// <summary>
    /// Absolute position in m_Stream of the next block or stream to parse; every handler reads and
    /// advances it.
    /// </summary>
    private long m_Offset;
    /// <summary>
    /// Current backup record, replaced by each SSET; it is only in DataBaseBackups once an MSLS
    /// block has added it.
    /// </summary>
    private DatabaseBackup m_DatabaseBackupInstanceInfo;
    private readonly List<DatabaseBackup> m_DataBaseBackups;
    /// <summary>
    /// Set only when the header check runs and finds "MSSQLBAK" rather than "TAPE".
    /// </summary>
    private readonly bool m_Compressed;
    /// <summary>
    /// Stream all parsing reads from: the caller's stream, or a decompressing wrapper over it that
    /// HandleTAPE may replace.
    /// </summary>
    private Stream m_Stream;
    /// <summary>
    /// Kept so that HandleTAPE can build a new compressed wrapper over the same underlying stream.
    /// </summary>
    private readonly Stream m_RawStream;
    private readonly string m_FileName;
    /// <summary>
    /// Filled from a TAPE block's RAID stream; stays the default struct when none was seen.
    /// </summary>
    RAIDInfo m_RaidInfo;

    /// <summary>
    /// Created on the first PH6S block and reused for later ones.
    /// </summary>
    SQLFileStream m_fsBlock;
    #endregion

    #region static interface
    /// <summary>
    /// Returns true at once when the registry setting disables the check; otherwise accepts "TAPE"
    /// or "MSSQLBAK" at offset 0. Errors while reading yield false, but opening the file sits
    /// outside the try, so failures there reach the caller.
    /// </summary>
    public static bool IsMTFFile(string filename)
    {
        using (var fsTemp = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            if (Registry.Get("DisableTapeHeaderCheck", "0") == "1")
            {
                return true; // User asked for the header check to be disabled.
            }

            try
            {
                var buffRTemp = new byte[4];
                fsTemp.Seek(0, SeekOrigin.Begin);
                fsTemp.Read(buffRTemp, 0, 4);
                // A file starting "MSSQLBAK" reads as "MSSQ" here, fails this test and is accepted
                // by the 8-byte test below.
                if (Encoding.ASCII.GetString(buffRTemp) != "TAPE")
                {
                    var buffTemp = new byte[8];
                    fsTemp.Seek(0, SeekOrigin.Begin);
                    fsTemp.Read(buffTemp, 0, 8);
                    if (Encoding.ASCII.GetString(buffTemp) != "MSSQLBAK")
                    {
                        Logger.Default.Log("MTF file signature unexpected - was actually: {0}", Encoding.ASCII.GetString(buffTemp));
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Log(ex);
                return false;
            }
        }
        return true;
    }
    #endregion

    #region constructor
    /// <summary>
    /// Bytes skipped per SFMB block; 512 until a TAPE block supplies its own value.
    /// </summary>
    private int m_SoftFilemarkBlockSize = 512;
    /// <summary>
    /// Throws BackupReaderException when the signature is wrong. trackerTotal is set before
    /// parsing, and with onlyReadOneHeader the walk stops after the first MSCI block.
    /// </summary>
    public unsafe MTFFile(Stream stream, IProgressTracker tracker, out ulong trackerTotal, bool onlyReadOneHeader, string fileName)
    {
        if (Registry.Get("DisableTapeHeaderCheck", "0") != "1")
        {
            try
            {
                var buffRTemp = new byte[4];
                stream.Seek(0, SeekOrigin.Begin);
                stream.Read(buffRTemp, 0, 4);
                if (Encoding.ASCII.GetString(buffRTemp) != "TAPE")
                {
                    var buffTemp = new byte[8];
                    stream.Seek(0, SeekOrigin.Begin);
                    stream.Read(buffTemp, 0, 8);
                    if (Encoding.ASCII.GetString(buffTemp) != "MSSQLBAK")
                    {
                        Logger.Default.Log("MTF file signature unexpected - was actually: {0}", Encoding.ASCII.GetString(buffTemp));
                        // This throw is caught by the catch below, logged and replaced by a new
                        // exception with the same message.
                        throw new BackupReaderException(Strings.Error_GenericInitFatalError);
                    }
                    m_Compressed = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Log(ex);
                throw new BackupReaderException(Strings.Error_GenericInitFatalError);
            }
        }
        m_RawStream = stream;
        m_FileName = fileName;
        if (m_Compressed)
        {
            // Parsing of a compressed file starts 16 bytes in, with the raw position and m_Offset
            // both set to 16.
            m_Offset = m_RawStream.Position = 16;
            m_Stream = new BackupCompressedStream(m_RawStream, new SS2008CompressionReader(m_RawStream, m_FileName), m_FileName);
        }
        else
        {
            m_Stream = stream;
        }

        m_DataBaseBackups = new List<DatabaseBackup>();

        var buff = new byte[MAX_DBLK_SIZE];
        // A 7680-byte stream gives trackerTotal 10.
        trackerTotal = (ulong)m_Stream.Length / 768;

        bool madeIt = false;
        // The loop ends when a full 256-byte read at m_Offset fails, so progress depends on each
        // handler moving m_Offset forward.
        while ((!onlyReadOneHeader || !madeIt) && Read(m_Offset, buff))
        {
            if (tracker != null)
            {
                if (m_Stream.Length > 0)
                {
                    // Position 50 of a 200-byte stream reports 25.
                    tracker.SetStatus((int)(100 * m_Stream.Position / m_Stream.Length));
                }
            }

            fixed (byte* b = buff)
            {
                // Every descriptor block starts with the common header; its type decides which
                // struct the same bytes are reinterpreted as.
                var common = *(CommonBlockHeader*)b;
                switch ((CommonBlockHeader.DBLKTypes)common.DBLKType)
                {
                    case CommonBlockHeader.DBLKTypes.MTF_TAPE:
                        HandleTAPE(*((DescriptorBlockTAPE*)b));
                        break;
                    case CommonBlockHeader.DBLKTypes.MTF_SFMB:
                        HandleSFMB();
                        break;
                    case CommonBlockHeader.DBLKTypes.MTF_SSET:
                        HandleSSET(*((DescriptorBlockSSET*)b));
                        break;
                    case CommonBlockHeader.DBLKTypes.MTF_ESET:
                        HandleESET(*((DescriptorBlockESET*)b));
                        break;
                    case CommonBlockHeader.DBLKTypes.MTF_VOLB:
                        HandleVOLB(*((DescriptorBlockVOLB*)b));
                        break;
                    case CommonBlockHeader.DBLKTypes.MTF_MSCI:
                        HandleMSCI(*((DescriptorBlockMSCI*)b));
                        madeIt = true;
                        break;
                    case CommonBlockHeader.DBLKTypes.MTF_MQSS:
                        HandleMQSS(*((DescriptorBlockMQSS*)b));
                        break;
                    case CommonBlockHeader.DBLKTypes.MTF_MSDA:
                        HandleMSDA(*((DescriptorBlockMSDA*)b), tracker);
                        break;
                    case CommonBlockHeader.DBLKTypes.MTF_MSTL:
                        // MSTL blocks, like unknown types below, are skipped by walking their
                        // streams up to and past SPAD.
                        ConsumeBoringBlockSet(common);
                        break;
                    case CommonBlockHeader.DBLKTypes.MTF_MSLS:
                        HandleMSLS(*((DescriptorBlockMSLS*)b));
                        break;
                    case CommonBlockHeader.DBLKTypes.MTF_PH6S:
                        HandlePH6S();
                        break;
                    // unknown or boring block types
                    default:
                        ConsumeBoringBlockSet(common);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// When the file is uncompressed, m_Stream is the caller's stream, so this closes it.
    /// </summary>
    ~MTFFile()
    {
        if (m_Stream != null)
        {
            m_Stream.Close();
            m_Stream = null;
        }
    }

    #endregion

    #region methods

    /// <summary>
    /// Jumps to the block's first stream, then steps over each stream until it reaches and passes
    /// the SPAD stream. A stream at 1000 with Length 13 moves the cursor to 1035, rounded to 1036.
    /// If a read fails, it returns with m_Offset left at the unread stream.
    /// </summary>
    private unsafe void ConsumeBoringBlockSet(CommonBlockHeader commonBlockHeader)
    {
        m_Offset += commonBlockHeader.FirstEventOffset;
        StreamHeader firstStreamHeader;
        var streamBuffer = new byte[MAX_DBLK_SIZE];
        if (!Read(m_Offset, streamBuffer)) return;
        fixed (byte* b = streamBuffer)
        {
            firstStreamHeader = *((StreamHeader*)b);
        }
        while (firstStreamHeader.StreamID != (int)StreamHeader.StreamIDs.SPAD)
        {
            m_Offset += 22 + firstStreamHeader.Length;
            m_Offset = LongCeiling4(m_Offset);
            if (!Read(m_Offset, streamBuffer)) return;
            fixed (byte* b = streamBuffer)
            {
                firstStreamHeader = *((StreamHeader*)b);
            }
        }
        m_Offset += 22 + firstStreamHeader.Length;
        m_Offset = LongCeiling4(m_Offset);
    }

    /// <summary>
    /// SQLFileStream reads the data at m_Offset and returns the number of bytes it consumed, which
    /// moves the cursor; a negative result throws.
    /// </summary>
    private void HandlePH6S()
    {
        if (m_fsBlock == null)
        {
            m_fsBlock = new SQLFileStream(m_Stream);
        }
        var result = m_fsBlock.ReadFileStreamData(m_Offset);
        if (result < 0)
        {
            throw new Exception("Filestream block cannot be read.");
        }
        m_Offset += result;
    }

    /// <summary>
    /// Null until a PH6S block has been parsed.
    /// </summary>
    internal SQLFileStream SQLFileStreamInfo { get { return m_fsBlock; } }

    /// <summary>
    /// The soft filemark size is given in 512-byte units, so 2 gives 1024; zero or less throws. The
    /// block's streams are walked to SPAD, keeping any RAID stream.
    /// </summary>
    private unsafe void HandleTAPE(DescriptorBlockTAPE dblkTape)
    {
        var streamBuffer = new byte[MAX_DBLK_SIZE];

        m_SoftFilemarkBlockSize = dblkTape.SoftFilemarkBlockSize * 512;
        if (m_SoftFilemarkBlockSize <= 0)
        {
            throw new ArgumentOutOfRangeException("dblkTape", "This parameter must be positive.");
        }
        m_Offset += dblkTape.CommonBlockHeader.FirstEventOffset;

        if (!Read(m_Offset, streamBuffer)) return;
        StreamHeader firstStreamHeader;
        fixed (byte* b = streamBuffer)
        {
            firstStreamHeader = *((StreamHeader*)b);
        }

        while (firstStreamHeader.StreamID != (int)StreamHeader.StreamIDs.SPAD)
        {
            // The RAIDInfo struct is taken from the same 256-byte buffer, starting right after the
            // 22-byte stream header.
            if (firstStreamHeader.StreamID == 0x44494152) // "RAID" as read from disk; StreamIDs.RAID_STREAM is byte-reversed
            {
                fixed (byte* b = streamBuffer)
                {
                    m_RaidInfo = *((RAIDInfo*)(b + 22));
                }
            }
            m_Offset += 22 + firstStreamHeader.Length;
            m_Offset = LongCeiling4(m_Offset);
            if (!Read(m_Offset, streamBuffer)) return;
            fixed (byte* b = streamBuffer)
            {
                firstStreamHeader = *((StreamHeader*)b);
            }
        }

        if (m_Compressed)
        {
            // For compressed files the walked offsets are dropped: parsing resumes at raw position
            // 1024 through a new BackupCompressedStream built without the compression reader.
            m_Offset = m_RawStream.Position = 1024;
            m_Stream = new BackupCompressedStream(m_RawStream, m_FileName);
        }
        else
        {
            m_Offset += 22 + firstStreamHeader.Length;
            m_Offset = LongCeiling4(m_Offset);
        }
    }

    /// <summary>
    /// Skips the size taken from the TAPE block, or 512 if none came first.
    /// </summary>
    private void HandleSFMB()
    {
        m_Offset += m_SoftFilemarkBlockSize;
    }

    /// <summary>
    /// Starts a new current record bound to this file and the set's GUID, remembering where the
    /// SSET block began.
    /// </summary>
    private unsafe void HandleSSET(DescriptorBlockSSET dblkSset)
    {
        m_DatabaseBackupInstanceInfo = new DatabaseBackup(this, dblkSset.BindingGuid) { SsetOffset = m_Offset };

        // Only a RAID type other than zero is attached, so the default struct left when no RAID
        // stream was seen is not copied.
        if (m_RaidInfo.m_RaidType != 0)
            m_DatabaseBackupInstanceInfo.RAIDInformation = m_RaidInfo;

        var dataSetNameBuffer = new byte[dblkSset.DataSetName.Size];
        // The name offset is relative to the block start, so it is read before m_Offset moves; the
        // bytes are decoded as UTF-16, and a failed read leaves the name unset.
        if (Read(m_Offset + dblkSset.DataSetName.Offset, dataSetNameBuffer)) m_DatabaseBackupInstanceInfo.BackupSetName = Encoding.Unicode.GetString(dataSetNameBuffer);

        m_Offset += dblkSset.CommonBlockHeader.FirstEventOffset;

        var streamBuffer = new byte[MAX_DBLK_SIZE];
        if (!Read(m_Offset, streamBuffer)) return;

        StreamHeader firstStreamHeader;
        fixed (byte* b = streamBuffer)
        {
            firstStreamHeader = *((StreamHeader*)b);
        }
        // Only a SPAD first stream is skipped; anything else leaves m_Offset at that stream for
        // the main loop.
        MoveOffsetPastStreamWithId(firstStreamHeader, StreamHeader.StreamIDs.SPAD);
    }

    /// <summary>
    /// Walks the block's streams to SPAD and past it, as ConsumeBoringBlockSet does; a failed read
    /// returns with m_Offset at the unread stream.
    /// </summary>
    private unsafe void HandleESET(DescriptorBlockESET dblkEset)
    {
        m_Offset += dblkEset.CommonBlockHeader.FirstEventOffset;

        var streamBuffer = new byte[MAX_DBLK_SIZE];

        if (!Read(m_Offset, streamBuffer)) return;
        StreamHeader firstStreamHeader;
        fixed (byte* b = streamBuffer)
        {
            firstStreamHeader = *((StreamHeader*)b);
        }
        while (firstStreamHeader.StreamID != (int)StreamHeader.StreamIDs.SPAD)
        {
            m_Offset += 22 + firstStreamHeader.Length;
            m_Offset = LongCeiling4(m_Offset);
            if (!Read(m_Offset, streamBuffer)) return;
            fixed (byte* b = streamBuffer)
            {
                firstStreamHeader = *((StreamHeader*)b);
            }
        }
        m_Offset += 22 + firstStreamHeader.Length;
        m_Offset = LongCeiling4(m_Offset);
    }

    /// <summary>
    /// Looks for the stream header 22 bytes past the first event offset, rounded up to 4; a block
    /// at 4096 with FirstEventOffset 90 reads at 4208, and only a SPAD there is skipped.
    /// </summary>
    private unsafe void HandleMQSS(DescriptorBlockMQSS dblkMQSS)
    {
        m_Offset += dblkMQSS.CommonBlockHeader.FirstEventOffset + 22;
        m_Offset = LongCeiling4(m_Offset);

        var streamBuffer = new byte[MAX_DBLK_SIZE];
        if (!Read(m_Offset, streamBuffer)) return;
        fixed (byte* b = streamBuffer)
        {
            var firstStreamHeader = *((StreamHeader*)b);
            MoveOffsetPastStreamWithId(firstStreamHeader, StreamHeader.StreamIDs.SPAD);
        }
    }

    /// <summary>
    /// Skips the first stream only if it is SPAD.
    /// </summary>
    private unsafe void HandleVOLB(DescriptorBlockVOLB dblkVolb)
    {
        m_Offset += dblkVolb.CommonBlockHeader.FirstEventOffset;

        var streamBuffer = new byte[MAX_DBLK_SIZE];
        if (!Read(m_Offset, streamBuffer)) return;
        StreamHeader firstStreamHeader;
        fixed (byte* b = streamBuffer)
        {
            firstStreamHeader = *((StreamHeader*)b);
        }
        MoveOffsetPastStreamWithId(firstStreamHeader, StreamHeader.StreamIDs.SPAD);
    }

    /// <summary>
    /// Expects an MQCI stream first and copies its SQLConfigInfo into the current record, then
    /// skips a following SPAD.
    /// </summary>
    private unsafe void HandleMSCI(DescriptorBlockMSCI dblkMsci)
    {
        m_Offset += dblkMsci.CommonBlockHeader.FirstEventOffset;

        var buff = new byte[MAX_DBLK_SIZE];
        if (!Read(m_Offset, buff)) return;

        fixed (byte* b = buff)
        {
            var sh = *(StreamHeader*)b;
            if (sh.StreamID != (int)StreamHeader.StreamIDs.MQCI)
            {
                ZalriLio.LogRescue.Engine.Logger.WriteLine("MTF - Strange stream id where MQCI was expected!");
            }
            else
            {
                m_Stream.Seek(m_Offset, SeekOrigin.Begin);
                // A stream with Length 300 needs a 322-byte buffer; the size check below keeps the
                // struct inside it.
                var buff2 = new byte[sh.Length + 22];
                m_Stream.Read(buff2, 0, buff2.Length);
                if (buff2.Length >= 22 + sizeof(SQLConfigInfo))
                {
                    fixed (byte* bb = buff2)
                    {
                        var sqli = *(SQLConfigInfo*)(bb + 22);
                        ZalriLio.LogRescue.Engine.Logger.WriteLine("---------------------- new MQCI");
                        m_DatabaseBackupInstanceInfo.SqlConfigInfo = sqli;
                    }
                }
            }
            // The stream is stepped over whether or not its ID was MQCI.
            m_Offset += 22 + sh.Length;
            m_Offset = LongCeiling4(m_Offset);
        }

        if (Read(m_Offset, buff))
        {
            fixed (byte* b = buff)
            {
                var sh = *(StreamHeader*)b;
                MoveOffsetPastStreamWithId(sh, StreamHeader.StreamIDs.SPAD);
            }
        }
    }

    /// <summary>
    /// Steps over a leading APAD stream, then records each non-empty MQDA stream as a data extent
    /// of the current record and steps over the checksum and APAD streams that may follow it,
    /// ending past a SPAD.
    /// </summary>
    private unsafe void HandleMSDA(DescriptorBlockMSDA dblkMsda, IProgressTracker tracker)
    {
        m_Offset += dblkMsda.CommonBlockHeader.FirstEventOffset;

        var streamBuffer = new byte[MAX_DBLK_SIZE];
        if (!Read(m_Offset, streamBuffer))
            return;
        fixed (byte* b = streamBuffer)
        {
            var streamHeader = *(StreamHeader*)b;
            if (streamHeader.StreamID != (int)StreamHeader.StreamIDs.APAD)
            {
                ZalriLio.LogRescue.Engine.Logger.WriteLine("MTF - Strange stream id where APAD was expected!");
            }
            m_Offset += 22 + streamHeader.Length;
            m_Offset = LongCeiling4(m_Offset);
        }

        if (Read(m_Offset, streamBuffer))
        {
            StreamHeader streamHeader;
            fixed (byte* b = streamBuffer)
            {
                streamHeader = *(StreamHeader*)b;
            }
            while (streamHeader.StreamID == (int)StreamHeader.StreamIDs.MQDA) // "DATA"
            {
                if (streamHeader.Length != 0)
                {
                    // An MQDA stream at 8192 with Length 65538 gives an extent at offset 8216 with
                    // size 65536.
                    var fbe = new FullBackupExtent
                    {
                        Offset = m_Offset + 22 + 2,
                        Size = (long)streamHeader.Length - 2
                    };
                    m_DatabaseBackupInstanceInfo.FullBackupExtents.Add(fbe);
                }

                m_Offset += 22 + streamHeader.Length;
                m_Offset = LongCeiling4(m_Offset);
                // Seeks in steps so progress is reported across large data; the Read below seeks
                // again to the same offset.
                TrackedSeek(m_Offset, tracker);
                // A missing header after a data stream throws instead of returning.
                if (!Read(m_Offset, streamBuffer))
                    throw new EndOfStreamException();
                fixed (byte* b = streamBuffer)
                {
                    streamHeader = *(StreamHeader*)b;
                }
                // Each call advances only when the ID matches, but always re-reads the header at
                // m_Offset, so the loop test sees whatever follows the optional checksum and APAD.
                MoveOffsetPastStreamWithId(ref streamHeader, StreamHeader.StreamIDs.STANDARD_CHECKSUM);
                MoveOffsetPastStreamWithId(ref streamHeader, StreamHeader.StreamIDs.APAD);
            }
            MoveOffsetPastStreamWithId(streamHeader, StreamHeader.StreamIDs.SPAD);
        }
    }

    /// <summary>
    /// If the first stream is not MQCI, it is stepped over and the block ends. Otherwise the config
    /// struct, database and server names and file list are read into the current record, and the
    /// record is added to DataBaseBackups.
    /// </summary>
    private unsafe void HandleMSLS(DescriptorBlockMSLS dblkMsls)
    {
        m_Offset += dblkMsls.CommonBlockHeader.FirstEventOffset;

        var streamBuffer = new byte[MAX_DBLK_SIZE];
        if (!Read(m_Offset, streamBuffer)) return;

        fixed (byte* b = streamBuffer)
        {
            var streamHeader = *((StreamHeader*)b);
            // Test for MQCI
            if (streamHeader.StreamID != (int)StreamHeader.StreamIDs.MQCI)
            {
                if (streamHeader.StreamID == (int)StreamHeader.StreamIDs.SPAD)
                {
                    m_Offset += 22 + streamHeader.Length;
                    m_Offset = LongCeiling4(m_Offset);
                    return;
                }
                ZalriLio.LogRescue.Engine.Logger.WriteLine("MTF - Strange stream id where SPAD was expected!");
                m_Offset += 22 + streamHeader.Length;
                m_Offset = LongCeiling4(m_Offset);
                return;
            }

            // The config struct is read from a 240-byte buffer taken just past the 22-byte stream
            // header.
            var buff = new byte[240];
            Read(m_Offset + 22, buff);
            fixed (byte* bp = buff)
            {
                var sqli = (SQLConfigInfo*)bp;
                if (m_DatabaseBackupInstanceInfo != null)
                {
                    m_DatabaseBackupInstanceInfo.SqlConfigInfo = *sqli;
                    var databaseNameBuffer = new byte[(int)sqli->DatabaseName.Size];
                    // Name offsets are relative to the config struct, hence the added 22. Size
                    // counts UTF-16 bytes, so 12 gives 6 characters.
                    Read(m_Offset + sqli->DatabaseName.Offset + 22, databaseNameBuffer, databaseNameBuffer.Length);
                    m_DatabaseBackupInstanceInfo.DatabaseName = Encoding.Unicode.GetString(databaseNameBuffer);
                    var serverNameBuffer = new byte[(int)sqli->ServerName.Size];
                    Read(m_Offset + sqli->ServerName.Offset + 22, serverNameBuffer, serverNameBuffer.Length);
                    m_DatabaseBackupInstanceInfo.ServerName = Encoding.Unicode.GetString(serverNameBuffer);
                }
                // This add sits outside the null check, so whatever the current record holds is
                // added, and two MSLS blocks with no SSET between them add the same record twice.
                m_DataBaseBackups.Add(m_DatabaseBackupInstanceInfo);
            }
            if (m_DatabaseBackupInstanceInfo != null)
            {
                // Reads the whole MQCI stream and walks the SQLHeader entries after the config
                // struct, keeping file entries that have backed-up pages.
                m_Stream.Seek(m_Offset, SeekOrigin.Begin);
                var sqlBuffer = new byte[streamHeader.Length + 22];
                m_Stream.Read(sqlBuffer, 0, sqlBuffer.Length);

                uint seekOffset = 22;
                if (sqlBuffer.Length >= seekOffset + sizeof(SQLConfigInfo))
                {
                    fixed (byte* bp = sqlBuffer)
                    {
                        SQLConfigInfo* sqlConfig = (SQLConfigInfo*)(bp + seekOffset);
                        uint configSize = (uint)sqlConfig->Header.Size;
                        // A 600-byte buffer with config size 200 puts the first header at 222; one
                        // of size 300 moves to 522, and a next size above 78 ends the walk.
                        if (configSize <= sqlBuffer.Length - seekOffset)
                        {
                            seekOffset += configSize;
                            while (seekOffset + sizeof(SQLHeader) <= sqlBuffer.Length)
                            {
                                var head = *(SQLHeader*)(bp + seekOffset);
                                uint headSize = (uint)head.Size;
                                // A zero size would never advance the loop, and one past the
                                // buffer would read outside it.
                                if (headSize == 0 || headSize > sqlBuffer.Length - seekOffset)
                                    break;
                                if (head.Type == (uint)SQLHeader.MTFSQLHeaderTypes.SQL_FILE_INFO && seekOffset + sizeof(SQLFileInfo) <= sqlBuffer.Length)
                                {
                                    var fs = *(SQLFileInfo*)(bp + seekOffset);
                                    if (fs.m_BackedUpPageCount != 0)
                                        m_DatabaseBackupInstanceInfo.Files.Add(fs);
                                }
                                seekOffset += headSize;
                            }
                        }
                    }
                }
            }
            // Steps over the MQCI stream and then over a following SPAD.
            m_Offset += 22 + streamHeader.Length;
            m_Offset = LongCeiling4(m_Offset);
        }

        if (Read(m_Offset, streamBuffer))
        {
            fixed (byte* b = streamBuffer)
            {
                var streamHeader = *((StreamHeader*)b);
                MoveOffsetPastStreamWithId(streamHeader, StreamHeader.StreamIDs.SPAD);
            }
        }
    }

    /// <summary>
    /// Rounds up to a multiple of 4: 1035 gives 1036, and 1036 stays 1036.
    /// </summary>
    private static long LongCeiling4(long num)
    {
        return (num + 3) / 4 * 4;
    }

    #endregion

    #region properties
    /// <summary>
    /// Records added by MSLS blocks, in file order.
    /// </summary>
    public List<DatabaseBackup> DataBaseBackups => m_DataBaseBackups;

    /// <summary>
    /// Record from the latest SSET, which may not be in DataBaseBackups yet.
    /// </summary>
    public DatabaseBackup LastDatabaseBackup => m_DatabaseBackupInstanceInfo;

    #endregion

    #region IO wrappers
    /// <summary>
    /// Returns the number of bytes read, or 0 for a null buffer or a seek that lands elsewhere. The
    /// lock, shared with the private Read, keeps each seek and read together; length must not
    /// exceed the buffer size.
    /// </summary>
    public int Read(long offset, byte[] buffer, int length)
    {
        if (buffer == null) { return 0; }
        lock (this)
        {
            if (m_Stream.Seek(offset, SeekOrigin.Begin) != offset) return 0;
            return m_Stream.Read(buffer, 0, length);
        }
    }

    /// <summary>
    /// True only when the seek lands exactly on offset and the buffer is filled completely; the
    /// read is still attempted after a missed seek. A seek IOException becomes a
    /// BackupReaderException.
    /// </summary>
    private bool Read(long offset, byte[] buffer)
    {
        lock (this)
        {
            if (buffer == null) { return false; }

            long seekRes;
            try
            {
                seekRes = m_Stream.Seek(offset, SeekOrigin.Begin);
            }
            catch (IOException ex)
            {
                Logger.Default.Log("IOException: tried to seek to {0}", offset);
                throw new BackupReaderException(Strings.Error_GenericInitFatalError, ex);
            }
            var ret1 = seekRes == offset;
            var ret2 = m_Stream.Read(buffer, 0, buffer.Length);
            return ret1 && (ret2 == buffer.Length);
        }
    }

    /// <summary>
    /// 20 MiB, 20 × 1024 × 1024 bytes.
    /// </summary>
    const int SEEK_BLOCK_SIZE = 20971520;

    /// <summary>
    /// Backward targets are seeked to directly. Forward targets are reached in 20 MiB steps,
    /// updating progress after each; from 0 to 50 MiB the steps are 20 MiB, 40 MiB, then 50 MiB.
    /// </summary>
    private void TrackedSeek(long offset, IProgressTracker tracker)
    {
        try
        {
            if (offset < m_Stream.Position)
            {
                m_Stream.Seek(offset, SeekOrigin.Begin);
            }
            long realPos = m_Stream.Position;

            while (offset - m_Stream.Position > SEEK_BLOCK_SIZE)
            {
                realPos += SEEK_BLOCK_SIZE;
                m_Stream.Seek(realPos, SeekOrigin.Begin);
                if (tracker != null)
                {
                    if (m_Stream.Length > 0)
                    {
                        tracker.SetStatus((int)(100 * m_Stream.Position / m_Stream.Length));
                    }
                }
            }
            m_Stream.Seek(offset, SeekOrigin.Begin);
            if (tracker != null)
            {
                if (m_Stream.Length > 0)
                {
                    tracker.SetStatus((int)(100 * m_Stream.Position / m_Stream.Length));
                }
            }
        }
        catch (IOException ex)
        {
            Logger.Default.Log("IOException: tried to seek to {0}", offset);
            throw new BackupReaderException(Strings.Error_GenericInitFatalError, ex);
        }
    }

    /// <summary>
    /// Advances only when the ID matches; otherwise m_Offset stays put, and the main loop parses
    /// that position as a descriptor block.
    /// </summary>
    private void MoveOffsetPastStreamWithId(StreamHeader streamHeader, StreamHeader.StreamIDs streamId)
    {
        if (streamHeader.StreamID == (uint)streamId)
        {
            m_Offset += 22 + streamHeader.Length;
            m_Offset = LongCeiling4(m_Offset);
        }
    }

    /// <summary>
    /// The header is re-read even when the cursor did not move, and a failed read is ignored.
    /// </summary>
    private unsafe void MoveOffsetPastStreamWithId(ref StreamHeader streamHeader, StreamHeader.StreamIDs streamId)
    {
        MoveOffsetPastStreamWithId(streamHeader, streamId);
        var streamBuffer = new byte[MAX_DBLK_SIZE];
        Read(m_Offset, streamBuffer);
        fixed (byte* b = streamBuffer)
        {
            streamHeader = *((StreamHeader*)b);
        }
    }
    #endregion

    #region Close
    /// <summary>
    /// Setting m_Stream to null makes repeated calls and the finalizer do nothing.
    /// </summary>
    public void Close()
    {
        if (m_Stream != null)
        {
            m_Stream.Close();
            m_Stream = null;
        }
    }
    #endregion
}
