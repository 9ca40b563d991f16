/*
 * Reads 8 KB database pages from a backup whose media may be striped over several files, and
 * builds per-table record readers from those pages. ScanAll steps through every stripe in
 * 65536-byte groups and indexes each group by the ObjectPage value in its first header.
 * TryReadPage returns false until that index exists. After that, it first tries any chain links
 * that LoadChain set up, then reads the page at its group offset plus its position within the
 * group. FindIndexInfo walks a page chain from file 1 page 24 to find a table's index record, and
 * GetTableReader turns that record into a B-tree or heap reader kept in a small cache.
 * FindRecordBytes scans such a reader for the row whose formatted key text matches.
 */
using System;
using System.Collections;
using ZalriLio.SQL.Shared;
using System.Runtime.InteropServices;

using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.Schemata;
using ZalriLio.LogRescue.Engine.SqlDataTypes;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

using page_t = System.Int64;

partial class BackupFileReader
{   
    /// <summary>
    /// Every page buffer in this class must be exactly this length: TryReadPage and ExtractRow
    /// reject any other size. Eight pages make the 65536-byte group that ScanFile steps by.
    /// </summary>
    private const int PageSize = 8192;

    private byte[] firstPage;   

    /// <summary>
    /// Read from the first page in the constructor and left unset if the read or a bounds check
    /// fails. LoadChain accepts a backup only when its DatabaseBindingID equals this value.
    /// </summary>
    internal Guid backupGuid;

    /// <summary>
    /// Taken from the first page. GetDiffBaseLsn returns it only while no chain backup is loaded.
    /// FindRecordBytes passes it by ref, so the schema lookup there can overwrite it.
    /// </summary>
    private LogSequenceNumber diffBaseLogSequenceNumber;

    /// <summary>
    /// The backup handed to the constructor. ScanAll scans it first and then its stripe dependants.
    /// </summary>
    private DatabaseBackup _masterAndStripeMediaFiles;

    /// <summary>
    /// Filled by LoadChain. TryReadPage asks these links in order before falling back to the
    /// segment index. Slots can stay null, so every loop over this array skips nulls.
    /// </summary>
    private BackupChainLink[] _datafiles;

    // Backup segments keyed by the id of the first page they hold
    private Hashtable pageSegments;

    private TableReaderCache tableReaders;

    /// <summary>
    /// Set only when LoadChain gets a backup with the matching binding id. While it is null,
    /// TryReadPage skips the chain links and GetDiffBaseLsn uses the value read from the first
    /// page.
    /// </summary>
    private DatabaseBackup dbFile0 = null;

    internal unsafe BackupFileReader(DatabaseBackup dbBackupInstance)
    {
        this._masterAndStripeMediaFiles = dbBackupInstance;
        this.firstPage = new byte[PageSize];

        if(this.TryReadPage(1, 0, firstPage))
        {
            fixed(byte* pTemp = &firstPage[0])
            {
                // The last two bytes of the page hold a 16-bit offset. Every read below is
                // bounds-checked against the 8192-byte buffer before any pointer is followed.
                short dataPageOffset = *((short*)(pTemp + (PageSize - 2)));

                // The field pairs read below lie at +15 through +32 from dataPageOffset, so
                // dataPageOffset + 33 must still fit inside the page.
                if (dataPageOffset >= 0 && dataPageOffset + 15 + 18 <= PageSize)
                {
                    short offset = *((short*)((pTemp + dataPageOffset) + 15));
                    short size = *((short*)((pTemp + dataPageOffset) + 15 + 2));
                    // The GUID is the 16 bytes that end at dataPageOffset + size. For example,
                    // offset 96 with size 200 places it at bytes 280 to 295.
                    int guidPosition = dataPageOffset + size - 16;
                    if (guidPosition >= 0 && guidPosition + 16 <= PageSize)
                    {
                        this.backupGuid = *((Guid*)((pTemp + dataPageOffset + size) - 16));
                    }

                    // The second pair gives the LSN's position relative to dataPageOffset, and
                    // that position is checked against the page end before it is read.
                    offset = *((short*)((pTemp + dataPageOffset) + 15 + 14));
                    size = *((short*)((pTemp + dataPageOffset) + 15 + 16));

                    int lsnPosition = dataPageOffset + offset;
                    if (lsnPosition >= 0 && lsnPosition + sizeof(LogSequenceNumber) <= PageSize)
                    {
                        diffBaseLogSequenceNumber = *((LogSequenceNumber*)(pTemp + dataPageOffset + offset));
                        LogEngine.Log("FDBBK - someLSN = " + diffBaseLogSequenceNumber);
                    }

                    offset = *((short*)((pTemp + dataPageOffset) + 15 + 4));
                    size = *((short*)((pTemp + dataPageOffset) + 15 + 6));
                }
            }
        }

        // The reader cache is created whether or not the first page could be read.
        tableReaders = new TableReaderCache();
    }

    internal BackupDescriptor GetDescriptor()
    {
        return _masterAndStripeMediaFiles._1();
    }

    internal bool HasNoDiffBase()
    {
        return (_masterAndStripeMediaFiles._1()._3 == 0);
    }

    internal DatabaseBackup GetLoadedBackup()
    {
        return dbFile0;
    }

    internal void ScanAll(OperationProgress progress, ZalriLio.SQL.Shared.ICancellable cancellable, ref bool cancelled)
    {
        // A fresh table is built on every call, so a rescan drops all earlier entries. The
        // capacity is only a sizing hint, and the Hashtable grows past it.
        pageSegments = new Hashtable((int)(progress._2() / 85));
        DatabaseBackup pihFile = _masterAndStripeMediaFiles;
        this.ScanFile(pihFile, progress, cancellable, ref cancelled);

        if (_masterAndStripeMediaFiles.IsRaided)
        {
            // Together with the master file this covers DeviceCount files. With DeviceCount 3, the
            // master and dependants 0 and 1 are scanned. A cancellation in ScanFile throws, so
            // later stripes are not scanned.
            for (int i = 0; i < _masterAndStripeMediaFiles.RAIDInformation.m_DeviceCount - 1; ++i)
            {
                pihFile = _masterAndStripeMediaFiles.GetRaidDependant(i);
                this.ScanFile(pihFile, progress, cancellable, ref cancelled);
            }
        }
    }

    internal DatabaseBackup GetBackup()
    {
        return _masterAndStripeMediaFiles;
    }

    private unsafe void ScanFile(DatabaseBackup instance, OperationProgress args, ZalriLio.SQL.Shared.ICancellable e, ref bool c)
    {
        // Each step reads only 512 bytes, which is enough to get the page header.
        byte[] localPageBuffer = new byte[512];
        Int64 pageOffset = instance.bs();
        // This bound is a byte offset, not a page count. It lies 65536 bytes below the sum of the
        // two values, so every header read starts a full group before that end.
        Int64 pageCount = instance._3() + pageOffset - PageSize * 8;

        int stepCount = 0;

        StatusEventHandler statusEventHandler = e.Status;

        while (pageOffset <= pageCount)
        {
            // A short read ends the scan quietly, without an error.
            if (instance.PhysicalBackupFile.Read(pageOffset, localPageBuffer, 512) != 512)
                break;

            PageHeader currentPageHeader;
            fixed (byte* p = &localPageBuffer[0]) currentPageHeader = *((PageHeader*)p);

            // A header whose ObjectPage reports zero is not indexed, so TryReadPage later finds no
            // segment for that group.
            if (currentPageHeader.ObjectPage._1() != 0)
            {
                // Hashtable.Add throws ArgumentException on a duplicate key. The same ObjectPage
                // value appearing in two groups, even in different stripes, therefore aborts the
                // scan.
                pageSegments.Add(currentPageHeader.ObjectPage, new BackupFileReader.BackupSegment(instance, pageOffset));
            }

            // Only the first header of each eight-page group is read and indexed. TryReadPage
            // reaches the other seven pages by adding nPageId % 8 * PageSize to the group offset.
            pageOffset += PageSize * 8;

            // Progress grows by 80 for each group scanned.
            args._1(args._1() + 10 * (1 + 7));

            stepCount++;
            // Status is raised once every 100 groups. The handler was captured before the loop, so
            // a handler assigned later is not seen during this scan.
            if(stepCount == 100)
            {
                if(statusEventHandler != null)
                {
                    statusEventHandler(this, new StatusEventArgs(args._1(), args._1()));
                }
                stepCount = 0;
            }

            // Cancellation is checked once per group and throws, which leaves pageSegments partly
            // filled.
            if(c)
            {
                throw new OperationCancelledException();
            }
        }
    }

    internal void LoadChain(DatabaseBackup dbbackup, ZalriLio.SQL.Shared.ICancellable e, ref bool c)
    {
        // A backup with any other binding id leaves every field unchanged.
        if (dbbackup.DatabaseBindingID == backupGuid)
        {
            this.dbFile0 = dbbackup;

            if (dbbackup.IsRaided)
            {
                // The array has one more slot than the loop fills. With DeviceCount 2 the length
                // is 3: [0] holds the master, [1] holds dependant 0 and [2] stays null. A
                // cancellation stops filling early and leaves further nulls.
                this._datafiles = new BackupChainLink[dbbackup.RAIDInformation.m_DeviceCount + 1];

                _datafiles[0] = new BackupChainLink(dbbackup);

                for (int i = 0; i < dbbackup.RAIDInformation.m_DeviceCount - 1 && c == false; i++)
                    _datafiles[i + 1] = new BackupChainLink(dbbackup.GetRaidDependant(i));
            }
            else
            {
                this._datafiles = new BackupChainLink[] { new BackupChainLink(dbbackup) };
            }

            // A cancellation while the links are being built throws before any link is loaded.
            if(c)
            {
                throw new OperationCancelledException();
            }

            foreach(BackupChainLink link in _datafiles)
            {
                // The loop stops early on cancellation only when a cancellable was supplied.
                if(c && e != null)
                {
                    break;
                }
                if(link == null)
                {
                    continue;
                }
                link._1(e, ref c);
            }
        }
    }

    internal byte[] ReadRowBytes(UInt16 ifile, uint pageid, short nslotoffset)
    {
        // A new buffer of exactly PageSize bytes is needed on each call, because TryReadPage
        // rejects buffers of any other length.
        byte[] someCachedPage = new byte[PageSize];

        if (TryReadPage(ifile, pageid, someCachedPage))
        {
            return _1(someCachedPage, nslotoffset);
        }

        return null;
    }

    internal byte[] FindRecordBytes(int tableID, string key, LogEngine le)
    {
        // Returns null when FindIndexInfo finds no index record for the table.
        RecordSource idx = GetTableReader(tableID);
        if(idx == null)
        {
            return null;
        }

        // Only B-tree readers carry a key cache. Heap tables are always scanned row by row.
        BTreeRecordReader clusteredIndex = idx as BTreeRecordReader;
        if(clusteredIndex != null)
        {
            // A non-null hit from the reader's cache is returned without any scan.
            byte[] storedData = clusteredIndex.Cache()._1(key);
            if(storedData != null)
            {
                return storedData;
            }
        }

        // No schema, or a schema with no columns, means no key text can be formatted, so the
        // lookup gives up with null.
        SqlTableSchemaInfo schema = le._1(tableID, ref diffBaseLogSequenceNumber);
        if(schema == null || schema.ColumnCount() == 0)
        {
            return null;
        }

        IndexEntry[] user_columns = schema.HasIndexes();
        // The scan starts wherever the reader stands. GetTableReader resets a cached reader before
        // handing it out.
        RecordSource.RecordData d = idx.GetNextRecordData();
        while(d != null)
        {
            SingleInsDelRow o = new SingleInsDelRow(d.qq, le, schema, LogSequenceNumber.abe);
            string s = RecordFormatter._1(tableID, user_columns, o);

            // Every row the scan passes, not only the match, is handed to the B-tree reader's
            // cache together with its formatted key.
            if(clusteredIndex != null)
            {
                clusteredIndex.Cache()._1(s, d.qq);
            }

            // Uses ordinal string equality. The first match wins, and null is returned if the
            // reader runs out of rows.
            if(key == s)
            {
                return d.qq;
            }
            d = idx.GetNextRecordData();
        }

        return null;
    }

    // Copies the row stored at the given slot out of the page
    internal unsafe byte[] ExtractRow(byte[] pageData, short nslotoffset, int reqlen)
    {
        // Only a full 8192-byte page is accepted.
        if (pageData == null || pageData.Length != PageSize)
            return null;

        fixed (byte* pTemp = &pageData[0])
        {
            // Accepts slots 0 through 4095, the largest slot whose two-byte entry still lies
            // inside the page.
            if (nslotoffset < 0 || PageSize - 2 - nslotoffset * 2 < 0)
                return null;

            // The slot array grows backwards from the page end: slot 0 sits at bytes 8190–8191 and
            // slot 3 at bytes 8184–8185.
            short actualrowlocation = *(((short*)(pTemp + PageSize - 2)) - nslotoffset);

            if (actualrowlocation < 0 || actualrowlocation >= PageSize)
                return null;

            // The fixed-length part of the row is taken as the 16-bit value at header byte 14,
            // minus 7.
            Int16 ncols0 = *((short*)((pTemp + 14)));
            int dataIndexLen = ncols0 - 7;
            int fsize;

            // Bit 0x20 in the row's first byte selects the longer layout, which ends with a count
            // and an array of 2-byte entries.
            if ((pageData[actualrowlocation] & 32) == 32)
            {
                int ncol2Position = actualrowlocation + 1 + dataIndexLen + 6;
                if (ncol2Position < 0 || ncol2Position + 2 > PageSize)
                    return null;

                Int16 ncol2 = *((Int16*)((pTemp + actualrowlocation + 1 + dataIndexLen) + 6));

                // The count must be at least 1, and the whole entry array must fit inside the page
                // before its last entry is read.
                if (ncol2 < 1 || ncol2Position + 2 + (ncol2 - 1) * 2 + 2 > PageSize)
                    return null;

                Int16 variableSizes = ((Int16*)((pTemp + actualrowlocation + 1 + dataIndexLen) + 6 + 2))[ncol2 - 1];

                // The top bit of the last entry is cleared, so only its low 15 bits count as a
                // length.
                if ((variableSizes & 32768) != 0)
                {
                    variableSizes = (short)(variableSizes & ~32768);
                }

                // Example: a last entry of 40 with ncol2 = 3 gives 1 + 40 + 6 + 4 + 2 = 53 bytes.
                fsize = 1 + variableSizes + 6 + ((ncol2 - 1) * 2) + 2;
            }
            else
            {
                // Example: a header value of 20 gives dataIndexLen = 13, so fsize = 1 + 13 + 6 =
                // 20 bytes.
                fsize = 1 + dataIndexLen + 6;
            }

            // The copied row must end strictly before the page end. Otherwise null is returned.
            if (fsize > 0 && ((fsize + actualrowlocation) < PageSize))
            {
                byte[] rowcopy = new byte[fsize];
                Array.Copy(pageData, actualrowlocation, rowcopy, 0, fsize);
                return rowcopy;
            }
            return null;
        }
    }

    internal unsafe bool TryReadPage(UInt16 nFile, uint nPageId, byte[] data)
    {
        // Before ScanAll has run, pageSegments is null and every read fails here.
        if (data == null || data.Length != PageSize || pageSegments == null)
        {
            return false;
        }

        // Chain links are consulted only after LoadChain has accepted a backup. The first link
        // that reports success supplies the page.
        if (this.dbFile0 != null && this._datafiles != null)
        {
            foreach (BackupChainLink link in this._datafiles)
            {
                if (link != null && link._1(nFile, nPageId, data))
                {
                    return true;
                }
            }
        }

        // The lookup key uses the page id rounded down to its group. For example, page 21 maps to
        // group 16.
        PageId s = new PageId((UInt32)(nPageId / 8 * 8), nFile);

        long offsetInFile = 0;
        BackupFileReader.BackupSegment dbbackupLocater = pageSegments[s] as BackupFileReader.BackupSegment;
        if (dbbackupLocater == null)
        {
            return false;
        }

        PageHeader dataPageHeader;
        // Page 21 in group 16 is read from the segment offset plus 5 × 8192 = 40960 bytes.
        offsetInFile = dbbackupLocater.offset + nPageId % 8 * PageSize;

        if(dbbackupLocater.backup.PhysicalBackupFile.Read(offsetInFile, data, PageSize) == PageSize) 
        {
            // The sector bits must be restored before the header is copied out, because the
            // restore changes bytes inside the page buffer.
            RestoreSectorBits(data);

            fixed(byte* dataP = &data[0])
            {
                dataPageHeader = *((PageHeader*)dataP);
            }

            // The page is accepted only if the header check against nFile and nPageId passes. On
            // false, data still holds the bytes that were read.
            if(dataPageHeader.ObjectPage._1() == nFile && dataPageHeader.ObjectPage._1() == nPageId)
            {
                return true;
            }
        }

        return false;
    }

    internal unsafe IndexRecord FindIndexInfo(int tableID)
    {
        byte[] p = new byte[PageSize];
        this.TryReadPage(1, 24, p);

        PageHeader dataPage;

        fixed(byte* tempP = &p[0])
        {
            dataPage = *((PageHeader*)tempP);
        }

        {
            bool found = false;
            {
                bool continueWhileLoop = false;

                while(!found && !continueWhileLoop)
                {
                    // Each slot on the current page is tried in turn, and slots that give null are
                    // skipped.
                    for(short i = 0; i < dataPage.SlotCount; ++i)
                    {
                        byte[] objectPage = _1(p, i);
                        if(objectPage != null)
                        {
                            IndexRecord sysObjectPage = new IndexRecord(objectPage);

                            if (sysObjectPage.IndexName() == tableID)
                            {
                                if ((sysObjectPage.IndexName() == 0 && PageId._2(sysObjectPage.Keys(), PageId.abh))
                                    || sysObjectPage.IndexName() == 1)
                                {
                                    return sysObjectPage;
                                }
                            }
                        }
                    }
                    // A NextPage that matches PageId.abh ends the walk, and null is returned
                    // below. Otherwise the next page is read into the same buffer and its header
                    // replaces dataPage.
                    if (PageId._1(dataPage.NextPage, PageId.abh))
                    {
                        continueWhileLoop = true;
                    }
                    else if (this.TryReadPage(dataPage.NextPage._1(), dataPage.NextPage._1(), p))
                    {
                        fixed(byte* nextP = &p[0])
                        {
                            dataPage = *((PageHeader*)nextP);
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Puts the bits saved in the page header back into the last byte of each 512 byte sector
    /// of the page in memory, when the page header flags that they were saved.
    /// </summary>
    /// <param name="page"></param>
    internal static unsafe void RestoreSectorBits(byte[] page)
    {
        fixed (byte* pageP = &page[0])
        {
            PageHeader header = *((PageHeader*)pageP);
            // This 32-bit header value supplies two bits per sector, taken from its top two bits
            // first.
            UInt32 sectorBits = header.Lsn;

            // Nothing is changed unless bit 256 of the PageNumber field is set.
            if ((header.PageNumber & 256) == 256)
            {
                // Covers the 15 sectors ending at byte 8191 down to byte 1023, leaving the first
                // sector untouched. Each step clears the low two bits with mask 252, then ORs in
                // the top two bits of sectorBits. For example, top bits 10 give a low pair of 2.
                // Only 30 of the 32 bits are used.
                for (int i = 0; i < 15; ++i)
                {
                    page[512 * (16 - i) - 1] &= 252;
                    page[512 * (16 - i) - 1] |= (byte)((sectorBits & 3221225472) >> 30);
                    sectorBits <<= 2;
                }
            }
        }
    }

    internal int GetPageCount()
    {
        // Integer division drops any partial page at the end.
        return (int)(_masterAndStripeMediaFiles._3() / PageSize);
    }

    internal LogSequenceNumber GetDiffBaseLsn()
    {
        // Once LoadChain has accepted a backup, that backup's configured value takes precedence
        // over the one read from the first page.
        if(this.dbFile0 == null)
        {
            return diffBaseLogSequenceNumber;
        }
        return this.dbFile0.SqlConfigInfo.DifferentialBaseLsn;
    }

    internal RecordSource GetTableReader(int a)
    {
        // A cached reader comes back already reset by GetReader, so each caller scans from the
        // start.
        RecordSource index = tableReaders.GetReader(a);
        if (index != null)
        {
            return index;
        }

        IndexRecord c = this.FindIndexInfo(a);
        if (c == null)
        {
            return null;
        }

        string format = "FDBB - Recovery: TableID={0}, IndexID={1}, Root={2}, FirstIAM={3}";
        LogEngine.Log(
            string.Format(
            format, c.IndexName(), c.IndexName(), c.IndexName(), c.Keys()
            )
            );

        RecordSource reader;
        // An IndexName() of 1 gives a B-tree reader and 0 gives a heap reader. Any other value
        // gives null, and nothing is cached.
        if(c.IndexName() == 1)
        {
            reader = new BTreeRecordReader(this, c);

            if (reader != null)
            {
                tableReaders.Put(a, reader);
            }
            return reader;

        }
        else if(c.IndexName() == 0)
        {
            // A heap whose Keys() matches PageId.abh has no first page to start from, so null is
            // returned.
            if (PageId._1(c.Keys(), PageId.abh))
            {
                return null;
            }

            byte[] p = new byte[PageSize];
            this.TryReadPage(c.Keys()._1(), c.Keys()._1(), p);
            // The heap reader is built from the page buffer read just above.
            RecordSource heapReader = new HeapRecordReader(this, p);
            if (heapReader != null)
            {
                tableReaders.Put(a, heapReader);
            }
            return heapReader;
        }
        return null;
    }

    /// <summary>
    /// Locates one eight-page group: the stripe file it lives in and the byte offset of its first
    /// page.
    /// </summary>
    internal class BackupSegment
    {
        internal DatabaseBackup backup;
        internal Int64 offset;

        internal BackupSegment(DatabaseBackup dbbackup, Int64 offset)
        {
            backup = dbbackup;
            this.offset = offset;
        }
    }

    [System.Reflection.DefaultMemberAttribute("Item")]
    internal class TableReaderCache
    {
        private RecordSource[] objecIndexes;
        private Int32[] objecIDs;
        private int cacheUsed = 0;

        internal TableReaderCache()
        {
            objecIndexes = new RecordSource[2];
            objecIDs = new Int32[2];
        }

        internal void Put(int tableID, RecordSource someObject)
        {
            // For an id already present, the stored reader is kept, the passed reader is ignored,
            // and the entry moves one slot towards the front.
            for (int i = 0; i < cacheUsed; i++)
            {
                if (objecIDs[i] == tableID)
                {
                    if (i > 0)
                    {
                        // swap so it is closer to start
                        int tempID = objecIDs[i - 1];
                        objecIDs[i - 1] = objecIDs[i];
                        objecIDs[i] = tempID;

                        RecordSource tempDBBMemTable = objecIndexes[i - 1];
                        objecIndexes[i - 1] = objecIndexes[i];
                        objecIndexes[i] = tempDBBMemTable;
                    }
                    return;
                }
            }

            // Existing entries shift one slot back so the new reader can take slot 0.
            for (int j = cacheUsed - 1; j >= 1; j--)
            {
                objecIDs[j] = objecIDs[j - 1];
                objecIndexes[j] = objecIndexes[j - 1];
            }

            objecIDs[0] = tableID;
            objecIndexes[0] = someObject;

            if(cacheUsed < 1)
            {
                ++cacheUsed;
            }
        }

        internal RecordSource GetReader(int tableID)
        {
            for (int i = 0; i < cacheUsed; i++)
            {
                if (objecIDs[i] == tableID)
                {
                    // Reset runs before the reader is returned, so every caller scans from its
                    // start.
                    objecIndexes[i].Reset();
                    return objecIndexes[i];
                }
            }

            return null;
        }
    }
}
