/*
 * Reads one allocation map page and yields the pages it marks as allocated. Candidates come from
 * two places: up to 8 single-page slots in the record at slot 0, then an extent bitmap whose
 * record offset is read from byte 8188. Every candidate is checked against its PFS page before it
 * is yielded. Both sources are lazy iterators run in sequence, and the bitmap pass depends on
 * m_StartPage, which the single-page pass sets.
 */
using System;
using System.Collections.Generic;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader
{
    internal sealed class IAMPage : Page
    {
        byte[] m_Bytes;
        PageAndFileID m_StartPage;
        PFSProvider m_PFSProvider;

        const int HEADER_NULL_OFFSET_VALUE = 94;

        public const int BITMAP_NULL_OFFSET_VALUES = 7992;

        const int BITMAP_LENGTH = 7988;
        public const int SEQUENCE_NUMBER = 4;
        public const int OBJECT_ID = 32;
        public const int INDEX_ID = 36;
        public const int SINGLE_PAGE_COUNT = 38;
        public const int START_PAGE = 40;
        public const int MIXED_PAGE_ARRAY = 46;

        public IAMPage(AllocUnitID auID, byte[] bytes, PFSProvider pfsProvider)
        {
            ParseHeader(bytes);
            // Only the first PAGE_SIZE bytes are kept, so the input must be at least that long.
            m_Bytes = new byte[PAGE_SIZE];
            Buffer.BlockCopy(bytes, 0, m_Bytes, 0, m_Bytes.Length);
            m_PFSProvider = pfsProvider;
        }

        public IEnumerable<PageAndFileID> GetAllocatedPages()
        {
            int iOffset = BitConverter.ToUInt16(m_Bytes, SLOT_0);

            int bitmapRowPointer = BitConverter.ToUInt16(m_Bytes, 8188);
       
            // The single-page pass must run first because it assigns m_StartPage; because this
            // method runs the two iterators one after the other, that order holds.
            foreach (PageAndFileID pfid in GetSinglePageAllocations(m_Bytes, iOffset))
            {
                // Check to make sure it really is allocated, as these can be stale.
                if(m_PFSProvider.GetPFSPage(pfid).IsPageAllocated(pfid))
                {
                    yield return pfid;
                }
            }

            foreach (PageAndFileID pfid in GetExtentBitmapAllocations(m_Bytes, bitmapRowPointer))
            {
                // Check to make sure it really is allocated, as these can be stale.
                if (m_PFSProvider.GetPFSPage(pfid).IsPageAllocated(pfid))
                {
                    yield return pfid;
                }
            }
        }

        private IEnumerable<PageAndFileID> GetSinglePageAllocations(byte[] bytes, int offset)
        {
            /*
             * Single page count starts at byte 38 of the record at the start of
             * the page. The next 8 groups of 6 bytes are the page IDs.
             */
            // Get the single page count...
            _ = bytes[SINGLE_PAGE_COUNT + offset];

            // The extent bitmap pass adds its page offsets to this start page, so it must be read
            // before that pass begins.
            m_StartPage = new PageAndFileID(bytes, START_PAGE + offset);
            // Slot i is the 6-byte page ID at MIXED_PAGE_ARRAY + 6*i past the record start; null
            // IDs are skipped, so 0 to 8 pages come out.
            for (int i = 0; i < 8; i++)
            {
                PageAndFileID pfid = new PageAndFileID(bytes, MIXED_PAGE_ARRAY + (i * 6) + offset);
                if (pfid != PageAndFileID.NULL_PAGEANDFILE_ID)
                {
                    yield return pfid;
                }
            }
        }

        private IEnumerable<PageAndFileID> GetExtentBitmapAllocations(byte[] bytes, int offset)
        {
            // 4 bytes to get to the first bitmap.
            for (int bitmapByte = offset + 4; bitmapByte < offset + 4 + BITMAP_LENGTH; bitmapByte++)
            {
                // A zero byte means none of its 8 extents is allocated, so it is skipped without
                // testing bits.
                if (bytes[bitmapByte] > 0)
                {
                    // Found one!
                    
                    /*
                     * Mapping extents:
                     * 
                     * | ext | pg0 |
                     * ---------------
                     * |  0  |  0  |
                     * |  0  |  8  | 
                     * |  0  |  16 |    
                     * | ...  ...
                     * |  0  |  56 |
                     * |  1  |  64 |
                     */
                     

                    for (int bit = 0; bit < 8; bit++)
                    {
                        // Each set bit is one extent of 8 consecutive pages, and the byte index
                        // counts 8 extents (64 pages).
                        if ((bytes[bitmapByte] & (1 << bit)) > 0)
                        {
                            // Page = start + i + bit*8 + byteIndex*64; e.g. byte index 2, bit 3, i
                            // 5 gives start + 5 + 24 + 128 = start + 157, with the sum truncated
                            // to uint.
                            for (int i = 0; i < 8; i++)
                            {
                                // Work out the page ID
                                yield return
                                    new PageAndFileID(
                                        (uint)((ulong)m_StartPage.PageID + 
                                            (uint) (i + bit * 8 + (bitmapByte - (offset + 4)) * 64)), 
                                            m_StartPage.FileID);
                            }
                        }
                    }
                }
            }
        }


        public PageAndFileID NextPage
        {
            get { return m_Header.m_NextPage; }
        }

    }
}
