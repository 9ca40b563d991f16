/*
 * Compares a schedule present in source and target by its repeat interval, start date, end date
 * and comments, keeping one flag per property. CompareProperties returns Different if any of the
 * four flags is true and Equal otherwise. CompareSourceProperties and CompareTargetProperties
 * instead set all four flags true without reading either object.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof(ISchedule))]
    public sealed class ScheduleDifference : SchemaObjectDifference<ISchedule>
    {
        internal ScheduleDifference(DatabaseComparison comparison, ISchedule source, ISchedule target)
            : base(comparison, source, target)
        {
        }

        public bool RepeatIntervalDifferent { get; private set; }
        public bool StartDateDifferent { get; private set; }
        public bool EndDateDifferent { get; private set; }
        public bool CommentsDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            // Stays Equal unless the final test finds a set flag; the method returns no status
            // other than Equal or Different.
            ComparisonStatus status = ComparisonStatus.Equal;
            // Each property is compared with the != operator alone, and no option can suppress it,
            // unlike the option-gated checks in the sequence and storage comparisons.
            RepeatIntervalDifferent = ObjectInSource.RepeatInterval != ObjectInTarget.RepeatInterval;
            StartDateDifferent = ObjectInSource.StartDate != ObjectInTarget.StartDate;
            EndDateDifferent = ObjectInSource.EndDate != ObjectInTarget.EndDate;
            CommentsDifferent = ObjectInSource.Comments != ObjectInTarget.Comments;
            return RepeatIntervalDifferent || StartDateDifferent || EndDateDifferent || CommentsDifferent ? ComparisonStatus.Different : status;
        }

        protected override void CompareSourceProperties(ComparisonState state)
        {
            RepeatIntervalDifferent = true;
            StartDateDifferent = true;
            EndDateDifferent = true;
            CommentsDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            RepeatIntervalDifferent = true;
            StartDateDifferent = true;
            EndDateDifferent = true;
            CommentsDifferent = true;
        }
    }
}
