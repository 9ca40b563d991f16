/*
 * Reads one page's byte buffer into row positions and parses rows lazily, only when the header
 * type is 1. The constructor parses the header, and for type 1 it reads the slot array and any
 * page compression info. GetRow builds each row on first request and caches only non-ghost rows
 * that parse. GetRows filters out null rows and forwarding stubs. FindIndexKey searches the cached
 * list of non-ghost slots by interpolating between the comparison results at its two ends.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using ZalriLio.BackupReader;
using ZalriLio.BackupReader.MTFReader;
using ZalriLio.LogRescue.Engine.DBInternals;
namespace ZalriLio.BackupReader.MTFReader
{
    internal sealed class DataPage : HobtPage
    {
        private HobtRow[] m_Rows;
        private int[] m_RowOffsets;
        private readonly bool m_IsDataPage;
        private readonly HobtSchema m_Schema;
        private readonly IPageProvider m_PageProvider;
        private PageCompressionInfo m_PageCompressionInfo;
        private SHobtRow[] m_SHRows;
        private readonly byte[] m_Bytes;
		
		public DataPage(Byte[] bytes, HobtSchema schema, IPageProvider pageProvider) : this(bytes, schema, null, pageProvider) { }
		public DataPage(Byte[] bytes, HobtSchema schema, IEnumerable<IHobtColumn> columns, IPageProvider pageProvider)
        {
            ParseHeader(bytes);
			m_PageProvider = pageProvider;
			
			// Bytes, schema and slot offsets are kept only for type 1 pages, so the row members
			// need IsDataPage to be true.
			if (this.m_Header.m_Type == 0x1)
			{
				m_Bytes = bytes;
				m_Schema = schema;
				
				ParseSlotArray();
				
				m_IsDataPage = true;
			}
        }

        public Boolean IsDataPage
        {
            get
            {
                return (m_IsDataPage);
            }
        }

        private void ParseSlotArray()
        {
            var bytes = m_Bytes;
            var slotCnt = m_Header.m_SlotCnt;

            m_Rows = new HobtRow[slotCnt];
            // One extra entry holds the free-data offset as an end marker, which is why SlotCount
            // is the length minus one; with zero slots that entry stays 0 and SlotCount is 0.
            m_RowOffsets = new Int32[slotCnt + 1];
			
			// The slot array runs backwards from the end of the page, two bytes per slot: on an
			// 8192-byte page slot 0 is at 8190 and slot 1 at 8188.
			var firstSlotOffset = bytes.Length - 2;
			for (var sloti = 0; sloti < slotCnt; sloti++)
            {
				var rowOffset = BitConverter.ToUInt16(bytes, firstSlotOffset - (sloti * 2));
				m_RowOffsets[sloti] = rowOffset;
            }
			
			if (slotCnt > 0)
            {
                m_RowOffsets[slotCnt] = m_Header.m_FreeData;
            }
            
            // Header flag bit 0x80 marks a compressed page, and its compression info is read
            // starting at byte 0x60 so that rows can be decoded with it.
            if ((m_Header.m_TypeFlagBits & 0x80) > 0)
            {
                m_PageCompressionInfo = new PageCompressionInfo(m_Schema, bytes, 0x60, m_PageProvider);
            }
        }

        public IEnumerable<HobtRow> GetRows()
        {
            for (var slotID = 0; slotID < SlotCount; slotID++)
            {
                var row = GetRow(slotID);
                if ((row != null) && (!row.ForwardingStub))
                {
                    yield return row;
                }
            }
        }
        public HobtRow GetRow(Int32 slotID)
        {
            if (m_Rows[slotID] == null)
            {
                // An offset of 0 marks an empty slot, which yields null and is not cached.
                if (m_RowOffsets[slotID] == 0)
                {
                    return null;
                }

                try
                {
                    var row = new HobtRow(new RowID(m_Header.m_PageId, (UInt16)slotID),
							m_PageCompressionInfo, m_Schema, m_Bytes, m_RowOffsets[slotID], m_PageProvider);

				// Ghost rows are not cached, so each call rebuilds them and returns null; a row
				// whose parse throws BackupReaderException also yields null.
				if (!row.Ghost)
				{
				    m_Rows[slotID] = row;
				}
			}
			catch (ZalriLio.BackupReader.BackupReaderException)
			{
				// Bad row
				m_Rows[slotID] = null;
			}
            }

            return m_Rows[slotID];
        }

        public Int32 SlotCount
        {
            get
            {
                return (m_RowOffsets.Length - 1);
            }
        }
        /// <summary>
        /// A data page is itself a leaf, so it yields only its own page id.
        /// </summary>
        public override IEnumerable<PageAndFileID> GetClusteredLeafPages()
        {
            yield return m_Header.m_PageId;
        }
        /// <summary>
        /// Holds a page and slot so that the row is parsed only when GetRow is called and then
        /// comes from the page's cache.
        /// </summary>
        internal class SHobtRow
        {
            readonly DataPage m_dp;
            readonly int m_slotID;
            internal SHobtRow(DataPage dp, int slotID)
            {
                this.m_dp = dp; this.m_slotID = slotID;
            }
            internal HobtRow GetRow()
            {
                return m_dp.GetRow(m_slotID);
            }
        }

        /// <summary>
        /// Built once and cached, this keeps the slot order but drops slots whose bytes
        /// HobtRow.IsGhostRow reports as ghosts.
        /// </summary>
        SHobtRow[] GetRowsWithNullsOmmitted()
        {
            if (m_SHRows == null)
            {
                var list = new List<SHobtRow>(this.SlotCount);
                for (int i = 0; i < this.SlotCount; i++)
                {
                    if  (!HobtRow.IsGhostRow(
                                this.m_Bytes, this.m_RowOffsets[i]  
                        ))
                    {
                        list.Add(new SHobtRow(this, i));
                    }
                }

                m_SHRows = list.ToArray();
            }
            return m_SHRows;
        }
        /// <summary>
        /// Reads srows[0] straight away, so the page needs at least one non-ghost slot.
        /// </summary>
        public override HobtRow FindIndexKey(IndexKey key, HobtSchema hobtSchema, TableSchema tableSchema, IndexPageCache cache)
        {

            var srows = GetRowsWithNullsOmmitted();
            var lowIndex = 0;
            var lcmp = key.CompareTo(new TableRow(tableSchema, srows[lowIndex].GetRow()));
            var highIndex = srows.Length - 1;
            var hcmp = key.CompareTo(new TableRow(tableSchema, srows[highIndex].GetRow()));

            //is key out of bounds?
            if (lcmp < 0 || hcmp > 0)
            {
                return null;
            }
            // An exact match at the top is returned here because the loop divides by hcmp, which
            // must not be zero.
            if (hcmp == 0)
            {
                return srows[highIndex].GetRow();
            }

            //use a bit of maths to guess where the key might be, 
            //then reduce our search boundaries appropriately until 
            //we home in on it

            HobtRow ifound = null;
            int sosafe = 0;
            // The window shrinks until a probe matches or lowIndex meets highIndex, and null is
            // returned when the key is absent.
            while (ifound == null && lowIndex < highIndex) 
            {
                Trace.Assert((sosafe++ < 1000), "Seem to have hit infinite loop in key comparison?");

                // Inside the window lcmp is positive and hcmp negative, so the fraction is
                // positive. With low 0, high 10, lcmp 1 and hcmp -3 the fraction is 1/3 and the
                // probe is floor((10/3 + 0) / (4/3)) = 2, nearer the end the key compared closer
                // to.
                float lhFraction = -(float)lcmp / hcmp;  //relative size of greater segment
                int keyIndex = (int)Math.Floor(
                                ((float)lhFraction * highIndex + lowIndex)
                                / (1 + lhFraction));  
            
                var row = srows[keyIndex].GetRow();
                var cmp = key.CompareTo(new TableRow(tableSchema, row));
                if (cmp == 0)
                {
                    ifound = row;
                }
                else if (cmp > 0)
                {
                    lowIndex = keyIndex + 1; //don't need to recheck
                    lcmp = cmp;
                }
                else
                {
                    highIndex = keyIndex; //don't need to recheck
                    hcmp = cmp;
                }
            }
           
            return ifound;
        }
    }
}
