/*
 * Records the name, size and last-write time of a file found in the log folder. Records compare by
 * last-write time, so sorting a list puts the oldest first, as FileLoggerBase does before
 * deleting.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ZalriLio.Shared.Utils.Logging
{
    class DeleteFileInfo : IComparable<DeleteFileInfo>
    {
        private readonly string m_FileName;
        private readonly long m_Length;
        private readonly System.Runtime.InteropServices.ComTypes.FILETIME m_LastWriteTime;
        internal DeleteFileInfo(string fileName, long length, System.Runtime.InteropServices.ComTypes.FILETIME lastWriteTime)
        {
            m_FileName = fileName;
            m_Length = length;
            m_LastWriteTime = lastWriteTime;
        }

        internal string Name
        {
            get
            {
                return m_FileName;
            }
        }

        internal long Length
        {
            get
            {
                return m_Length;
            }
        }

        private long LastWriteTime
        {
            get
            {
                // FILETIME keeps the time as two 32-bit halves; joining them gives one 64-bit
                // count that compares in time order.
                return DeleteFileInfo.ConvertToLong(m_LastWriteTime.dwLowDateTime, m_LastWriteTime.dwHighDateTime);
            }
        }

        #region IComparable<DeleteFileInfo> Members

        public int CompareTo(DeleteFileInfo other)
        {
            return LastWriteTime.CompareTo(other.LastWriteTime);
        }

        #endregion

        /// <summary>
        /// The halves arrive as signed ints. Casting them to uint first keeps a low half with its
        /// top bit set, e.g. -1, as 0xFFFFFFFF instead of sign-extending it into the high half.
        /// </summary>
        private static long ConvertToLong(int lowWord, int highWord)
        {
            return FileLoggerBase.ConvertToLong((uint)lowWord, (uint)highWord);
        }
    }
}
