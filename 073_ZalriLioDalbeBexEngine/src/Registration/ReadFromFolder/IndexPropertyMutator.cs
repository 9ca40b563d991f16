/*
 * Applies index options from a parsed constraint's WITH clause to a RelationalIndex, then hands
 * the constraint's data compression options to DataCompressionUtils. Each option is looked up by
 * name, and an absent option leaves the index property unchanged.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder
{
    sealed class IndexPropertyMutator
    {
        /// <summary>
        /// Each option value's Type is compared against this token type; a match counts the option
        /// as switched on.
        /// </summary>
        private const int OnTokenType = 749;

        public static void CreateTableProcessIndexHints(Constraint constraint, RelationalIndex idx)
        {
            var padIndexValue = constraint.WithValue("pad_index");
            // Pad, IgnoreDuplicateKeys and NoRecompute are only ever set to true here, so an
            // option with any other value keeps whatever the index already had.
            if (padIndexValue != null && padIndexValue.Type == OnTokenType)
                idx.Pad = true;

            var fillFactorValue = constraint.WithValue("fillfactor");
            // The fill factor is applied only when the value parsed as a Constant, and its integer
            // is cast to byte.
            if (fillFactorValue is Constant)
                idx.FillFactor = (byte)((Constant)fillFactorValue).IntValue;

            var ignoreDupKeyValue = constraint.WithValue("ignore_dup_key");
            if (ignoreDupKeyValue != null && ignoreDupKeyValue.Type == OnTokenType)
                idx.IgnoreDuplicateKeys = true;

            var statisticsNoRecomputeValue = constraint.WithValue("statistics_norecompute");
            if (statisticsNoRecomputeValue != null && statisticsNoRecomputeValue.Type == OnTokenType)
                idx.NoRecompute = true;

            var allowRowLocksValue = constraint.WithValue("allow_row_locks");
            // Row and page locks differ from the flags above: when present they are set both ways,
            // true on a match and false otherwise.
            if (allowRowLocksValue != null)
                idx.AllowRowLocks = allowRowLocksValue.Type == OnTokenType;

            var allowPageLocksValue = constraint.WithValue("allow_page_locks");
            if (allowPageLocksValue != null)
                idx.AllowPageLocks = allowPageLocksValue.Type == OnTokenType;

            var dataCompressionOptions = constraint.DataCompressionOptions;
            DataCompressionUtils.SetIndexDataCompression(idx, dataCompressionOptions);
        }

    }
}
