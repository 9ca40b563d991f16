/*
 * Reports an option that clashes with one seen earlier in the same command. The error is anchored
 * at the later option's keyword token, and both options are kept for callers.
 */
using ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate;
using ZalriLio.SQLBackup.Engine.Properties;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Errors
{
    /// <summary>
    /// An option was found to conflict with another option earlier in the command.
    /// </summary>
    internal class ParseErrorOptionConflict : ParseErrorRawToken
    {
        private readonly RawOption m_ConflictingRawOption;
        private readonly RawOption m_OriginalRawOption;

        /// <summary>
        /// The message slots take the conflicting keyword's Value first and the original's second.
        /// For example, a second PASSWORD after an earlier one fills both slots with PASSWORD.
        /// </summary>
        public ParseErrorOptionConflict(RawOption originalRawOption, RawOption conflictingRawOption)
            : base(conflictingRawOption.Keyword, string.Format(Resources.ParseError_OptionConflict, conflictingRawOption.Keyword.Value, originalRawOption.Keyword.Value))
        {
            m_OriginalRawOption = originalRawOption;
            m_ConflictingRawOption = conflictingRawOption;
        }

        public RawOption OriginalRawOption
        {
            get { return m_OriginalRawOption; }
        }

        public RawOption ConflictingRawOption
        {
            get { return m_ConflictingRawOption; }
        }
    }
}
