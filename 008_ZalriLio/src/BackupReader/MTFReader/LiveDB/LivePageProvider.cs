/*
 * Fetches raw 8192-byte database pages from a live SQL Server by running DBCC PAGE with print
 * option 2 under trace flag 3604, while a log recorder captures the output lines that are then
 * parsed from hex back into bytes. GetPage checks an in-memory cache first. After a successful
 * read, CachePage stores a copy and evicts entries in insertion order once the cache passes its
 * limit. DefaultCollationID queries the server for the database collation each time it is read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ZalriLio.BackupReader;
using ZalriLio.BackupReader.Collation;
using ZalriLio.BackupReader.LogRescue.MTF;
using ZalriLio.LogRescue.Engine.DBInternals;

namespace ZalriLio.BackupReader.MTFReader.LiveDB
{
    /// <summary>
    /// This class provides pages from LUW.
    /// </summary>
    internal class LivePageProvider : IPageProvider
    {
        private readonly IDbConnection m_Conn;
        private readonly ILogRecorder m_LogRecorder;
        /// <summary>
        /// Matches a run of 8-digit hex groups, each followed by whitespace, and only the first run
        /// on a line is used. For example, "0A0B0C0D 01020304 " yields the bytes 0A 0B 0C 0D 01 02
        /// 03 04, and a group with no trailing whitespace is not matched.
        /// </summary>
        private static readonly Regex s_MatchHex = new Regex(@"([0-9a-fA-F]{8}\s)+", RegexOptions.Compiled);

        private const int PAGE_CACHE_SIZE = 512;
        /// <summary>
        /// Maps a page and file ID to its page bytes; m_PageCacheKeys holds the same keys with the
        /// oldest first, and together they form a first-in, first-out cache.
        /// </summary>
        private readonly Dictionary<PageAndFileID, byte[]> m_PageCache =
            new Dictionary<PageAndFileID, byte[]>(PAGE_CACHE_SIZE);
        private readonly LinkedList<PageAndFileID> m_PageCacheKeys =
            new LinkedList<PageAndFileID>();

        internal LivePageProvider(IDbConnection conn, ILogRecorder logRecorder)
        {
            if (conn == null)
                throw new System.ArgumentNullException("conn");

            m_Conn = conn;
            m_LogRecorder = logRecorder;
        }

        #region IPageProvider Members

        public bool GetPage(PageAndFileID pfid, byte[] targetArray)
        {
            // check the cache first
            if (m_PageCache.ContainsKey(pfid))
            {
                // On a cache hit exactly 8192 bytes are copied, so targetArray must hold at least
                // that many; hits do not change the eviction order.
                System.Buffer.BlockCopy(m_PageCache[pfid], 0, targetArray, 0, 8192);
                return true;
            }

            // turn on memody dump tracing flag
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "DBCC TRACEON(3604)";
                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (Exception)
                {   
                    // If the trace flag cannot be set, the method returns before any recording
                    // session starts, so there is nothing to undo.
                    return false;
                }
            }
                      
            // we're going to record the results from the event window
            var session = m_LogRecorder.StartSession(m_Conn);

            bool dbccSuccess = true;

            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // Print option 2 requests the full page dump. The database name is bracket-quoted
                // with any ] doubled, so a database named a]b becomes [a]]b].
                cmd.CommandText =
                    string.Format("DBCC PAGE ([{0}], {1}, {2}, 2)", (m_Conn.Database ?? string.Empty).Replace("]", "]]"), pfid.FileID, pfid.PageID);
                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    dbccSuccess = false;
                }
            }

            // Recording stops before the success check, so the session ends even when DBCC PAGE
            // failed; the captured lines are the input to ConvertPageMemoryDump.
            var errors = session.StopRecording().ToList();

            // turn off memory dump tracing flags
            using (var cmd = m_Conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "DBCC TRACEOFF(3604)";
                try
                {
                    // Runs whether or not DBCC PAGE succeeded, so the trace flag is turned off
                    // again; failures here are ignored.
                    cmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                }
            }

            if (!dbccSuccess)
                return false;

            if (!ConvertPageMemoryDump(errors, targetArray))
                return false;

            CachePage(pfid, targetArray);                    

            return true;
        }
        #endregion


        /// <summary>
        /// Convert the "memory dump" representation of the page back into a byte-for-byte copy 
        /// of the on-disk page
        /// </summary>
        /// <param name="errors"></param>
        /// <param name="targetArray"></param>
        /// <returns></returns>
        internal static bool ConvertPageMemoryDump(IList<string> errors, byte[] targetArray)
        {
            int i;
            
            // find the start of the "Memory dump"
            int dataStartLine = -1;
            // The dump begins on the line after the first line containing "Memory Dump"; if no
            // such line exists the method returns false and writes nothing.
            for (i = 0; i < errors.Count; ++i)
            {
                if (errors[i].Contains("Memory Dump"))
                {
                    dataStartLine = i + 1;
                    break;
                }
            }

            // nearly at the end, but the DBCC seems to add a bit of junk to the end
            // so we take the line before the end
            int dataEndLine = errors.Count - 2;
            
            if (dataStartLine < 0)
                return false;

            // add the dump to the page
            int dez = 0;
            // Bytes are written one after another from offset 0 across all dump lines, and the
            // last two captured lines are never read. If the start line is at or past that end,
            // nothing is written but the method still returns true.
            for (i = dataStartLine; i < dataEndLine; ++i)
            {
                MatchCollection memValues = s_MatchHex.Matches(errors[i]);

                StringBuilder hexSB = new StringBuilder();
                if (memValues.Count > 0)
                    hexSB.Append(memValues[0].Value.Replace(" ", "").ToLower());

                int length = hexSB.Length;
                for (int sbi = 0; sbi < length; sbi += 2)
                {
                    char a = hexSB[sbi];
                    char b = hexSB[sbi + 1];

                    // The high nibble is written first and the low nibble is then added: "a3"
                    // gives 10 << 4 = 160, plus 3, for 163 (0xA3).
                    targetArray[dez] =
                        (byte)((a >= 'a' && a <= 'f' ? a - 'a' + 10 : a - '0') << 4);
                    targetArray[dez++] +=
                        (byte)(b >= 'a' && b <= 'f' ? b - 'a' + 10 : b - '0');
                }
            }
            
            return true;
        }

        /// <summary>
        /// Add a copy of the page to the cache
        /// </summary>
        private void CachePage(PageAndFileID pfid, byte[] data)
        {
            byte[] cacheCopy;
            // Eviction only starts once more than PAGE_CACHE_SIZE entries are held, so the cache
            // grows to 513 pages. After that, each insert removes the oldest key and reuses its
            // 8192-byte array instead of allocating a new one.
            if (m_PageCache.Count > PAGE_CACHE_SIZE)
            {
                // cache is full, reuse a previous byte array
                var oldestPfid = m_PageCacheKeys.First.Value;
                m_PageCacheKeys.RemoveFirst();
                cacheCopy = m_PageCache[oldestPfid];
                m_PageCache.Remove(oldestPfid);
            }
            else
            {
                // the cache isn't full yet, allocate a new array to hold a copy
                cacheCopy = new byte[8192];
            }

            System.Buffer.BlockCopy(data, 0, cacheCopy, 0, 8192);
            m_PageCache.Add(pfid, cacheCopy);
            m_PageCacheKeys.AddLast(pfid);
        }


        /// <summary>
        /// Runs a DATABASEPROPERTYEX query on every read; an empty collation name gives 0, and any
        /// other name is converted through the collation lookup.
        /// </summary>
        public int DefaultCollationID
        {
            get
            {
                string col;
                using (var cmd = m_Conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT DATABASEPROPERTYEX(@database, 'Collation')  SQLCollation";
                
                    IDbDataParameter dbNameParam = cmd.CreateParameter();
                    dbNameParam.ParameterName = "@database";
                    dbNameParam.Value = m_Conn.Database;
                    cmd.Parameters.Add(dbNameParam);
                
                    using (var reader = cmd.ExecuteReader())
                    {
                        reader.Read();
                        col = reader.GetString(0);
                    }
                }
                if (!string.IsNullOrEmpty(col))
                    return Collations.GetCollationIdFromName(col);
                else
                    return 0;
            }
        }

        public SQLFileStreams SQLFileStream
        {
            get { return null; }
        }
    }
}
