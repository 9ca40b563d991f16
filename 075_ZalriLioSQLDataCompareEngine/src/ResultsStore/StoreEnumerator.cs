/*
 * Reads the rows of a results store file in the order of a set of offsets, one row for each
 * MoveNext call. The constructor opens the store file, through a decompressing stream when the
 * store is compressed, and wraps the given offsets in a new Offsets. MoveNext seeks to a row's
 * offset only when the reader is not already there, reads the row, and then records where the
 * reader stopped. Current is valid only after MoveNext has returned true, and Dispose closes the
 * reader, the stream and the offsets.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.SQLDataCompare.Engine.ResultsStore 
{
    internal class StoreEnumerator : IEnumerator<Row> 
    {
        private readonly Offsets m_IndexOffsets;
        private readonly int m_ValuesCount;
        private readonly List<FieldType>[] m_Types;
        private readonly FieldPairs m_Pairs;
        private Stream m_Stream;
        private BinaryReader m_Reader;
        private readonly int m_RowCount;
        private bool m_Summary;
        private int m_CurrentIndex;
        private long m_CurrentOffset;
        private Row m_CurrentRow;

        internal StoreEnumerator(Store store, Offsets offsets)
        {
            m_RowCount = offsets.Count;
            m_ValuesCount = store.ValuesCount;
            m_Types = store.Types;
            m_Pairs = store.Fields;

            // With no rows, no file is opened, and MoveNext returns false at once because both the
            // index and the count are 0.
            if (m_RowCount > 0)
            {
                m_IndexOffsets = new Offsets(offsets, true, store.Compressed);

                if (store.Compressed)
                {
#pragma warning disable 612,618
                    m_Stream = new ZalriLio.Legacy.LZ.LZStream(new FileStream(store.Filename, FileMode.Open, FileAccess.Read, FileShare.Read), System.IO.Compression.CompressionMode.Decompress);
#pragma warning restore 612,618
                } 
                else 
                {
                    m_Stream = new FileStream(store.Filename, FileMode.Open, FileAccess.Read, FileShare.Read);    
                }

                m_Reader = new BinaryReader(m_Stream);
            }
        }

        public void Reset()
        {
          // Only the index is rewound, and m_CurrentOffset keeps its last value, so the next
          // SetPosition seeks back whenever the first row's offset differs from it.
          m_CurrentIndex = 0;
          m_CurrentRow = null;
        }

        public Row Current
        {
          get
          {
            if (m_CurrentRow == null)
              throw new ResultsStoreException("Reader not positioned on a row");

            return m_CurrentRow;
          }
        }

      object IEnumerator.Current
      {
        get { return Current; }
      }

      public bool MoveNext()
      {
        if (m_CurrentIndex >= m_RowCount)
        {
          m_CurrentRow = null;
          return false;
        }

        if (!SetPosition())
          return false;

        // m_Summary is read for each row, so changing Summary affects only the rows read after the
        // change.
        m_CurrentRow = Reader.GetRow(m_Reader, m_ValuesCount, m_CurrentIndex, m_CurrentOffset, m_Pairs, m_Types, m_Summary);
        // Recording the position after each read lets rows stored back to back skip the seek; for
        // example, if row 0 ends at 120 and row 1 has offset 120, no seek is done.
        m_CurrentOffset = m_Reader.BaseStream.Position;
        m_CurrentIndex++;

        return true;
      }

        private bool SetPosition()
        {
            Offset index = m_IndexOffsets[m_CurrentIndex];

            // A missing offset makes MoveNext return false but leaves m_CurrentRow holding the
            // previous row.
            if (index == null)
                return false;

            if (m_CurrentOffset != index.FileOffset) 
            {
                m_CurrentOffset = index.FileOffset;
                m_Stream.Seek(m_CurrentOffset, SeekOrigin.Begin);
            }

            return true;
        }

        public bool Summary
        {
          get { return m_Summary; }
          set { m_Summary = value; }
        }

      public void Dispose()
        {
            if (m_Stream != null)
                m_Stream.Close();

            if (m_Reader != null)
                m_Reader.Close();

            m_Stream = null;
            m_Reader = null;

            if (m_IndexOffsets != null)
                m_IndexOffsets.Dispose ();
        }
    }
}
