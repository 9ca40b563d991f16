/*
 * Compares two procedures by source text, editionable setting and CCFlags. The text goes through
 * SqlComparator.PlsqlDifferent together with the comparison's owner mapping and the current state,
 * while the other two use plain inequality. The result is Equal only when all three flags are
 * false.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof (IProcedure))]
    [ComparisonMethod("Text", PropertyComparator.Plsql)]
    public sealed class ProcedureDifference : SchemaObjectDifference<IProcedure>
    {

        internal ProcedureDifference(DatabaseComparison comparison, IProcedure source, IProcedure target)
            : base(comparison, source, target)
        {
        }

        public bool TextDifferent { get; private set; }

        public bool EditionableDifferent { get; private set; }

        public bool CCFlagsDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus return1 = ComparisonStatus.Equal;

            // The text is not compared as a raw string: PlsqlDifferent gets the owner mapping, so
            // the PL/SQL comparator decides which text differences count.
            TextDifferent = SqlComparator.PlsqlDifferent(ObjectInSource.Text, ObjectInTarget.Text, Comparison.OwnerMapping, state);
            EditionableDifferent = ObjectInSource.Editionable != ObjectInTarget.Editionable;
            CCFlagsDifferent = ObjectInSource.CCFlags != ObjectInTarget.CCFlags;

            // return1 is still Equal here, so the result is either Equal or Different.
            if (return1 == ComparisonStatus.Equal && (TextDifferent || EditionableDifferent || CCFlagsDifferent))
            {
                return1 = ComparisonStatus.Different;
            }

            return return1;
        }

        protected override void CompareSourceProperties(ComparisonState state)
        {
            TextDifferent = true;
            EditionableDifferent = true;
            CCFlagsDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            TextDifferent = true;
            EditionableDifferent = true;
            CCFlagsDifferent = true;
        }
    }
}
