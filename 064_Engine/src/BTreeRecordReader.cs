/*
 * Reads the rows of one index from a backup by paging through its B-tree. The constructor turns
 * the index record's name bytes into 32-byte IndexEntry ranges and sums their lengths into
 * m_ToReach. The first GetNextRecordData call opens the tree, descending from the root through
 * level-2 pages to the first page below them. Later calls return that page's rows slot by slot,
 * then follow NextPage links. m_Page and m_RootPageHeader hold the page being read, and Reset
 * rewinds to the page saved in m_FirstPage. BackupPageCache is a separate, lazily created store of
 * byte buffers keyed by string.
 */
using System;

internal class BTreeRecordReader : RecordSource
{
	private BackupFileReader m_TFullBackup;

	private IndexRecord m_IndexRecord;

	private byte[] m_Page;
	private Int16 m_RowIndex;

	private PageHeader m_RootPageHeader;

	private IndexEntry[] m_IndexRanges;

	/// <summary>
	/// Sum of Length over the entries with nonzero Rows and non-negative Position; it is passed to
	/// ExtractRow when row 0 of each level-2 page is read.
	/// </summary>
	private int m_ToReach;

	/// <summary>
	/// ObjectPage of the first page reached below the level-2 pages. A Page of zero makes Reset
	/// rewind only the slot index.
	/// </summary>
	private PageId m_FirstPage;

	private BTreeRecordReader.BackupPageCache m_Cache;

	#region cache
	/// <summary>
	/// Holds at most 512 buffers. m_CacheIndex keeps their keys in rank order, with the newest
	/// addition at slot 0. When a new key arrives on a full cache, the key in the last slot is
	/// evicted.
	/// </summary>
	internal class BackupPageCache
	{
		private const int	c_CacheSize			= 512;

		private System.Collections.Hashtable m_Cache;
		private string[] m_CacheIndex;

		/// <summary>
		/// Static, so one lock serializes every cache instance.
		/// </summary>
		private static System.Object s_CacheLock = new System.Object();

		internal BackupPageCache()
		{
			m_Cache			= new System.Collections.Hashtable(c_CacheSize);
			m_CacheIndex	= new string[c_CacheSize];
		}

		internal void Add(string algo, byte[] buffer)
		{
			lock(s_CacheLock)
			{
				if(!m_Cache.Contains(algo))
				{
					if(m_Cache.Count >= c_CacheSize)
					{
						m_Cache.Remove(m_CacheIndex[c_CacheSize - 1]);
					}
					m_Cache.Add(algo, buffer);

					for(int i = m_Cache.Count - 1;i > 0;i--)
					{
						m_CacheIndex[i] = m_CacheIndex[i-1];
					}
					m_CacheIndex[0] = algo;
				}
			}
		}
		/// <summary>
		/// Returns null for an absent key and moves a found key one slot up. Keys A, B, C added in
		/// that order sit as C, B, A, and reading A leaves C, A, B.
		/// </summary>
		internal byte[] this[string algo] 
		{
			get
			{
				byte[] retbuf;

				lock(s_CacheLock)
				{
					retbuf = (byte[])m_Cache[algo];

					for(int i = 0; i < m_Cache.Count; i++)
					{
						if(m_CacheIndex[i] == algo)
						{
							if(i == 0)
							{
								break;
							}
							else
							{
								// move one position towards the top
								string temp;
								temp = m_CacheIndex[i];
								m_CacheIndex[i] = m_CacheIndex[i-1];
								m_CacheIndex[i-1] = temp;
								break;
							}
						}
					}
				}
				return retbuf;
			}
		} // this[]
	}

	#endregion

	internal BTreeRecordReader(BackupFileReader dbfullbackup, IndexRecord sirr)
	{
		m_TFullBackup = dbfullbackup;
		m_IndexRecord = sirr;

		m_RowIndex = 0;

		byte[] rootpage = sirr.IndexName;
		if(rootpage != null)
		{
			// Each entry is 32 bytes, so an IndexName of 100 bytes with Keys of 5 gives min(5, 3)
			// = 3 entries. A negative Keys is clamped to zero.
			int count = Math.Min((int)sirr.Keys, rootpage.Length / 32);
			if(count < 0)
			{
				count = 0;
			}
			m_IndexRanges = new IndexEntry[count];

			if(count > 0)
			unsafe {
				fixed(byte *pb = &rootpage[0]) 
				{
					for(int i = 0; i < count; i++)
					{
						IndexEntry entry = *(IndexEntry *)(pb + i * 32);
						m_IndexRanges[i] = entry;
						if(entry.Rows != 0 && entry.Position >= 0)
						{
							m_ToReach += entry.Length;
						}
					}
				}
			}
		}
	}

	internal BTreeRecordReader.BackupPageCache Cache
	{
		get
		{
			if(m_Cache == null)
			{
				m_Cache = new BTreeRecordReader.BackupPageCache();
			}
			return m_Cache;
		}
	}

	/// <summary>
	/// Reads the details of the next record in this index
	/// </summary>
	/// <returns>The next record, or null when there are no more</returns>
	internal override RecordSource.RecordData GetNextRecordData()
	{
		// Null only when the index record has no name bytes, and then every call returns null.
		if(m_IndexRanges == null)
		{
			return null;
		}

		if(m_Page == null)
		{
			return OpenBTree();
		}

		// process records
		if(m_RowIndex < m_RootPageHeader.SlotCount) 
		{
			return new RecordSource.RecordData(m_TFullBackup.GetPageRow(m_Page, m_RowIndex++), new RowId(m_RootPageHeader.ObjectPage.Page, m_RootPageHeader.ObjectPage.File, m_RowIndex));
		} 
		else 
		{
			// A null NextPage ends the enumeration. Otherwise the next page replaces the current
			// one in m_Page, and the method recurses with slot 0.
			if(PageId.IsEqual(m_RootPageHeader.NextPage, PageId.Null))
			{
				return null;
			}
			else
			{
				if(m_TFullBackup.TryReadPage(m_RootPageHeader.NextPage.File, m_RootPageHeader.NextPage.Page, m_Page))
				{
					unsafe
					{
						fixed(byte *pb = &m_Page[0])
						{
							m_RootPageHeader = *(PageHeader *)pb;
						}
					}
				}
				else
				{
					return null;
				}
			}
			// Reset m_RowIndex
			m_RowIndex = 0;
			// now recurse to get the next record
			return GetNextRecordData();
		}
	}

	private RecordSource.RecordData OpenBTree()
	{
		PageId rootPage = m_IndexRecord.RootPageId;

		m_Page = new byte[8192];

		if(m_TFullBackup.TryReadPage(rootPage.File, rootPage.Page, m_Page))
		{
			unsafe
			{
				fixed(byte *pb = &m_Page[0])
				{
					m_RootPageHeader = *(PageHeader *)pb;
				}
			}

			// Each level-2 page names its child through the PageId read from row 0 at IndexOffset
			// - 6, and the child is read into the same buffer. With IndexOffset 10 the id is read
			// from bytes 4 to 9, so the row must be at least 10 bytes long.
			while(m_RootPageHeader.Level == 2)
			{
				byte[] rootpageds6 = m_TFullBackup.ExtractRow(m_Page, 0, m_ToReach);
				if(rootpageds6 == null)
				{
					return null;
				}

				int dataoffset = m_RootPageHeader.IndexOffset - 6;

				if(dataoffset < 0 || (dataoffset + 6) > rootpageds6.Length)
				{
					return null;
				}
				PageId nextpage;

				unsafe {
					fixed (byte* pbdata = &rootpageds6[0])
					{
						nextpage = *(PageId*)(pbdata + dataoffset);
					}
				}

				if(PageId.IsEqual(nextpage, PageId.Null))
				{
					return null;
				}

				ZalriLio.LogRescue.Engine.LogEngine.OutputToImmediate(string.Format("TRecBTree - Moving down the index tree to the first child {0}", nextpage));

				if(m_TFullBackup.TryReadPage(nextpage.File, nextpage.Page, m_Page))
				{
					unsafe 
					{
						fixed(byte *pb = &m_Page[0])
						{
							m_RootPageHeader = *(PageHeader *)pb;
						}
					}
				}
				else
				{
					return null;
				}
			}

			m_FirstPage = m_RootPageHeader.ObjectPage;
			m_RowIndex = 0;
			return GetNextRecordData();
		}
		else
		{
			return null;
		}
	}

	internal override void Reset()
	{
		// Reset to the first record
		if(m_TFullBackup != null)
		{
			// A Page of zero, as before OpenBTree sets m_FirstPage, only rewinds the slot index.
			// Otherwise the saved page is read back into m_Page, and its header replaces the
			// current one.
			if(m_FirstPage.Page == 0)
			{
				m_RowIndex = 0;
				return;
			}
			else
			{
				if(m_TFullBackup.TryReadPage(m_FirstPage.File, m_FirstPage.Page, m_Page))
				{
					unsafe
					{
						fixed(byte *pb = &m_Page[0])
						{
							m_RootPageHeader = *(PageHeader *)pb;
						}
					}
				}
				else
				{
					throw new ZalriLio.LogRescue.Engine.EngineException("Unable to access backup page during recovery!");
				}
			}
		}
		m_RowIndex = 0;
	}
}
