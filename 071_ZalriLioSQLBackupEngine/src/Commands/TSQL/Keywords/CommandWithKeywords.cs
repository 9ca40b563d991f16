/*
 * Defines a set of WITH-option keywords, two integer-suffix characters, and a static
 * KeywordGroupLookup over the keywords. Keywords in one group map to the same KeywordGroup, for
 * example NORECOVERY, STANDBY and RECOVERY, or CHECKSUM and NO_CHECKSUM. LOGTO's group is the only
 * one flagged false. ERASEFILES_PRIMARY, ERASEFILES_SECONDARY and the two suffix characters are
 * left out of the lookup.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Keywords
{
    internal class CommandWithKeywords
    {
        #region Keywords

        public const string ERASEFILES = "ERASEFILES";
        public const string ERASEFILES_ATSTART = "ERASEFILES_ATSTART";
        public const string ERASEFILES_REMOTE = "ERASEFILES_REMOTE";
        /// <summary>
        /// Declared without a group, so looking up this keyword or ERASEFILES_SECONDARY in the map
        /// finds no entry.
        /// </summary>
        public const string ERASEFILES_PRIMARY = "ERASEFILES_PRIMARY";
        public const string ERASEFILES_SECONDARY = "ERASEFILES_SECONDARY";
        public const string FILEOPTIONS = "FILEOPTIONS";
        public const string LOGTO = "LOGTO";
        public const string MAILTO = "MAILTO";
        public const string MAILTO_ONERROR = "MAILTO_ONERROR";
        public const string MAILTO_ONERRORONLY = "MAILTO_ONERRORONLY";
        public const string MAXTRANSFERSIZE = "MAXTRANSFERSIZE";
        public const string PASSWORD = "PASSWORD";
        public const string CHECKSUM = "CHECKSUM";
        public const string NO_CHECKSUM = "NO_CHECKSUM";
        public const string CONTINUE_AFTER_ERROR = "CONTINUE_AFTER_ERROR";
        public const string STOP_ON_ERROR = "STOP_ON_ERROR";
        public const string THREADPRIORITY = "THREADPRIORITY";
        public const string SINGLERESULTSET = "SINGLERESULTSET"; // Undocumented
        public const string NORECOVERY = "NORECOVERY";
        public const string STANDBY = "STANDBY";
        public const string RECOVERY = "RECOVERY";
        public const string DISCONNECT_EXISTING = "DISCONNECT_EXISTING";
        public const string DISKRETRYINTERVAL = "DISKRETRYINTERVAL";
        public const string DISKRETRYCOUNT = "DISKRETRYCOUNT";
        /// <summary>
        /// These characters match the suffixes held by RawSuffixedIntegerLiteral, which regenerates
        /// as the value followed by the suffix. So 24 with HOURS_SUFFIX gives 24h, and 7 with
        /// BACKUPS_SUFFIX gives 7b.
        /// </summary>
        public const char HOURS_SUFFIX = 'h';
        public const char BACKUPS_SUFFIX = 'b';

        #endregion

        #region Keyword group hierarchy

        /// <summary>
        /// Seventeen groups hold twenty-two keywords. Each keyword may appear only once across
        /// them, because Dictionary.Add throws on a repeated key during static initialization.
        /// </summary>
        public static readonly KeywordGroupLookup KeywordGroupLookup = new KeywordGroupLookup(new[]
        {
            new KeywordGroup(true, new[]
            {
                ERASEFILES,
                ERASEFILES_ATSTART
            }),
            new KeywordGroup(true, new[]
            {
                ERASEFILES_REMOTE
            }),
            new KeywordGroup(true, new[]
            {
                FILEOPTIONS
            }),
            new KeywordGroup(false, new[]
            {
                LOGTO
            }),
            new KeywordGroup(true, new[]
            {
                MAILTO
            }),
            new KeywordGroup(true, new[]
            {
                MAILTO_ONERROR
            }),
            new KeywordGroup(true, new[]
            {
                MAILTO_ONERRORONLY
            }),
            new KeywordGroup(true, new[]
            {
                MAXTRANSFERSIZE
            }),
            new KeywordGroup(true, new[]
            {
                PASSWORD
            }),
            new KeywordGroup(true, new[]
            {
                CHECKSUM,
                NO_CHECKSUM
            }),
            new KeywordGroup(true, new[]
            {
                CONTINUE_AFTER_ERROR,
                STOP_ON_ERROR
            }),
            new KeywordGroup(true, new[]
            {
                THREADPRIORITY
            }),
            new KeywordGroup(true, new[]
            {
                SINGLERESULTSET
            }),
            new KeywordGroup(true, new[]
            {
                NORECOVERY,
                STANDBY,
                RECOVERY
            }),
            new KeywordGroup(true, new[]
            {
                DISCONNECT_EXISTING
            }),
            new KeywordGroup(true, new[]
            {
                DISKRETRYINTERVAL
            }),
            new KeywordGroup(true, new[]
            {
                DISKRETRYCOUNT
            })
        });

        #endregion
    }
}
