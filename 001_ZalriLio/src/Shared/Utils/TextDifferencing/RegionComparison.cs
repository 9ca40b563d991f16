/*
 * A comparison row whose Different value is fixed at construction and overrides the base result.
 * It is used for region header rows.
 */
using ZalriLio.SQL.Shared;

namespace ZalriLio.Shared.Utils.TextDifferencing
{
    public class RegionComparison : DiffHelper.ComparisonString
    {
        private readonly bool m_Different;

        public RegionComparison(string leftString, string rightString, bool different = false)
            : base(leftString, rightString)
        {
            m_Different = different;
        }

        public override bool Different
        {
            get { return m_Different; }
        }
    }
}
