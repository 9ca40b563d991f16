/*
 * Lists device-selection keywords and their lookup. DISK sits alone in a group flagged false,
 * while LATEST_ALL and LATEST_FULL share one group flagged true, so the lookup returns the same
 * KeywordGroup for both.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Keywords
{
    internal class DeviceSelectionKeywords
    {
        #region Keywords

        public const string DISK = "DISK";
        /// <summary>
        /// SOURCE belongs to no group, so it has no lookup entry.
        /// </summary>
        public const string SOURCE = "SOURCE";
        public const string LATEST_ALL = "LATEST_ALL";
        public const string LATEST_FULL = "LATEST_FULL";

        #endregion

        #region Keyword group hierarchy

        public static readonly KeywordGroupLookup KeywordGroupLookup = new KeywordGroupLookup(new[]
        {
            new KeywordGroup(false, new[]
            {
                DISK
            }),
            new KeywordGroup(true, new[]
            {
                LATEST_ALL,
                LATEST_FULL
            })
        });

        #endregion
    }
}
