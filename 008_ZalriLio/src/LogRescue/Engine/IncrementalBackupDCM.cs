/*
 * Indexes one device of an incremental backup so its pages can be read back. PopulateDCMs reads
 * the first page header of every 64 KiB extent, sets that extent's bit in a per-file bitmap and
 * records where the extent lies. GetPage serves a page only when its extent's bit is set and the
 * header of the page it reads names the requested page. PopulateDCMs must run before GetPage can
 * return anything.
 */
using System;
using System.Collections.Generic;
using ZalriLio.BackupReader;
using ZalriLio.LogRescue.Engine.DBInternals;
using ZalriLio.LogRescue.Engine.DBFullBackup;
using ZalriLio.LogRescue.Engine.MTF;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.LogRescue.Engine
{
	internal class IncrementalBackupDCM
	{
		private DatabaseBackup m_Backup;

		private ICancellable m_ICancellable;

		private Dictionary<PageAndFileID, ExtentAddress> m_ExtentMap;

		/// <summary>
		/// Holds one bitmap per file ID; file IDs of 255 and above are neither recorded nor served.
		/// </summary>
		private DCM[] m_DCMs = new DCM[255];

		internal IncrementalBackupDCM(DatabaseBackup backup)
		{
			m_Backup = backup;
		}

		internal void PopulateDCMs(ICancellable cancellable, ref bool cancelled)
		{
			m_ICancellable = cancellable;
			if (m_Backup != null)
			{
				PopulateDCMs(m_Backup, ref cancelled);
			}
		}

		/// <summary>
		/// For page 21 of file 1, this checks extent bit 2 and looks up the extent starting at page
		/// 16, since the mask clears the low three bits. It then reads 8192 bytes at the region's
		/// offset plus the extent's offset plus 5 * 8192. After torn bits are restored, a header
		/// naming another page makes it return false.
		/// </summary>
		internal unsafe bool GetPage(ushort fileID, uint pageNumber, byte[] targetArray)
		{
			if (fileID >= m_DCMs.Length)
			{
				return false;
			}
			DCM dcm = m_DCMs[fileID];
			if (dcm == null)
			{
                return false;
            }
            if (dcm[(int)(pageNumber / 8)])
            {
                PageAndFileID key = new PageAndFileID((pageNumber & 4294967288u), fileID);
                if (m_ExtentMap == null || !m_ExtentMap.TryGetValue(key, out ExtentAddress extentAddress))
                {
                    return false;
                }
                int extentIndex = extentAddress.ExtentIndex;
                long offset = extentAddress.Offset;
                offset += pageNumber % 8 * 8192;
                if (m_Backup.PhysicalBackupFile.Read(m_Backup.FullBackupExtents[extentIndex].Offset + offset, targetArray, 8192) == 8192)
                {
                    FullDatabaseBackupInstance.GetRidOfTornBits(targetArray);
                    fixed (byte* array = targetArray)
                    {
                        PageHeader pageHeader = *(PageHeader*) array;
                        if (pageHeader.m_PageId.FileID != fileID || pageHeader.m_PageId.PageID != pageNumber)
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The percentage is computed from extent numbers within the current region, so it restarts
        /// for each region. It is reported at most once per 512 extents and only when it changed. A
        /// cancel stops the inner loop, and the method throws once the current region ends.
        /// </summary>
        private unsafe void PopulateDCMs(DatabaseBackup backup, ref bool canceled)
		{
			int lastPercentage = 0;
			if (backup == null)
			{
				LogEngine.DebugLog("Incremental backup - The backup to be processed does not exist!");
				return;
			}
			long totalSize = 0L;
			for (int i = 0; i < backup.FullBackupExtents.Count; i++)
            {
                FullBackupExtent extent = backup.FullBackupExtents[i];
                totalSize += extent.Size;
            }
            // Reserves one slot per 4096 bytes of region data, which is more than the one entry
            // per 64 KiB extent the scan can add.
            m_ExtentMap = new Dictionary<PageAndFileID, ExtentAddress>((int)(totalSize / 4096));
            byte[] headerBuffer = new byte[64];
			for (int i = 0; i < backup.FullBackupExtents.Count; i++)
			{
				FullBackupExtent fullBackupExtent = backup.FullBackupExtents[i];
                // Integer division drops a trailing partial extent: a 200,000-byte region gives 3
                // extents.
                uint extentCount = (uint)(fullBackupExtent.Size / 65536);
                ZalriLio.BackupReader.Logger.Default.Log("Populating extent {0}, size {1} extents", new object[2]
				{
					i,
                    extentCount
				});
				for (long extentNumber = 0L; extentNumber < extentCount && !canceled; extentNumber++)
				{
					if (backup.PhysicalBackupFile.Read(fullBackupExtent.Offset + extentNumber * 65536, headerBuffer, 64) == 64)
					{
						fixed (byte* ptr = headerBuffer)
						{
							PageHeader pageHeader = *(PageHeader*)ptr;
							PageAndFileID pageId = pageHeader.m_PageId;
							if (pageId.FileID != 0 && pageId.FileID < m_DCMs.Length && pageHeader.m_Type < 100)
							{
								if (m_DCMs[pageId.FileID] == null)
								{
									m_DCMs[pageId.FileID] = new DCM(pageId.FileID);
								}
								m_DCMs[pageId.FileID][(int)(pageId.PageID / 8u)] = true;
								long offset = extentNumber * 65536;
								// Stores the region index and the extent's offset within that
								// region. GetPage adds the region's own offset back when reading.
								ExtentAddress value = new ExtentAddress(i, offset);
								m_ExtentMap[pageId] = value;
							}
						}
					}
					if (m_ICancellable != null && m_ICancellable.Status != null && extentNumber % 512 == 0L)
					{
                        int percentage = (int)((extentNumber * 100) / (long)extentCount);
                        if (lastPercentage != percentage)
						{
                            m_ICancellable.Status(m_ICancellable, new StatusEventArgs(null, percentage));
                            lastPercentage = percentage;
						}
					}
				}
				if (canceled)
				{
					throw new OperationCanceledException();
				}
			}
		}

		/// <summary>
		/// A bitmap with one bit per extent (page number / 8). It starts at 8000 bytes, which
		/// covers 64,000 extents.
		/// </summary>
		private class DCM
		{
			internal ushort m_FileID;

			internal byte[] m_DCM = new byte[8000];

			internal DCM(ushort fileID)
			{
				m_FileID = fileID;
			}

			internal bool this[int index]
			{
				get
				{
					// Indexes outside the bitmap read as unset instead of throwing.
					if (index < 0 || index / 8 >= m_DCM.Length)
					{
						return false;
					}
					return (m_DCM[index / 8] & 1 << index % 8) != 0;
				}
				set
				{
					if (index / 8 >= m_DCM.Length)
					{
						// Grows in whole 8000-byte steps: index 70,000 needs byte 8750, so the
						// array becomes 16,000 bytes.
						byte[] array = new byte[(index / 8 / 8000 + 1) * 8000];
						Array.Copy(m_DCM, array, m_DCM.Length);
						m_DCM = array;
					}
					if (value)
					{
                        m_DCM[index / 8] = (byte)(m_DCM[index / 8] | (1 << index % 8));
						return;
					}
					m_DCM[index / 8] = (byte)(m_DCM[index / 8] & ~(1 << index % 8));
				}
			}
		}
	}
}
