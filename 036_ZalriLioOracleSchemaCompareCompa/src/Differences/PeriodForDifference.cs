/*
 * Compares two period definitions. A difference in PeriodStart or PeriodEnd counts only when Flags
 * is false on both sides, while a Flags mismatch always counts. If the object is on one side only,
 * every flag is set without reading any property.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof (IPeriodFor))]
    [ComparisonMethod("PeriodStart", PropertyComparator.Custom, "PeriodStartComparison")]
    [ComparisonMethod("PeriodEnd", PropertyComparator.Custom, "PeriodEndComparison")]
    public class PeriodForDifference : ObjectDifference<IPeriodFor>
    {
        public PeriodForDifference(DatabaseComparison comparison, IPeriodFor source, IPeriodFor target)
            : base(comparison, source, target)
        {
        }

        /// <summary>
        /// Example: both Flags false with different starts gives true. If either side's Flags is
        /// true, the result is false whatever the starts are.
        /// </summary>
        private bool PeriodStartComparison(string periodStart, string s, ComparisonState state)
        {
            return !ObjectInSource.Flags && !ObjectInTarget.Flags && periodStart != s;
        }

        private bool PeriodEndComparison(string periodEnd, string s, ComparisonState state)
        {
            return !ObjectInSource.Flags && !ObjectInTarget.Flags && periodEnd != s;
        }

        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
        }

        public bool FlagsDifferent { get; private set; }

        public bool PeriodStartDifferent { get; private set; }

        public bool PeriodEndDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var s = ComparisonStatus.Equal;
            // Computed separately from the period checks, so a Flags mismatch is still reported
            // when it hides the start and end checks.
            FlagsDifferent = ObjectInSource.Flags != ObjectInTarget.Flags;
            PeriodStartDifferent = PeriodStartComparison(ObjectInSource.PeriodStart, ObjectInTarget.PeriodStart, state);
            PeriodEndDifferent = PeriodEndComparison(ObjectInSource.PeriodEnd, ObjectInTarget.PeriodEnd, state);
            // s starts as Equal, so after this block it is either Equal or Different.
            if (s == ComparisonStatus.Equal && (FlagsDifferent || PeriodStartDifferent || PeriodEndDifferent))
            {
                s = ComparisonStatus.Different;
            }
            BothComparison(state, ref s);
            return s;
        }

        /// <summary>
        /// Marks every property as different without comparing anything. CompareTargetProperties
        /// below does the same.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            FlagsDifferent = true;
            PeriodStartDifferent = true;
            PeriodEndDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            FlagsDifferent = true;
            PeriodStartDifferent = true;
            PeriodEndDifferent = true;
        }
    }
}
