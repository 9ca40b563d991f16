/*
 * Enumerates the rows of a heap from a backup by walking allocation pages. The first phase reads
 * the page named by each of the eight run slots of the allocation page, skipping slots whose page
 * id is zero. The second phase scans extents 0 to 463 that IsExtentAllocated reports, reads each
 * one's eight pages and keeps only pages whose header Level is 1. It then follows the NextPage
 * chain of allocation pages. Each call returns one row and recurses past empty pages, keeping its
 * place in the run, extent and row counters. Reset walks PrevPage links back to the first
 * allocation page.
 */
using System;

internal class HeapRecordReader : RecordSource
{
	private BackupFileReader		m_TFullBackup;
	private AllocationPage			m_TPFSPageEnumerator;

	private byte[]			m_Page_Data;

	/// <summary>
	/// Run slot 0 to 7 being read, or -1 before the first slot or before the first page of an
	/// extent.
	/// </summary>
	private int				m_CurrentUniformExtentRun		= -1;
	/// <summary>
	/// Negative during the run-slot phase; in the extent phase it is the extent being scanned, 0 to
	/// 464.
	/// </summary>
	private int				m_CurrentMixedExtent			= -1;
	// Index into CurrentRun for processing entry in a particular Uniform or MixedExtent page
	private Int16			m_CurrentUniformExtentRunIndex	= -1;
	// Number of rows in the current page
	private int				m_HeapPagesCount				= 0;

	/// <summary>
	/// File of the loaded page's ObjectPage; together with m_UniformExtentPage it builds the RowId
	/// of each returned row.
	/// </summary>
	private UInt16			m_HeapIndex						= 0;
	private uint			m_UniformExtentPage				= 0;

	internal HeapRecordReader(BackupFileReader dbfullbackup, byte[] iamPage)
	{
		m_TFullBackup = dbfullbackup;

		// Parses the given allocation page; later pages of the chain replace this object as the
		// scan moves on.
		m_TPFSPageEnumerator = new AllocationPage(iamPage, dbfullbackup.GetDatabaseDatasetIdx());

		m_Page_Data = new byte[8192];
	}

	internal override RecordSource.RecordData GetNextRecordData()
	{
		if(m_CurrentMixedExtent < 0)
		{
			// -1 means no page is loaded, so the next run slot with a nonzero page id is found and
			// its page read.
			if(m_CurrentUniformExtentRunIndex == -1)
			{
				// initialise this run
				m_CurrentUniformExtentRun++;
				// Run slots with a zero page id are skipped; the scan stops after the eighth
				// run slot.
				while(m_CurrentUniformExtentRun < 8 && m_TPFSPageEnumerator.Runs.PageIDForRun(m_CurrentUniformExtentRun) == 0)
				{
					m_CurrentUniformExtentRun++;
				}

				// finished all runs
				if(m_CurrentUniformExtentRun >= 8)
				{
					m_CurrentMixedExtent			= 0;
					m_CurrentUniformExtentRun		= -1;
					m_CurrentUniformExtentRunIndex	= -1;
					m_HeapPagesCount				= 0;
					return GetNextRecordData();
				}
				else
				{
					// Read page in run
					if(m_TFullBackup.TryReadPage(m_TPFSPageEnumerator.Runs.PageIDForRun(m_CurrentUniformExtentRun), m_TPFSPageEnumerator.Runs[m_CurrentUniformExtentRun], m_Page_Data))
					{
						ZalriLio.LogRescue.Engine.LogEngine.OutputToImmediate(string.Format("TbRecFromHeap - Loading new mixed extent page {0}:{1}", m_TPFSPageEnumerator.Runs.PageIDForRun(m_CurrentUniformExtentRun), m_TPFSPageEnumerator.Runs[m_CurrentUniformExtentRun]));

						unsafe 
						{
							fixed(byte *pb = &m_Page_Data[0])
							{
								// Go get the number of rows from Page header.
								PageHeader tempPageHeader = *(PageHeader *)pb;
								m_HeapPagesCount =	tempPageHeader.SlotCount;
								m_UniformExtentPage = tempPageHeader.ObjectPage.Page;
								m_HeapIndex = tempPageHeader.ObjectPage.File;
							}
						}
					}
					else
					{
						throw new ZalriLio.LogRescue.Engine.EngineException("Unable to access backup page during recovery!");
					}
					m_CurrentUniformExtentRunIndex = 0;
					// An empty page leaves the index at 0. The recursive call then increments it,
					// finds it past SlotCount and moves to the next slot.
					if(m_CurrentUniformExtentRunIndex < m_HeapPagesCount)
					{
						byte[] ret = m_TFullBackup.GetPageRow(m_Page_Data, m_CurrentUniformExtentRunIndex);
						// A null row is returned as null, the same value that ends the
						// enumeration.
						if(ret == null)
						{
							return null;
						}
						else
						{
							return new RecordSource.RecordData(ret, new RowId(m_UniformExtentPage, m_HeapIndex, m_CurrentUniformExtentRunIndex));
						}
					}
					else
					{
						return GetNextRecordData();
					}
				}
			}
			else
			{
				// Advances within the loaded page. Past its last slot the counters reset, and the
				// recursion loads the next page.
				m_CurrentUniformExtentRunIndex++;
				if(m_CurrentUniformExtentRunIndex < m_HeapPagesCount)
				{
					byte[] ret = m_TFullBackup.GetPageRow(m_Page_Data, m_CurrentUniformExtentRunIndex);
					if(ret == null)
					{
						return null;
					}
					else
					{
						return new RecordSource.RecordData(ret, new RowId(m_UniformExtentPage, m_HeapIndex, m_CurrentUniformExtentRunIndex));
					}
				}
				else
				{
					m_CurrentUniformExtentRunIndex	= -1;
					m_HeapPagesCount				= 0;
					return GetNextRecordData();
				}
			}
		}
		else
		{
			if(m_CurrentUniformExtentRunIndex == -1)
			{
				// -1 means a new extent is starting. Otherwise the search is skipped and the scan
				// continues with the next page of the current extent.
				if(m_CurrentUniformExtentRun == -1)
				{
					#region find the next allocated extent in this allocation page
					while(m_CurrentMixedExtent < 464 && !m_TPFSPageEnumerator.IsExtentAllocated(m_CurrentMixedExtent))
					{
						m_CurrentMixedExtent++;
					}
					// 464 means no allocated extent remains on this allocation page.
					if(m_CurrentMixedExtent == 464)
					{
						// The next allocation page is loaded and its extents are scanned from zero.
						if(PageId.IsNotEqual(m_TPFSPageEnumerator.Header.NextPage, PageId.Null))
						{
							byte[] buffer = new byte[8192];
							if(m_TFullBackup.TryReadPage(m_TPFSPageEnumerator.Header.NextPage.File, m_TPFSPageEnumerator.Header.NextPage.Page, buffer))
							{
								m_TPFSPageEnumerator = new AllocationPage(buffer, m_TFullBackup.GetDatabaseDatasetIdx());
								m_CurrentMixedExtent = 0;
								return GetNextRecordData();
							}
							else
							{
								return null;
							}
						}
						else
						{
							// if there is no further allocation page, we are done!
							return null;
						}
					}
					#endregion
				}

				// Pages of an extent are numbered consecutively from PageIDOffset: extent 3, run 5
				// with a PageIDOffset of 100 reads page 100 + 3 * 8 + 5 = 129. Pages whose Level
				// is not 1 are passed over, and the next run is read.
				m_CurrentUniformExtentRun++;
				while(m_CurrentUniformExtentRun < 8)
				{
					if(!m_TFullBackup.TryReadPage(m_TPFSPageEnumerator.Runs.PageID, (uint)(m_TPFSPageEnumerator.Runs.PageIDOffset + m_CurrentMixedExtent * 8 + m_CurrentUniformExtentRun), m_Page_Data))
					{
						ZalriLio.LogRescue.Engine.LogEngine.OutputToImmediate(string.Format("TbRecFromHeap - Failed to load full database backup page {0}:{1}.", m_TPFSPageEnumerator.Runs.PageID, m_TPFSPageEnumerator.Runs.PageIDOffset + m_CurrentMixedExtent * 8 + m_CurrentUniformExtentRun, m_Page_Data));
						throw new ZalriLio.LogRescue.Engine.EngineException("Unable to access backup page during recovery!");
					}

					ZalriLio.LogRescue.Engine.LogEngine.OutputToImmediate(string.Format("TbRecFromHeap - Loading new uniform extent page {0}:{1}", m_TPFSPageEnumerator.Runs.PageID, m_TPFSPageEnumerator.Runs.PageIDOffset + m_CurrentMixedExtent * 8 + m_CurrentUniformExtentRun, m_Page_Data));

					unsafe 
					{
						fixed(byte *pb = &m_Page_Data[0])
						{
							// Go get the number of rows from Page header.
							PageHeader tempPageHeader = *(PageHeader *)pb;
							m_HeapPagesCount =	tempPageHeader.SlotCount;
							if(tempPageHeader.Level == 1)
							{
								m_UniformExtentPage = tempPageHeader.ObjectPage.Page;
								m_HeapIndex = tempPageHeader.ObjectPage.File;
								break;
							}
						}
					}
					m_CurrentUniformExtentRun++;
				}
				// None of the remaining pages had Level 1, so the scan moves to the next extent.
				if(m_CurrentUniformExtentRun >= 8)
				{
					// Progress to the next extent
					m_CurrentUniformExtentRun		= -1;
					m_CurrentUniformExtentRunIndex	= -1;
					m_HeapPagesCount				= 0;
					m_CurrentMixedExtent			+= 1;
					return GetNextRecordData();
				}

				m_CurrentUniformExtentRunIndex = 0;
				if(m_CurrentUniformExtentRunIndex < m_HeapPagesCount)
				{
					byte[] temp = m_TFullBackup.GetPageRow(m_Page_Data, m_CurrentUniformExtentRunIndex);
					if(temp == null)
					{
						return null;
					}
					else
					{
						return new RecordSource.RecordData(temp, new RowId(m_UniformExtentPage, m_HeapIndex, m_CurrentUniformExtentRunIndex));
					}
				}
				else
				{
					// Keeping the run value makes the next call resume at the following page of
					// the same extent.
					m_CurrentUniformExtentRunIndex = -1;
					m_HeapPagesCount = 0;
					return GetNextRecordData();
				}
			}
			else
			{
				m_CurrentUniformExtentRunIndex++;
				if(m_CurrentUniformExtentRunIndex < m_HeapPagesCount)
				{
					byte[] temp = m_TFullBackup.GetPageRow(m_Page_Data, m_CurrentUniformExtentRunIndex);

					if(temp == null)
					{
						return null;
					}
					else
					{
						return new RecordSource.RecordData(temp, new RowId(m_UniformExtentPage, m_HeapIndex, m_CurrentUniformExtentRunIndex));
					}
				}
				else
				{
					m_CurrentUniformExtentRunIndex = -1;
					m_HeapPagesCount = 0;
					return GetNextRecordData();
				}
			}
		}
	}

	internal override void Reset()
	{
		if(m_TFullBackup != null)
		{
			byte[] buffer = new byte[8192];

			// Follows PrevPage links until reaching a page whose PrevPage.Page is zero, taken as
			// the first allocation page. The loop also stops on a failed read, which the check
			// below turns into an exception.
			while(m_TPFSPageEnumerator != null && m_TPFSPageEnumerator.Header.PrevPage.Page != 0 && m_TFullBackup.TryReadPage(m_TPFSPageEnumerator.Header.PrevPage.File, m_TPFSPageEnumerator.Header.PrevPage.Page, buffer))
			{
				m_TPFSPageEnumerator = new AllocationPage(buffer, m_TFullBackup.GetDatabaseDatasetIdx());
			}
			if(m_TPFSPageEnumerator == null || m_TPFSPageEnumerator.Header.PrevPage.Page != 0)
			{
				throw new ZalriLio.LogRescue.Engine.EngineException("Unable to access backup page during recovery!");
			}
		}
		// Setting the extent back to -1 restarts the run-slot phase on the first allocation page.
		m_CurrentUniformExtentRun		= -1;
		m_CurrentMixedExtent			= -1;
		// Index into CurrentRun for processing entry in a particular Uniform or MixedExtent page
		m_CurrentUniformExtentRunIndex	= -1;
		m_HeapPagesCount				= 0;
	}
}
