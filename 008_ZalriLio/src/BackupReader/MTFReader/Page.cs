using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader
{
    /// <summary>
    /// Base for all 8 KB database pages; the header is parsed from fixed byte offsets.
    /// </summary>
    abstract class Page
    {
        protected PageHeader m_Header;
        protected AllocUnitID m_auID;
        public const int PAGE_SIZE = 8192;
        protected const int SLOT_0 = 8190; // this is the width of the offset pointer
        protected const int TAG_A = 0;
        protected const int TAG_B = 1;
        protected const int NULL_OFFSET = 2;

        protected Page()
        { }

        protected virtual void ParseHeader(byte[] bytes)
        {
            m_Header = ParseHeader(bytes, out m_auID);
        }

        public static PageHeader ParseHeaderOnly(Byte[] bytes)
        {
            AllocUnitID unusedAU;
            return ParseHeader(bytes, out unusedAU);
        }

        public static PageHeader ParseHeader(Byte[] bytes, out AllocUnitID auID)
        {
            var pageHeader = new PageHeader();

            pageHeader.m_PageId = new PageAndFileID(bytes, 32);
            pageHeader.m_NextPage = new PageAndFileID(bytes, 16);
            pageHeader.m_PrevPage = new PageAndFileID(bytes, 8);
            pageHeader.m_ObjId = BitConverter.ToUInt32(bytes, 24);

            pageHeader.m_Type = bytes[1]; // 1 = data 2 = index
            pageHeader.m_Level = bytes[3];

            pageHeader.m_IndexId = BitConverter.ToUInt16(bytes, 6); // 0= heap, 1 = clustered, >1 nconclust
            pageHeader.m_TypeFlagBits = bytes[2];
            pageHeader.m_FlagBits = BitConverter.ToUInt16(bytes, 4);

            // Index id 255 is reported as 1, so the allocation unit id treats such pages as
            // clustered.
            if (pageHeader.m_IndexId == 255)
            {
                pageHeader.m_IndexId = 1; // pretend to be clustered
            }

            pageHeader.m_SlotCnt = BitConverter.ToUInt16(bytes, 22);
            pageHeader.m_FixedLength = BitConverter.ToUInt16(bytes, 14);
            pageHeader.m_FreeData = BitConverter.ToUInt16(bytes, 30);

            auID = new AllocUnitID(pageHeader.m_IndexId, pageHeader.m_ObjId);

            return pageHeader;
        }
    }

    /// <summary>
    /// This class provides methods to look for the page allocation byte map entry in a PFS Page.
    /// </summary>
    sealed class PFSPage : Page
    {
        private byte[] m_Bytes;

        private uint m_FirstPageID;

        public const uint PFS_INTERVAL = 8088; // the number of pages mapped by each PFS page.

        private const int BYTEMAP_START = 100; // where the bytemap starts in the body of the page.

        private const int GHOST_BIT = 8;
        private const int IAM_BIT = 16;
        private const int MIXED_BIT = 32;
        private const int ALLOCATED_BIT = 64;

        public PFSPage(byte[] bytes)
        {
            ParseHeader(bytes);

            // copy the bytes over as we're holding onto this thing for a while...
            m_Bytes = new byte[8192];
            Buffer.BlockCopy(bytes, 0, m_Bytes, 0, m_Bytes.Length);

            // grab the start page id the first PFS page maps the page ID 1->PFS_INTERVAL-1, so the first page (0-PFS_INTERVAL-1) is special...
            m_FirstPageID = m_Header.m_PageId.PageID;
            // The first PFS page sits on page 1 but maps from page 0, so its base is set back to
            // 0, keeping the byte index equal to the page id.
            if (m_FirstPageID == 1)
            {
                m_FirstPageID = 0;
            }
        }

        public bool IsPageAllocated(PageAndFileID pfid)
        {
            return ((GetEntryForPage(pfid) & ALLOCATED_BIT) > 0);
        }

        /// <summary>
        /// decode the PFS flags for a given PFS byte.
        /// </summary>
        /// <param name="pfid">PFS for the page</param>
        /// <returns>the PFS flag byte.</returns>
        private byte GetEntryForPage(PageAndFileID pfid)
        {
            if (pfid.FileID != m_Header.m_PageId.FileID || pfid.PageID < m_FirstPageID || pfid.PageID > m_FirstPageID + PFS_INTERVAL)
            {
                throw new ArgumentException(string.Format("Page {0} isn't mapped by PFS map on page {1}", pfid, m_Header.m_PageId));
            }

            // e.g. page 8100 under the PFS page at 8088 reads byte 100 + 12 = 112.
            return m_Bytes[BYTEMAP_START + (int)(pfid.PageID - m_FirstPageID)];
        }

        public ushort FileID
        {
            get { return m_Header.m_PageId.FileID; }
        }

        public uint FirstPageID
        {
            get { return m_FirstPageID; }
        }

        public uint LastPageID
        {
            get { return m_FirstPageID + PFS_INTERVAL - 1; }
        }

        /// <summary>
        /// The strict lower bound makes the PFS page's own first page count as not mapped, so a
        /// request for it reloads the PFS page.
        /// </summary>
        public bool IsMapped(PageAndFileID pfid)
        {
            return ((FileID == pfid.FileID) && FirstPageID < pfid.PageID && !(LastPageID < pfid.PageID));
        }
    }

    /// <summary>
    /// PFS provider, provides PFS pages for any page ID /file ID combo
    /// or null if one doesn't exist (shouldn't happen in a valid/empty DB!
    /// </summary>
    sealed class PFSProvider
    {
        PFSPage m_CurrentPage;
        IPageProvider m_PageProvider;

        public PFSProvider(IPageProvider pageProvider)
        {
            m_PageProvider = pageProvider;
        }

        /// <summary>
        /// get a PFS page for the specified page/file id.
        /// </summary>
        /// <param name="pfid">RowID's page/file id, any page in the file.</param>
        /// <returns>a cached PFS page.</returns>
        public PFSPage GetPFSPage(PageAndFileID pfid)
        {
            // Keeps only the last PFS page loaded, so requests that move back and forth between
            // intervals reload it each time.
            if (m_CurrentPage == null || !m_CurrentPage.IsMapped(pfid))
            {
                // Rounds down to the nearest multiple of the interval, e.g. page 9000 → PFS page
                // 8088.
                uint PFSPageId = PFSPage.PFS_INTERVAL * (pfid.PageID / PFSPage.PFS_INTERVAL);

                // the first PFS page lives on page 1 rather than page 0
                if (PFSPageId == 0)
                {
                    PFSPageId = 1;
                }

                var bytes = new byte[8192];
                if (!m_PageProvider.GetPage(new PageAndFileID(PFSPageId, pfid.FileID), bytes))
                {
                    throw new ArgumentException(string.Format("Unable to get PFS page for page ID {0}", pfid));
                }
                m_CurrentPage = new PFSPage(bytes);
            }
            return m_CurrentPage;
        }
    }

    /// <summary>
    /// This class returns rows from a given hobt (for a table or index). The class automatically 
    /// checks any forwarding stubs up to the actual row location. It also returns ghosted rows as
    /// NULL.
    /// </summary>
    sealed class RowProvider : RowProviderBase
    {
        private bool m_CareAboutAllocation;

        public RowProvider(IPageProvider pageProvider, bool careAboutAllocation)
            : base(pageProvider)
        {
            m_CareAboutAllocation = careAboutAllocation;
        }

        /// <summary>
        /// Only IAM page ownership is checked here; the PFS provider is passed to IAMPage to decide
        /// which pages count as allocated.
        /// </summary>
        public override IEnumerable<HobtRow> GetHobtRowsFromIAM(AllocUnitID auID, HobtSchema schema, IEnumerable<IHobtColumn> columns)
        {
            if (schema.Virtual)
            {
                throw new ApplicationException("HoBT " + auID + " is virtual - can't get rows");
            }

            if (schema.FirstIAM == PageAndFileID.NULL_PAGEANDFILE_ID)
            {
                yield break;
            }

            var bytes = new byte[8192];

            if (!m_PageProvider.GetPage(schema.FirstIAM, bytes))
            {
                throw new ApplicationException(string.Format("Unable to get IAM page {0} for HoBT {1}", schema.FirstIAM, auID));
            }
            var pfsProvider = new PFSProvider(m_PageProvider);
            var iamPage = new IAMPage(auID, bytes, pfsProvider);

            while (iamPage != null)
            {
                foreach (PageAndFileID pageAndFileID in iamPage.GetAllocatedPages())
                {
                    if (m_PageProvider.GetPage(pageAndFileID, bytes))
                    {
                        AllocUnitID pageValidId;
                        Page.ParseHeader(bytes, out pageValidId);

                        // When allocation is ignored, pages that now belong to another unit are
                        // read with this schema as well.
                        if ((pageValidId == auID) || !m_CareAboutAllocation)
                        {
                            // IAM pages are not always accurate, so the page must have the
                            // right current owner before its rows are trusted.
                            var page = new DataPage(bytes, schema, m_PageProvider);

                            if (page.IsDataPage)
                            {
                                foreach (HobtRow row in page.GetRows())
                                {
                                    yield return row;
                                }
                            }
                        }
                    }
                }

                PageAndFileID nextIAMPage = iamPage.NextPage;
                if (nextIAMPage != PageAndFileID.NULL_PAGEANDFILE_ID)
                {
                    if (!m_PageProvider.GetPage(nextIAMPage, bytes))
                    {
                        throw new ApplicationException(string.Format("Unable to get IAM page {0} for HoBT {1}", nextIAMPage, auID));
                    }
                    iamPage = new IAMPage(auID, bytes, pfsProvider);
                }
                else
                {
                    iamPage = null;
                }
            }
        }

        public override IEnumerable<IRow> GetTableRowsFromIAM(AllocUnitID auID, TableSchema schema, IEnumerable<IHobtColumn> columns)
        {
            if (schema.HobtSchemas.Length > 1)
            {
                throw new ApplicationException("Multiple partitions in schema for object ID " + auID.objectID + " - not supported in GetTableRowsFromIAM()");
            }

            HobtSchema hobtSchema = schema.HobtSchemas[0];
            foreach (HobtRow hobtRow in GetHobtRowsFromIAM(auID, hobtSchema, columns))
            {
                yield return new TableRow(schema, hobtRow);
            }
        }
    }

    /// <summary>
    /// Common base for row providers.
    /// </summary>
    abstract class RowProviderBase
    {
        protected IPageProvider m_PageProvider;

        public abstract IEnumerable<HobtRow> GetHobtRowsFromIAM(AllocUnitID auID, HobtSchema schema, IEnumerable<IHobtColumn> columns);

        public abstract IEnumerable<IRow> GetTableRowsFromIAM(AllocUnitID auID, TableSchema schema, IEnumerable<IHobtColumn> columns);

        protected RowProviderBase(IPageProvider pageProvider)
        {
            this.m_PageProvider = pageProvider;
        }

        /// <summary>
        /// gets a row from a given hobt schema, handling any forwarding stubs etc that may be there.
        /// </summary>
        /// <param name="rowID">the rowid.</param>
        /// <param name="schema">the hobt schema</param>
        /// <param name="columns">the columns required.</param>
        /// <returns>the row or null if there's a ghost at the slot given or the target data row.</returns>
        public HobtRow GetHobtRow(RowID rowID, HobtSchema schema, IEnumerable<IHobtColumn> columns)
        {
            // Records each slot visited, so a forwarding cycle ends with null instead of looping
            // forever.
            var visited = new List<RowID>();

            while (true)
            {
                // a forwarding chain that leads back to a row already seen has no data row
                foreach (RowID seen in visited)
                {
                    if (seen.PFID == rowID.PFID && seen.SlotID == rowID.SlotID)
                    {
                        return null;
                    }
                }
                visited.Add(rowID);

                // grab the page and decode the DataPage page header bytes
                var bytes = new byte[8192];

                // A fresh buffer is used for each hop, because the returned row may still refer to
                // the page bytes.
                m_PageProvider.GetPage(rowID.PFID, bytes);
                var page = new DataPage(bytes, schema, columns, m_PageProvider);

                // find slot for rowid in question and return a row object for it.
                HobtRow row = page.GetRow(rowID.SlotID);

                if (row.Ghost)
                {
                    return null;
                }

                if (row.ForwardingStub)
                {
                    // follow the forwarding stub to the actual row location
                    rowID = row.ForwardingTarget;
                }
                else
                {
                    return row;
                }
            }
        }
    }
}
