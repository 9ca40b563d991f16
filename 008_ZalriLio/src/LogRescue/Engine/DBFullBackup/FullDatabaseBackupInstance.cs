/*
 * Serves 8 KiB pages from a full backup, optionally layered with an incremental backup, to readers
 * that ask by page and file ID. One of the two initializers scans the backup and any RAID
 * dependents. It reads only the header of the first page in each 64 KiB extent and records where
 * that extent lives in m_ExtentMap. SetIncrementalBackup builds a change map for each device.
 * GetPage then looks in a small page cache, then the incremental backup, then the full backup, and
 * it restores torn bits and checks the page header before caching the page. GetPage returns false
 * until an initializer has built the extent map.
 */
using System;
using System.Collections.Generic;
using ZalriLio.LogRescue.Engine.MTF;
using ZalriLio.LogRescue.Engine.DBInternals;
using ZalriLio.BackupReader;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.BackupReader.Collation;
using ZalriLio.BackupReader.LogRescue.MTF;

namespace ZalriLio.LogRescue.Engine.DBFullBackup
{
	internal class FullDatabaseBackupInstance : ZalriLio.BackupReader.IPageProvider, IDisposable
	{
        /// <summary>
        /// Locates one extent by two things: the backup file it was read from (the master or a RAID
        /// dependent) and the absolute offset of its first page in that file.
        /// </summary>
        public class ExtentAddress
		{
			public DatabaseBackup m_DatabaseBackup;

			public long m_Offset;

			public ExtentAddress(DatabaseBackup dbBackup,
				long offset)
			{
				m_DatabaseBackup = dbBackup;
				m_Offset = offset;
			}
        }

        public FullDatabaseBackupInstance(DatabaseBackup dbBackupInstance)
		{
			MasterDatabaseBackup = dbBackupInstance;
		}

		/// <summary>
		/// Scans every RAID dependent of the master in full. The loop runs m_DeviceCount - 1 times
		/// because the master itself counts as one device, and all scans write into the same
		/// m_ExtentMap.
		/// </summary>
		private void DoRaidWork(BackupProgressTracker tracker, ICancellable cancellable, ref bool cancelled)
		{
			if (MasterDatabaseBackup.IsRaided)
			{
				for (int i = 0; i < MasterDatabaseBackup.RAIDInformation.m_DeviceCount - 1; i++)
				{
					DatabaseBackup dependentBackup = MasterDatabaseBackup.GetRaidDependant(i);
					ProcessPageIDAssociationForSingleBackup(dependentBackup, tracker, cancellable, ref cancelled);
				}
			}
        }

        /// <summary>
        /// Maps the master only up to the extent holding page 9 of file 1, then scans all RAID
        /// dependents in full. Each call replaces m_ExtentMap, so earlier mappings are dropped.
        /// </summary>
        public void ExtentMapOnlyBootPage(BackupProgressTracker tracker, ICancellable cancellable, ref bool cancelled)
		{
			// Initial capacity comes from the progress total: a Total of 8,500,000 leaves room for
			// 100,000 entries before the dictionary grows.
			m_ExtentMap = new Dictionary<PageAndFileID, ExtentAddress>((int)(tracker.Total / 85uL));
			DatabaseBackup selectedDataBaseBackup = MasterDatabaseBackup;
			ExtentMapBootPage(selectedDataBaseBackup, tracker, cancellable, ref cancelled);
			DoRaidWork(tracker, cancellable, ref cancelled);
		}

		/// <summary>
		/// Maps every extent of the master and of all RAID dependents. Like ExtentMapOnlyBootPage,
		/// it starts from an empty map.
		/// </summary>
		public void InitializePublicExtentMapping(BackupProgressTracker tracker, ICancellable cancellable, ref bool cancelled)
		{
			m_ExtentMap = new Dictionary<PageAndFileID, ExtentAddress>((int)(tracker.Total / 85uL));
			DatabaseBackup selectedDataBaseBackup = MasterDatabaseBackup;
			ProcessPageIDAssociationForSingleBackup(selectedDataBaseBackup, tracker, cancellable, ref cancelled);
			DoRaidWork(tracker, cancellable, ref cancelled);
		}

		public DatabaseBackup MasterDatabaseBackup
        {
            get;
            private set;
        }

        private void ExtentMapBootPage(DatabaseBackup selectedDataBaseBackup, BackupProgressTracker tracker, ICancellable cancellable, ref bool cancelled)
        {
            ProcessPageIDAssociationForSingleBackup2(
                selectedDataBaseBackup,
                tracker, cancellable, ref cancelled,
                new PageAndFileID(9, 1));
        }

        /// <summary>
        /// With a target of page 65535 in file 65535, the scan stops early only if an extent
        /// starting at page 65528 of that file turns up. Otherwise every extent is read.
        /// </summary>
        private void ProcessPageIDAssociationForSingleBackup(DatabaseBackup selectedDataBaseBackup, BackupProgressTracker tracker, ICancellable cancellable, ref bool cancelled)
        {
            ProcessPageIDAssociationForSingleBackup2(
                selectedDataBaseBackup,
                tracker, cancellable, ref cancelled,
                new PageAndFileID(65535, 65535));
        }

        /// <summary>
        /// Built on first access and then cached. The master's stream info comes first, then each
        /// RAID dependent's in device order, so there is one entry when the device count is 0 or 1.
        /// </summary>
        public SQLFileStreams SQLFileStream
        {
            get
            {
                if (m_SQLFileStreams != null)
                {
                    return m_SQLFileStreams;
                }
                List<SQLFileStream> streams = new List<SQLFileStream>(1);
                streams.Add(MasterDatabaseBackup.PhysicalBackupFile.SQLFileStreamInfo);
                for (int i = 0; i < MasterDatabaseBackup.RAIDInformation.m_DeviceCount - 1; i++)
                {
                    DatabaseBackup dBsbInstance = MasterDatabaseBackup.GetRaidDependant(i);
                    streams.Add(dBsbInstance.PhysicalBackupFile.SQLFileStreamInfo);
                }
                m_SQLFileStreams = new SQLFileStreams(streams);
                return m_SQLFileStreams;
            }
        }

		/// <summary>
		/// Walks each backup extent region in 64 KiB steps, reading only the first 64 bytes at each
		/// step and reinterpreting them as a page header. Headers with a nonzero file ID and a type
		/// below 100 are recorded, and a later header with the same page ID overwrites an earlier
		/// one. The walk returns as soon as a recorded page ID equals the target's extent start.
		/// </summary>
		private unsafe void ProcessPageIDAssociationForSingleBackup2(
			DatabaseBackup selectedDataBaseBackup,
			BackupProgressTracker tracker, ICancellable cancellable, ref bool cancelled,
			PageAndFileID pageIDSearchFor)
		{
			byte[] buffer = new byte[512];
			// Rounds the target down to a multiple of 8. Page 9 gives 8, so the match is against
			// the first page of the extent that holds the target.
			PageAndFileID pageIDP = new PageAndFileID(pageIDSearchFor.PageID / 8u * 8u, pageIDSearchFor.FileID);
			foreach (FullBackupExtent fullBackupExtent in selectedDataBaseBackup.FullBackupExtents)
			{
				long offset = fullBackupExtent.Offset;
				// Only whole 64 KiB extents are visited. A 200,000-byte region at offset 0 yields
				// steps at 0, 65536 and 131072, and the remainder is skipped.
				long lastOffset = fullBackupExtent.Size + offset - 65536;
                int counter = 0;
				StatusEventHandler status = cancellable.Status;
				while (offset <= lastOffset)
                {
                    // A short read ends this region only; the outer loop moves on to the next
                    // region.
                    if (selectedDataBaseBackup.PhysicalBackupFile.Read(offset, buffer, 64) != 64)
                    {
                        break;
                    }
                    PageHeader pageHeader;
					fixed (byte* ptr = buffer)
					{
						pageHeader = *(PageHeader*)ptr;
					}
					if (pageHeader.m_PageId.FileID != 0 && pageHeader.m_Type < 100)
					{
						m_ExtentMap[pageHeader.m_PageId] = new ExtentAddress(selectedDataBaseBackup, offset);
						if (pageHeader.m_PageId == pageIDP)
						{
							return;
						}
					}
					offset += 65536;
                    // Progress advances a fixed 80 units per extent, and the status event fires
                    // once every 100 extents.
                    tracker.CurrentPosition += 80;
					counter++;
					if (counter == 100)
					{
						if (status != null)
						{
                            status(this, new StatusEventArgs(tracker.StatusString, tracker.Percentage));
						}
                        counter = 0;
					}
					// Because cancelled is passed by reference, a change to the caller's flag
					// while the scan runs is seen at the next extent and surfaces as
					// OperationCanceledException.
					if (cancelled)
					{
						throw new OperationCanceledException();
					}
				}
			}
        }

        /// <summary>
        /// Builds one IncrementalBackupDCM per device: the master goes at index 0 and dependent i
        /// at i + 1. Each one is then populated in that order. A cancel during construction throws.
        /// A cancel seen between devices stops the population loop when a cancellable is supplied.
        /// </summary>
        public void SetIncrementalBackup(DatabaseBackup incrementalBackup, ICancellable cancellable, ref bool cancelled)
        {
            m_IncrementalBackup = incrementalBackup;
            if (incrementalBackup.IsRaided)
            {
                m_IncrementalBackupDCM = new IncrementalBackupDCM[incrementalBackup.RAIDInformation.m_DeviceCount];
                m_IncrementalBackupDCM[0] = new IncrementalBackupDCM(incrementalBackup);
                for (int i = 0; i < incrementalBackup.RAIDInformation.m_DeviceCount - 1 && !cancelled; i++)
                {
                    DatabaseBackup dependentBackup = incrementalBackup.GetRaidDependant(i);
                    m_IncrementalBackupDCM[i+1] = new IncrementalBackupDCM(dependentBackup);
                }
            } else {
                m_IncrementalBackupDCM = new IncrementalBackupDCM[1];
                m_IncrementalBackupDCM[0] = new IncrementalBackupDCM(incrementalBackup);
            }
            if (cancelled)
            {
                throw new OperationCanceledException();
            }
            foreach (IncrementalBackupDCM IDCM in m_IncrementalBackupDCM)
            {
                if (cancelled && cancellable != null)
                {
                    break;
                }
                IDCM.PopulateDCMs(cancellable, ref cancelled);
            }
        }

        /// <summary>
        /// The lookup order matters. The cache is tried first, then the incremental devices, so a
        /// page found there is used instead of the full backup's copy, and then the extent map. For
        /// page 21 of file 1, the extent key is page 16 of file 1 and the read starts 5 * 8192 =
        /// 40960 bytes past that extent's offset. The array must be exactly 8192 bytes, and after a
        /// false return its contents may already be overwritten.
        /// </summary>
        public unsafe bool GetPage(PageAndFileID pfid, byte[] targetArray)
        {
            uint pageNumber = pfid.PageID;
            ushort fileID = pfid.FileID;
            if (targetArray == null || targetArray.Length != 8192 || m_ExtentMap == null)
            {
                return false;
            }
            if (m_PageCache.ContainsKey(pfid))
            {
                Buffer.BlockCopy(m_PageCache[pfid], 0, targetArray, 0, 8192);
                return true;
            }
            if (m_IncrementalBackup != null && m_IncrementalBackupDCM != null)
            {
                foreach (IncrementalBackupDCM BDCM in m_IncrementalBackupDCM)
                {
                    if (BDCM != null && BDCM.GetPage(fileID, pageNumber, targetArray))
                    {
                        CachePage(pfid, targetArray);
                        return true;
                    }
                }
            }
            PageAndFileID pageIDP = new PageAndFileID(pageNumber / 8u * 8u, fileID);
            if (!m_ExtentMap.TryGetValue(pageIDP, out var value))
            {
                return false;
            }
            long offset = value.m_Offset + (pageNumber % 8u * 8192);
            if (value.m_DatabaseBackup.PhysicalBackupFile.Read(offset, targetArray, 8192) != 8192)
            {
                return false;
            }
            GetRidOfTornBits(targetArray);
            PageHeader pageHeader;
            fixed (byte* ptr = targetArray)
            {
                pageHeader = *(PageHeader*)ptr;
            }
            // The header must name the page that was asked for; otherwise false is returned and
            // nothing is cached.
            if (pageHeader.m_PageId.FileID != fileID || pageHeader.m_PageId.PageID != pageNumber)
            {
                return false;
            }
            CachePage(pfid, targetArray);
            return true;
        }

        /// <summary>
        /// Keeps at most 513 pages. Eviction starts once the count exceeds 512 and removes the
        /// oldest insertion, because hits in GetPage never reorder m_PageCacheKeys. The evicted 8
        /// KiB array is reused for the new copy. GetPage calls this only after the key missed the
        /// cache, so Add never meets a duplicate.
        /// </summary>
        private void CachePage(PageAndFileID pfid, byte[] data)
        {
            byte[] array;
            if (m_PageCache.Count > 512)
            {
                PageAndFileID first = m_PageCacheKeys.First.Value;
                m_PageCacheKeys.RemoveFirst();
                array = m_PageCache[first];
                m_PageCache.Remove(first);
            }
            else
            {
                array = new byte[8192];
            }
            Buffer.BlockCopy(data, 0, array, 0, 8192);
            m_PageCache.Add(pfid, array);
            m_PageCacheKeys.AddLast(pfid);
        }

        /// <summary>
        /// When flag bit 256 is set, this rewrites the low two bits of the last byte of sectors 16
        /// down to 2 from the header's torn bits, highest bit pair first. For example, byte 8191
        /// takes bits 31–30 and byte 1023 takes bits 3–2. Only those 15 bytes are written, and the
        /// first 512-byte sector is left alone.
        /// </summary>
        public unsafe static void GetRidOfTornBits(byte[] data)
        {
            PageHeader pageHeader;
            fixed (byte* ptr = data)
            {
                pageHeader = *(PageHeader*)ptr;
            }
            uint tornBits = pageHeader.m_TornBits;
            if ((pageHeader.m_FlagBits & 256) == 256)
            {
                for (int i = 0; i < 15; i++)
                {
                    data[512 * (16 - i) - 1] = (byte)(data[512 * (16 - i) - 1] & 252 | (int)((0xC0000000u & tornBits) >> 30));
                    tornBits <<= 2;
                }
            }
        }

        /// <summary>
        /// The null-conditional calls and the reset to null make a second Dispose do nothing.
        /// </summary>
        public void Dispose()
		{
            MasterDatabaseBackup?.Dispose();
            MasterDatabaseBackup = null;
            m_IncrementalBackup?.Dispose();
            m_IncrementalBackup = null;
        }

        public int DefaultCollationID
        {
            get
            {
                return Collations.GetDefaultCollationId();
            }
        }

        /// <summary>
        /// Keyed by the page and file ID of each extent's first page. It stays null until one of
        /// the initializers runs.
        /// </summary>
        private Dictionary<PageAndFileID, ExtentAddress> m_ExtentMap;

        private const int c_PageCacheSize = 512;
        private readonly Dictionary<PageAndFileID, byte[]> m_PageCache = new Dictionary<PageAndFileID, byte[]>(c_PageCacheSize);
        private readonly LinkedList<PageAndFileID> m_PageCacheKeys = new LinkedList<PageAndFileID>();

        private SQLFileStreams m_SQLFileStreams;
        private DatabaseBackup m_IncrementalBackup;
        private IncrementalBackupDCM[] m_IncrementalBackupDCM;
    }
}
