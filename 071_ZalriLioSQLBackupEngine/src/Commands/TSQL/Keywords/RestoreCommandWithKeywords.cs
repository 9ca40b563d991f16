/*
 * Defines restore-command WITH keywords and a static KeywordGroupLookup over thirteen of them in
 * ten groups. STOPAT, STOPATMARK and STOPBEFOREMARK share one group, as do DROPDB and
 * DROPDBIFSUCCESSFUL, so each set resolves to a single KeywordGroup. MOVE's group is the only one
 * flagged false. TO, AFTER, DATAFILES, LOGFILES, FILESTREAMS and FULLTEXTCATALOGS have no group
 * and no lookup entry.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Keywords
{
    internal class RestoreCommandWithKeywords
    {
        #region Keywords

        public const string PARTIAL = "PARTIAL"; // For Full restore
        public const string MOVE = "MOVE"; // For MOVE [database logical file name] TO 'operating system file name'
        /// <summary>
        /// This constant is left out of the lookup, so sharing the text TO with other constants
        /// cannot cause a duplicate-key failure here.
        /// </summary>
        public const string TO = "TO"; // For TO 'operating system file name'
        /// <summary>
        /// MOVETO is a separate key from MOVE. Its own group is flagged true, whereas MOVE's group
        /// is flagged false.
        /// </summary>
        public const string MOVETO = "MOVETO"; // For MOVE [database logical file name] TO 'operating system file name'
        public const string REPLACE = "REPLACE";
        public const string STOPAT = "STOPAT"; // For FromLog restore
        public const string STOPATMARK = "STOPATMARK"; // For FromLog restore
        public const string STOPBEFOREMARK = "STOPBEFOREMARK"; // For FromLog restore
        public const string AFTER = "AFTER"; // For [STOPATMARK | STOPBEFOREMARK] = { 'lsn:log_sequence_number' | 'mark_name' } [ AFTER datetime ]
        public const string RESTRICTED_USER = "RESTRICTED_USER";
        public const string KEEP_REPLICATION = "KEEP_REPLICATION";
        public const string ORPHAN_CHECK = "ORPHAN_CHECK";
        public const string CHECKDB = "CHECKDB";
        public const string DROPDB = "DROPDB";
        public const string DROPDBIFSUCCESSFUL = "DROPDBIFSUCCESSFUL";
        public const string DATAFILES = "DATAFILES";
        public const string LOGFILES = "LOGFILES";
        public const string FILESTREAMS = "FILESTREAMS";
        public const string FULLTEXTCATALOGS = "FULLTEXTCATALOGS";

        #endregion

        #region Keyword group hierarchy

        /// <summary>
        /// Built during static initialization with Dictionary.Add, so adding any of these thirteen
        /// keywords to a second group would throw when the type is first used.
        /// </summary>
        public static readonly KeywordGroupLookup KeywordGroupLookup = new KeywordGroupLookup(new[]
        {
            new KeywordGroup(true, new[]
            {
                PARTIAL
            }),
            new KeywordGroup(false, new[]
            {
                MOVE
            }),
            new KeywordGroup(true, new[]
            {
                MOVETO
            }),
            new KeywordGroup(true, new[]
            {
                REPLACE
            }),
            new KeywordGroup(true, new[]
            {
                STOPAT,
                STOPATMARK,
                STOPBEFOREMARK
            }),
            new KeywordGroup(true, new[]
            {
                RESTRICTED_USER
            }),
            new KeywordGroup(true, new[]
            {
                KEEP_REPLICATION
            }),
            new KeywordGroup(true, new[]
            {
                ORPHAN_CHECK
            }),
            new KeywordGroup(true, new[]
            {
                CHECKDB
            }),
            new KeywordGroup(true, new[]
            {
                DROPDB,
                DROPDBIFSUCCESSFUL
            })
        });

        #endregion
    }
}
