using System;
using ZalriLio.BackupReader;

namespace ZalriLio.LogRescue.Engine.DBInternals
{
    /// <summary>
    /// Compatibility levels as the boot page stores them (dbi_cmptlevel).
    /// </summary>
    internal enum DBCompatLevel : short
    {
        CMPTLEVEL_70 = 70,
        CMPTLEVEL_80 = 80,
        CMPTLEVEL_90 = 90,
        CMPTLEVEL_100 = 100,
        CMPTLEVEL_110 = 110,
        CMPTLEVEL_120 = 120,
        CMPTLEVEL_130 = 130,
        CMPTLEVEL_140 = 140,
        CMPTLEVEL_150 = 150,
        CMPTLEVEL_160 = 160
    }

    /// <summary>
    /// Stand-in for the database boot page record (DBINFO, file 1 page 9): the fields the reader
    /// uses are here, but the record's byte layout is in no file, so Parse refuses every page and
    /// a backup cannot be opened past its MTF headers.
    /// </summary>
    internal sealed class DatabaseInfo
    {
        internal short m_Dbiversion;
        internal short m_DbicreateVersion;
        internal short m_DbiCmptLevel;
        internal Guid m_DbiFamilyGUID;

        internal static DatabaseInfo Parse(byte[] page, int recordOffset)
        {
            throw new BackupReaderException("The database boot page of this backup cannot be read: its record layout is not available.");
        }
    }
}
