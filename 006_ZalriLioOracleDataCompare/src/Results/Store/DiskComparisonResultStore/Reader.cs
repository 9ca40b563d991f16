using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.IO;

namespace ZalriLio.Oracle.DataCompare.Results.Store.DiskComparisonResultStore
{
  /// <summary>
  /// Reads row comparison results from a results file through a list of offsets. Sorting reorders
  /// only the offsets, and the file itself is only ever opened for reading.
  /// </summary>
  internal sealed class Reader : DisposableBase, ICancellable
  {
    private readonly string m_FileName;
    private readonly SerialisationStrategy m_SerialisationStrategy;
    private readonly Offsets m_IndexOffsets;
    private readonly TemporaryFileManager m_FileManager;
    private readonly Stream m_Stream;
    private readonly object m_ReaderLock = new object();
    private readonly int m_RowCount;

    private readonly BinaryReader m_Reader;
    private long m_CurrentOffset;
    private int m_CurrentIndex = -1;
    private RowComparisonResult m_CurrentRow;
    private bool m_Cancel;

    public Reader(string fileName, SerialisationStrategy serialisationStrategy, Offsets offsets, TemporaryFileManager fileManager)
    {
      m_FileName = fileName;
      m_SerialisationStrategy = serialisationStrategy;
      m_IndexOffsets = new Offsets(offsets, true, false, fileManager);
      m_FileManager = fileManager;
      // The row count is fixed at construction. With no rows no file is opened, and the stream and
      // reader stay null.
      m_RowCount = m_IndexOffsets.Count;
      if (m_RowCount > 0)
      {
        m_Stream = new FileStream(m_FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        m_Reader = new BinaryReader(m_Stream);
        // Seeks to the first row so that a read without setting Position starts there.
        Position = 0;
      }
    }

    /// <summary>
    /// The average amount of space a record from this list takes up on disk in bytes.
    /// </summary>
    public long AverageRecordSize
    {
      get
      {
        var fi = new FileInfo(m_FileName);
        // Integer division, e.g. 10,000,000 bytes over 30,000 rows gives 333. PerformSort only
        // calls this after checking that there are rows.
        return fi.Length / m_RowCount;
      }
    }

    public int RowCount
    {
      get { return m_IndexOffsets.Count; }
    }

    public int Position
    {
      get { return m_CurrentIndex; }
      set
      {
        if (value >= m_RowCount || value < 0)
          throw new System.ArgumentOutOfRangeException("value", "The Value is not a valid row index.");

        var offset = m_IndexOffsets[value];
        if (offset == null)
          throw new System.ArgumentOutOfRangeException("value", "The Value is not a valid row index.");

        // Skips the seek when the stream already sits at this row, which GetRow leaves true after
        // reading the row before it.
        if (m_CurrentOffset != offset.FileOffset)
        {
          m_CurrentOffset = offset.FileOffset;
          m_Stream.Seek(m_CurrentOffset, SeekOrigin.Begin);
        }

        m_CurrentIndex = value;
      }
    }

    public RowComparisonResult GetRow(int index)
    {
      // Serves the cached row when the same index is asked for again.
      if (m_CurrentIndex != index || m_CurrentRow == null)
      {
        // Position, the read and the offset update share one stream, so they are kept together
        // under the lock.
        lock (m_ReaderLock)
        {
          Position = index;
          m_CurrentRow = m_SerialisationStrategy.Deserialise(m_Reader);
          // Records where the next record starts, so a following read needs no seek when its
          // offset begins here.
          m_CurrentOffset = m_Reader.BaseStream.Position;
        }
      }
      return m_CurrentRow;
    }

    #region ICancellable
    /// <summary>
    /// Only sets a flag. ApplySort sees it through TestForCancel.
    /// </summary>
    public void CancelOperation()
    {
      m_Cancel = true;
    }
    #endregion

    #region IStatusProgressProvider
    public StatusEventHandler Status { get; set; }
    #endregion

    #region OwnedDisposable

    protected override void Dispose(bool disposing)
    {
      // Stream and reader are null when there were no rows.
      if (!IsDisposed && disposing)
      {
        if (m_Stream != null)
          m_Stream.Close();
        if (m_Stream != null)
          m_Reader.Close();
        m_IndexOffsets.Dispose();
      }

      base.Dispose(disposing);
    }
    #endregion

    #region External Merge Sort

    /// <summary>
    /// Performs sorting on the offset arrays. Since the actual data exists on disk in a particular order, and since 
    /// they are atleast a million rows each, we use a disk based sorting method to sort the offset array.
    /// It first sorts segments of rows in memory, <see cref="SortAndFlushRowsToDisk"/> and saves sorted offset array
    /// segments to disk, the number of segments created is dependent on the amount of memory and the size of each row
    /// and the offset array.
    /// Once the array has been broken into multiple segments each of which exist on the disk MERGE Sort is applied to
    /// all the segments. To perform the sorting we need the last read element of each offset array to be in memory.
    /// The segment containing the smallest element is picked and the element from that segment is then written to the 
    /// output offset array and the next element from the same segment is read from the disk.
    /// This is repeated till all segment files have been exhausted
    /// </summary>
    /// <param name="comparer"></param>
    private void PerformSort(IComparer<RowComparisonResult> comparer)
    {
      // This check also keeps AverageRecordSize from dividing by zero.
      if (m_RowCount == 0) return;

      // Create a segment of rows and offsets for sorting in memory
      const int maxChunkSize = 10000;
      // This is only an initial capacity. Chunk size is set by the memory limit below.
      var rowsAndOffsets = new List<RowWithOffset>(maxChunkSize);

      // Maintain a list of files to which offset arrays will be saved.
      var chunkFiles = new List<FileStream>(100);

      try
      {
        // Maximum memory that will be used to store rows and offsets before writing to disk
        const int maximumMemoryUsage = 50 * 1024 * 1024; // 50MB
        long approximateByteSizeOfChunk = 0;
        // Memory is estimated from the on-disk record size. For example, 500-byte records flush
        // after 104,858 rows, once the total passes 52,428,800 bytes.
        long averageRecordSize = this.AverageRecordSize;

        //STEP 1: Save segments of the offset array to disk
        // Open each row and get its offset, create temporary row and offset pairs.
        for (int i = 0; i < m_RowCount; ++i)
        {
          var row = this.GetRow(i);
          TestForCancel();
          // After GetRow(i), m_CurrentIndex equals i.
          rowsAndOffsets.Add(new RowWithOffset(row, new OffsetWithIndex(m_IndexOffsets[m_CurrentIndex], m_CurrentIndex)));
          approximateByteSizeOfChunk += averageRecordSize;
          // Calculate approximate memory taken up by the pair created.
          // Check if we have crossed the memory threshold, then we should sort the rows and offsets in memory
          // and write them to disk. This is a for sorting a segment in memory and flushing that to disk
          if (approximateByteSizeOfChunk > maximumMemoryUsage)
          {
            chunkFiles.Add(this.SortAndFlushRowsToDisk(rowsAndOffsets, comparer));
            rowsAndOffsets.Clear();
            approximateByteSizeOfChunk = 0;
          }
        }

        // This is for the case where we have some rows that haven't been sorted due to the memory constraint.
        if (approximateByteSizeOfChunk > 0)
        {
          // Flushes the final partial chunk. This is skipped when the last row already triggered a
          // flush.
          chunkFiles.Add(this.SortAndFlushRowsToDisk(rowsAndOffsets, comparer));
        }

        //STEP 2: Merge sort segments created in the previous step.
        var mergeReaders = new List<BinaryReader>(chunkFiles.Count);
        try
        {
          // Open all chunk files for reading and store them in a list
          foreach (FileStream fs in chunkFiles)
          {
            mergeReaders.Add(new BinaryReader(fs));
          }
          // Create an array that stores all the common elements of offset segments
          // These are common elements across all segments
          var commonSortedOffsetArray = new OffsetWithIndex[mergeReaders.Count];
          // Create an array that stores how many elements remain in a particular offset array segment
          var valuesRemaining = new int[mergeReaders.Count];
          // Read the number of elements in each offset array segment and then read only the first offset in each segment
          // And store it in the common element array
          for (int i = 0; i < mergeReaders.Count; i++)
          {
            // Rewinds to the Int32 row count written at the start of each chunk file.
            chunkFiles[i].Seek(0, SeekOrigin.Begin);
            var mergeReader = mergeReaders[i];
            valuesRemaining[i] = mergeReader.ReadInt32();
            if (valuesRemaining[i] > 0)
            {
              // ReadOffset must read fields in the order SortAndFlushRowsToDisk writes them.
              commonSortedOffsetArray[i] = this.ReadOffset(mergeReader);
              valuesRemaining[i]--;
            }
          }
          TestForCancel();
          // From here the list is rebuilt by Add. On cancel, ApplySort restores the old offsets
          // with UsePreviousOffsets.
          m_IndexOffsets.UseNewOffsets();
          // Get the minimum element amongst all commonly stored elements, 
          // We then save it in the main offset array associated with the queue
          // We then read the next element in the offset array segment that contained the smallest element.
          while (true)
          {
            TestForCancel();

            // Linear scan over the chunk heads. The strict > keeps the lower chunk on ties, and
            // each comparison reads two rows from disk.
            int minimumOffsetExistsAt = -1; // Stores the offset segment that contains the smallest element
            for (int i = 0; i < mergeReaders.Count; i++)
            {
              if (commonSortedOffsetArray[i] != null)
              {
                if (minimumOffsetExistsAt == -1)
                  minimumOffsetExistsAt = i;
                else if (comparer.Compare(GetRow(commonSortedOffsetArray[minimumOffsetExistsAt].Index), GetRow(commonSortedOffsetArray[i].Index)) > 0)
                  minimumOffsetExistsAt = i;
              }
            }

            // All heads are null, so every chunk is exhausted.
            if (minimumOffsetExistsAt == -1)
              break;

            // We have the index at which the lowest element exists.
            m_IndexOffsets.Add(commonSortedOffsetArray[minimumOffsetExistsAt].Offset);
            // We will read in the next element in that segment if elements still exist in the file
            if (valuesRemaining[minimumOffsetExistsAt] > 0)
            {
              commonSortedOffsetArray[minimumOffsetExistsAt] = ReadOffset(mergeReaders[minimumOffsetExistsAt]);
              valuesRemaining[minimumOffsetExistsAt]--;
            }
            else
            {
              // No more elements in this segment of the array on disk,
              // Mark it as such by setting the offset to null
              commonSortedOffsetArray[minimumOffsetExistsAt] = null;
            }
          }
        }
        finally
        {
          foreach (var reader in mergeReaders)
          {
            if (reader != null)
              reader.Close();
          }
        }
      }
      finally
      {
        // Chunk files are closed and deleted even on cancel or error.
        foreach (var stream in chunkFiles)
        {
          stream.Close();
          m_FileManager.DeleteFile(stream.Name);
        }
      }
      //STEP 3: We are now done sorting. 
      m_IndexOffsets.FinaliseNewOffsets();
    }

    private OffsetWithIndex ReadOffset(BinaryReader mergeReader)
    {
      // Each entry is an Int64 FileOffset, an Int32 Bookmark and an Int32 Index, 16 bytes in all.
      var offset = new Offset(mergeReader.ReadInt64(), mergeReader.ReadInt32());
      int index = mergeReader.ReadInt32();
      return new OffsetWithIndex(offset, index);
    }

    internal sealed class OffsetWithIndex
    {
      public Offset Offset { get; set; }
      public int Index { get; set; }
      internal OffsetWithIndex(Offset off, int index)
      {
        this.Offset = off;
        Index = index;
      }
    }

    /// <summary>
    /// Pairs a row with its original offset, so sorting rows carries the offsets along.
    /// </summary>
    internal sealed class RowWithOffset
    {
      private readonly OffsetWithIndex m_Offset;
      private readonly RowComparisonResult m_Row;

      internal RowWithOffset(RowComparisonResult r, OffsetWithIndex offset)
      {
        m_Row = r;
        m_Offset = offset;
      }

      public RowComparisonResult Row { get { return m_Row; } }

      public OffsetWithIndex Offset { get { return m_Offset; } }
    }

    internal sealed class RowWithOffsetComparer : IComparer<RowWithOffset>
    {
      private readonly IComparer<RowComparisonResult> m_RowComparer;

      public RowWithOffsetComparer(IComparer<RowComparisonResult> rowComparer)
      {
        m_RowComparer = rowComparer;
      }

      public int Compare(RowWithOffset x, RowWithOffset y)
      {
        return m_RowComparer.Compare(x.Row, y.Row);
      }
    }


    /// <summary>
    /// Sorts rows in memory and writes both the sorted rows as well as their index to disk as a temporary file
    /// </summary>
    /// <param name="rows">Rows to be sorted</param>
    /// <returns>A file containing sorted rows and their indices</returns>
    private FileStream SortAndFlushRowsToDisk(List<RowWithOffset> rows, IComparer<RowComparisonResult> comparer)
    {
      // List.Sort is not stable, so equal rows may come out in any order.
      rows.Sort(new RowWithOffsetComparer(comparer));
      var fileName = m_FileManager.GetNewTempFile("SK.idx");
      using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
      {
        using (var writer = new BinaryWriter(fs))
        {
          writer.Write(rows.Count);
          foreach (RowWithOffset roff in rows)
          {
            writer.Write(roff.Offset.Offset.FileOffset);
            writer.Write(roff.Offset.Offset.Bookmark);
            writer.Write(roff.Offset.Index);
          }
          writer.Flush();
        }
      }
      // Reopened for reading at position 0, where the count header sits before the entries.
      return new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
    }
    #endregion

    public void ReverseSort()
    {
      // just reverse the list
      m_IndexOffsets.Reverse();
      // Since this is reversing the sort direction, we have to clear the state
      // so that it gets the right value.
      m_CurrentIndex = -1;
      // -1 matches no stream position, which forces a seek on the next Position set.
      m_CurrentOffset = -1;
      m_CurrentRow = null;
    }

    public void ApplySort(IComparer<RowComparisonResult> comparer)
    {
      // Clears a cancel left over from an earlier operation.
      m_Cancel = false;
      try
      {
        PerformSort(comparer);
        // Since this is actually sorting by a different column we have to clear the state
        // so that it gets the right value.
        m_CurrentIndex = -1;
        m_CurrentOffset = -1;
        m_CurrentRow = null;
      }
      catch (OperationCanceledException)
      {
        // We have previously canceled the sort, probably because we were trying to export while sorting
        m_IndexOffsets.UsePreviousOffsets();
      }
    }

    private void TestForCancel()
    {
      // Checked once per row and per merge step, so a cancel takes effect at the next one.
      if (m_Cancel)
        throw new OperationCanceledException();
    }
  }
}
