#nullable enable
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    /// <summary>
    /// Captures the differences between two <see cref="ISynonym"/> objects.
    /// </summary>
    [Difference(typeof(ISynonym))]
    [ComparisonMethod(nameof(ISynonym.TargetSchema), PropertyComparator.Schema)]
    public sealed class SynonymDifference : SchemaObjectDifference<ISynonym>
    {
        /// <summary>
        /// Created only through the comparison. The class attribute ties TargetSchema to the Schema
        /// comparator, which matches the Utils.SchemasDiffer call used for that property below.
        /// </summary>
        internal SynonymDifference(DatabaseComparison comparison, ISynonym source, ISynonym target)
            : base(comparison, source, target)
        {
        }

        #region Properties which represent whether there are any differences

        /// <summary>
        /// Determines whether the <see cref="ISynonym.TargetSchema"/> differs between the two objects.
        /// </summary>
        public bool TargetSchemaDifferent { get; private set; }

        /// <summary>
        /// Determines whether the <see cref="ISynonym.TargetName"/> differs between the two objects.
        /// </summary>
        public bool TargetNameDifferent { get; private set; }

        /// <summary>
        /// Determines whether the <see cref="ISynonym.DatabaseLink"/> differs between the two objects.
        /// </summary>
        public bool DatabaseLinkDifferent { get; private set; }

        /// <summary>
        /// Determines whether the <see cref="ISynonym.Editionable"/> differs between the two objects.
        /// </summary>
        public bool EditionableDifferent { get; private set; }

        #endregion

        #region Property Comparison Methods

        /// <summary>
        /// Performs the comparison of properties to determine whether differences exist and stores those differences.
        /// </summary>
        /// <param name="state">The state of the comparison.</param>
        /// <returns>A <see cref="ComparisonStatus"/> value indicating whether any differences were found.</returns>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            // Stays Equal unless one of the four flags below is set. No user option gates any of
            // these checks.
            ComparisonStatus result = ComparisonStatus.Equal;

            // Determine whether/not the schemas are different.
            TargetSchemaDifferent = Utils.SchemasDiffer(this.Comparison, ObjectInSource.TargetSchema, ObjectInTarget.TargetSchema);

            // Determine whether/not the names are different.
            TargetNameDifferent = ObjectInSource.TargetName != ObjectInTarget.TargetName;

            // Determine whether/not the link names are different.
            DatabaseLinkDifferent = ObjectInSource.DatabaseLink != ObjectInTarget.DatabaseLink;

            // Determine whether/not the editions are different.
            EditionableDifferent = ObjectInSource.Editionable != ObjectInTarget.Editionable;

            // Check if any of the properties are different and so we can differ.
            if (result == ComparisonStatus.Equal)
            {
                // Any one differing setting marks the synonym Different. The individual flags
                // remain for reporting.
                if (TargetSchemaDifferent
                     || TargetNameDifferent
                     || DatabaseLinkDifferent
                     || EditionableDifferent
                    )
                {
                    result = ComparisonStatus.Different;
                }
            }

            // Return the result of the comparison.
            return result;
        }

        /// <summary>
        /// Stores the result of the comparison where the object exists in the source but not in the target.
        /// </summary>
        /// <param name="state">The state of the comparison.</param>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            // For a synonym present only in the source, every setting is reported as different,
            // whatever the options.
            TargetSchemaDifferent = true;
            TargetNameDifferent = true;
            DatabaseLinkDifferent = true;
            EditionableDifferent = true;
        }

        /// <summary>
        /// Stores the result of the comparison where the object exists in the target but not in the source.
        /// </summary>
        /// <param name="state">The state of the comparison.</param>
        protected override void CompareTargetProperties(ComparisonState state)
        {
            // Same as the source-only case. Keep this list identical to the flag properties so
            // that none defaults to false for a missing synonym.
            TargetSchemaDifferent = true;
            TargetNameDifferent = true;
            DatabaseLinkDifferent = true;
            EditionableDifferent = true;
        }

        #endregion
    }
}
