/*
 * Compares a sequence in source and target across nine settings, recording one flag per setting
 * and returning Different if any flag is set. MinValue, MaxValue, IncrementBy and LastNumber go
 * through four static checks, each switched off by its own ignore option, and the class attributes
 * name these same methods for those properties. The remaining five settings are compared directly.
 * Both one-sided hooks set all nine flags true.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof(ISequence))]
    [ComparisonMethod("LastNumber", PropertyComparator.Custom, "IsLastNumberDifferent")]
    [ComparisonMethod("IncrementBy", PropertyComparator.Custom, "IsIncrementByDifferent")]
    [ComparisonMethod("MinValue", PropertyComparator.Custom, "IsMinValueDifferent")]
    [ComparisonMethod("MaxValue", PropertyComparator.Custom, "IsMaxValueDifferent")]
    public sealed class SequenceDifference : SchemaObjectDifference<ISequence>
    {
        internal SequenceDifference(DatabaseComparison comparison, ISequence source, ISequence target)
            : base(comparison, source, target)
        {
        }

        /// <summary>
        /// Returns false whenever IgnoreSequenceCurrentValue is set, so sequences whose last
        /// numbers differ still compare equal. For example, 100 against 250 gives false with the
        /// option set and true without it.
        /// </summary>
        static bool IsLastNumberDifferent(decimal a, decimal b, ComparisonState state)
        {
            if (state.Options[Option.IgnoreSequenceCurrentValue])
                return false;

            return a != b;
        }

        /// <summary>
        /// Follows the same pattern as the last-number check, gated by IgnoreSequenceIncrementBy.
        /// An increment of 1 against 10 counts only when that option is off.
        /// </summary>
        static bool IsIncrementByDifferent(decimal a, decimal b, ComparisonState state)
        {
            if (state.Options[Option.IgnoreSequenceIncrementBy])
                return false;

            return a != b;
        }

        /// <summary>
        /// Gated by IgnoreSequenceMinValue. Otherwise the decimal values are compared by value, so
        /// 1 and 1.0 are equal.
        /// </summary>
        static bool IsMinValueDifferent(decimal a, decimal b, ComparisonState state)
        {
            if (state.Options[Option.IgnoreSequenceMinValue])
                return false;

            return a != b;
        }

        /// <summary>
        /// Gated by IgnoreSequenceMaxValue; otherwise a plain decimal inequality.
        /// </summary>
        static bool IsMaxValueDifferent(decimal a, decimal b, ComparisonState state)
        {
            if (state.Options[Option.IgnoreSequenceMaxValue])
                return false;

            return a != b;
        }

        public bool MinValueDifferent { get; private set; }
        public bool MaxValueDifferent { get; private set; }
        public bool IncrementByDifferent { get; private set; }
        public bool LastNumberDifferent { get; private set; }
        public bool CycleDifferent { get; private set; }
        public bool OrderDifferent { get; private set; }
        public bool CacheSizeDifferent { get; private set; }
        public bool KeepDifferent { get; private set; }
        public bool SessionDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus s = ComparisonStatus.Equal;
            MinValueDifferent = IsMinValueDifferent(ObjectInSource.MinValue, ObjectInTarget.MinValue, state);
            MaxValueDifferent = IsMaxValueDifferent(ObjectInSource.MaxValue, ObjectInTarget.MaxValue, state);
            IncrementByDifferent = IsIncrementByDifferent(ObjectInSource.IncrementBy, ObjectInTarget.IncrementBy, state);
            LastNumberDifferent = IsLastNumberDifferent(ObjectInSource.LastNumber, ObjectInTarget.LastNumber, state);
            // Cycle, Order, CacheSize, Keep and Session have no ignore option, so any mismatch
            // among them always makes the result Different.
            CycleDifferent = ObjectInSource.Cycle != ObjectInTarget.Cycle;
            OrderDifferent = ObjectInSource.Order != ObjectInTarget.Order;
            CacheSizeDifferent = ObjectInSource.CacheSize != ObjectInTarget.CacheSize;
            KeepDifferent = ObjectInSource.Keep != ObjectInTarget.Keep;
            SessionDifferent = ObjectInSource.Session != ObjectInTarget.Session;
            
            // An ignored property contributes false here, so with all four ignore options set,
            // only the five ungated flags can make the sequence Different.
            return MinValueDifferent || MaxValueDifferent || IncrementByDifferent || LastNumberDifferent || CycleDifferent || OrderDifferent || CacheSizeDifferent || KeepDifferent || SessionDifferent ? ComparisonStatus.Different : s;
        }

        protected override void CompareSourceProperties(ComparisonState state)
        {
            MinValueDifferent = true;
            MaxValueDifferent = true;
            IncrementByDifferent = true;
            LastNumberDifferent = true;
            CycleDifferent = true;
            OrderDifferent = true;
            CacheSizeDifferent = true;
            KeepDifferent = true;
            SessionDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            MinValueDifferent = true;
            MaxValueDifferent = true;
            IncrementByDifferent = true;
            LastNumberDifferent = true;
            CycleDifferent = true;
            OrderDifferent = true;
            CacheSizeDifferent = true;
            KeepDifferent = true;
            SessionDifferent = true;
        }
    }
}
