/*
 * Lists the keywords for the database-selection part of a command and groups them in a lookup.
 * FILE, FILEGROUP and PAGE sit in separate groups flagged false, and READ_WRITE_FILEGROUPS sits in
 * one flagged true.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Keywords
{
    internal class DatabaseSelectionKeywords
    {
        #region Keywords

        public const string FILE = "FILE";
        public const string FILEGROUP = "FILEGROUP";
        public const string PAGE = "PAGE";
        public const string READ_WRITE_FILEGROUPS = "READ_WRITE_FILEGROUPS";
        /// <summary>
        /// The "*" and ',' constants belong to no group, so they have no lookup entry.
        /// </summary>
        public const string MAGIC_SELECT_ALL = "*";
        public const char MAGIC_SEPARATOR = ',';

        #endregion

        #region Keyword group hierarchy

        public static readonly KeywordGroupLookup KeywordGroupLookup = new KeywordGroupLookup(new[]
        {
            new KeywordGroup(false, new[]
            {
                FILE
            }),
            new KeywordGroup(false, new[]
            {
                FILEGROUP
            }),
            new KeywordGroup(false, new[]
            {
                PAGE
            }),
            new KeywordGroup(true, new[]
            {
                READ_WRITE_FILEGROUPS
            })
        });

        #endregion
    }
}
