/*
 * Compares two public synonyms on what they point to: target schema, target name, database link
 * and the editionable setting. Only the target schema is compared through the comparison's schema
 * rules. The rest use plain inequality, and any set flag gives Different.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof (IPublicSynonym))]
    [ComparisonMethod("TargetSchema", PropertyComparator.Schema)]
    public sealed class PublicSynonymDifference : SchemaObjectDifference<IPublicSynonym>
    {
        internal PublicSynonymDifference(DatabaseComparison comparison, IPublicSynonym source, IPublicSynonym target)
            : base(comparison, source, target)
        {
        }

        public bool TargetSchemaDifferent { get; private set; }

        public bool TargetNameDifferent { get; private set; }

        public bool DatabaseLinkDifferent { get; private set; }

        public bool EditionableDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus return1 = ComparisonStatus.Equal;

            // Utils.SchemasDiffer receives the whole comparison, so schema names are judged with
            // the comparison's settings rather than by plain string equality.
            TargetSchemaDifferent = Utils.SchemasDiffer(Comparison, ObjectInSource.TargetSchema, ObjectInTarget.TargetSchema);
            // The target name and database link are compared exactly, with no mapping.
            TargetNameDifferent = ObjectInSource.TargetName != ObjectInTarget.TargetName;
            DatabaseLinkDifferent = ObjectInSource.DatabaseLink != ObjectInTarget.DatabaseLink;
            EditionableDifferent = ObjectInSource.Editionable != ObjectInTarget.Editionable;

            // return1 is Equal up to this point, so the result is either Equal or Different.
            if (return1 == ComparisonStatus.Equal && (TargetSchemaDifferent || TargetNameDifferent || DatabaseLinkDifferent || EditionableDifferent))
            {
                return1 = ComparisonStatus.Different;
            }

            return return1;
        }

        protected override void CompareSourceProperties(ComparisonState state)
        {
            TargetSchemaDifferent = true;
            TargetNameDifferent = true;
            DatabaseLinkDifferent = true;
            EditionableDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            TargetSchemaDifferent = true;
            TargetNameDifferent = true;
            DatabaseLinkDifferent = true;
            EditionableDifferent = true;
        }
    }
}
