/*
 * Least-recently-used cache of parsed pages keyed by page ID. A linked list holds IDs with the
 * most recently used at the front, and a dictionary maps each ID to its list node so a hit can
 * move it to the front without a search. Capacity is fixed at construction, either as given or
 * derived from free physical memory; in the derived case it is also capped by a registry limit.
 * The free-memory counter is static, shared by all instances and guarded by a lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader
{
	internal sealed class IndexPageCache
    {
        readonly int m_MaxSize;
        int m_CurrentSize = 0;
        readonly Dictionary<PageAndFileID, HobtPage> m_Cache;
        readonly LinkedList<PageAndFileID> m_KeyQueue;
        readonly Dictionary<PageAndFileID, LinkedListNode<PageAndFileID>> m_KeyQueueMap;
        public const int USE_FREE_RAM = -1;
        private const int APPROX_OBJECT_SIZE_IN_KB = 64;
        private static readonly int PAGE_CACHE_LIMIT;

        private static PerformanceCounter m_FreeRAMCounter;
        private static object m_FreeRAMCounterLock = new object();

        static IndexPageCache()
        {
            try
            {
                int iMaxPages;
                string sLimit = Registry.Get("PageCacheLimit", (-1).ToString());

                // Only a positive integer counts as a limit; a missing, non-numeric or
                // non-positive value, or any exception while reading it, means no limit
                // (Int32.MaxValue).
                if (Int32.TryParse(sLimit, out iMaxPages) && iMaxPages > 0)
                {
                    PAGE_CACHE_LIMIT = iMaxPages;
                }
                else
                {
                    PAGE_CACHE_LIMIT = Int32.MaxValue;
                }
            }
            catch (Exception e)
            {
                Logger.Default.Log(e);
                PAGE_CACHE_LIMIT = Int32.MaxValue;
            }

            Logger.Default.Log("Using page cache limit of {0}", PAGE_CACHE_LIMIT);
        }

        public static float FreeRAMCounterValue
        {
            get
            {
                lock (m_FreeRAMCounterLock)
                {
                    if (m_FreeRAMCounter == null)
                    {
                        // Created once on first use as a read-only counter of available megabytes
                        // and reused for every later reading.
                        m_FreeRAMCounter = new PerformanceCounter("Memory", "Available MBytes", true);
                    }
                    return m_FreeRAMCounter.NextValue();
                }
            }
        }

        public IndexPageCache(int maxSize)
        {
            // PAGE_CACHE_LIMIT applies only to the size derived from RAM; an explicit maxSize is
            // used as is.
            if (maxSize == USE_FREE_RAM)
            {
                maxSize = GetMaxSizeForRAM();
            }
            m_MaxSize = maxSize;
            m_Cache = new Dictionary<PageAndFileID, HobtPage>(maxSize);
            m_KeyQueue = new LinkedList<PageAndFileID>();
            m_KeyQueueMap = new Dictionary<PageAndFileID, LinkedListNode<PageAndFileID>>(maxSize);
        }

        public HobtPage TryGetPage(PageAndFileID pfid)
        {
            
            HobtPage page;
            if (m_Cache.TryGetValue(pfid, out page))
            {
                // A hit moves the ID to the front, so it becomes the last candidate for eviction.
                m_KeyQueue.Remove(m_KeyQueueMap[pfid]);
                m_KeyQueueMap[pfid] = m_KeyQueue.AddFirst(pfid);
            }
            return page;
        }

        public void CachePage(PageAndFileID pfid, HobtPage page)
        {
            // Once full, the tail of the list (least recently used) is evicted before the new page
            // goes in, so the size never exceeds m_MaxSize. The ID must not already be cached,
            // since Dictionary.Add rejects a duplicate key.
            if (m_CurrentSize >= m_MaxSize)
            {
                m_Cache.Remove(m_KeyQueue.Last.Value);
                m_KeyQueueMap.Remove(m_KeyQueue.Last.Value);
                m_KeyQueue.RemoveLast();
            }
            else
            {
                m_CurrentSize++;
            }

            m_Cache.Add(pfid, page);
            m_KeyQueueMap[pfid] = m_KeyQueue.AddFirst(pfid);
        }

        private static int GetMaxSizeForRAM()
        {
            try
            {
				// Example: 2000 MB free is capped to 512, giving 1024*512/64 = 8192 objects and a
				// quarter of that, 2048 pages; 10 MB free gives 160/4 = 40, raised to the minimum
				// of 64.
				const float fMaxMb = 512;

                float fFreeMb = FreeRAMCounterValue;

				fFreeMb = Math.Min(fMaxMb, fFreeMb);

                // 64 Kb per object (guesstimate)
                float fMaxObjectCount = 1024 * fFreeMb / APPROX_OBJECT_SIZE_IN_KB;

                // Only use at most a quarter of RAM for the index cache
                int iMaxPageCount = Math.Max(APPROX_OBJECT_SIZE_IN_KB, (int)Math.Floor(fMaxObjectCount / 4));
                Logger.Default.Log("Based on free physical RAM, page cache size is {0} pages", iMaxPageCount);
                return Math.Min(iMaxPageCount, PAGE_CACHE_LIMIT);
            }
            catch (Exception ex)
            {
                Logger.Default.Log(ex);
                // A failure to read the counter falls back to 64 pages.
                return APPROX_OBJECT_SIZE_IN_KB;
            }
        }
    }
}
