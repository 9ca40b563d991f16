using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	/// <summary>
	///   Holds the result of comparison between two <see cref="ISynonym" /> objects.
	/// </summary>
	[Difference(typeof(ISynonym))]
	[ComparisonMethod("TargetSchema", PropertyComparator.Schema)]
	public sealed class SynonymDifference : SchemaObjectDifference<ISynonym>
	{
		internal SynonymDifference(DatabaseComparison comparison, ISynonym source, ISynonym target)
			: base(comparison, source, target)
		{
		}

		#region Comparison Results

		/// <summary>
		///   True if the target schemas of the two synonyms do not match.
		/// </summary>
		public bool TargetSchemaDifferent { get; private set; }

		/// <summary>
		///   True if the target names of the two synonyms do not match.
		/// </summary>
		public bool TargetNameDifferent { get; private set; }

		/// <summary>
		///   True if the database links of the two synonyms do not match.
		/// </summary>
		public bool DatabaseLinkDifferent { get; private set; }

		/// <summary>
		/// Indicates if the <see cref="IEditionable.Editionable"/> value is different between synonyms.
		/// </summary>
		public bool EditionableDifferent { get; private set; }

		#endregion

		/// <summary>
		///   Determines whether the properties of the two items being compared are equal or not.
		/// </summary>
		/// <returns>A <see cref="ComparisonStatus" /> indicating the result of the comparison.</returns>
		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			var status = ComparisonStatus.Equal;

			// The target schema goes through Utils.SchemasDiffer with the comparison, not through
			// plain inequality, so schema matching follows the comparison's own rules. The other
			// three fields use ordinary inequality.
			TargetSchemaDifferent = Utils.SchemasDiffer(Comparison, ObjectInSource.TargetSchema, ObjectInTarget.TargetSchema);
			TargetNameDifferent = ObjectInSource.TargetName != ObjectInTarget.TargetName;
			DatabaseLinkDifferent = ObjectInSource.DatabaseLink != ObjectInTarget.DatabaseLink;
			EditionableDifferent = ObjectInSource.Editionable != ObjectInTarget.Editionable;

			if (status == ComparisonStatus.Equal)
			{
				// One mismatch among the four fields is enough to mark the synonym Different. No
				// option can suppress any of them.
				if (TargetSchemaDifferent || TargetNameDifferent || DatabaseLinkDifferent || EditionableDifferent)
				{
					status = ComparisonStatus.Different;
				}
			}

			return status;
		}

		/// <summary>
		///   Marks all properties of a source-only item as different.
		/// </summary>
		protected override void CompareSourceProperties(ComparisonState state)
		{
			// A source-only synonym has nothing to compare against, so every field is flagged.
			TargetSchemaDifferent = true;
			TargetNameDifferent = true;
			DatabaseLinkDifferent = true;
			EditionableDifferent = true;
		}

		/// <summary>
		///   Marks all properties of a target-only item as different.
		/// </summary>
		protected override void CompareTargetProperties(ComparisonState state)
		{
			// A target-only synonym is flagged in every field, the same as a source-only one.
			TargetSchemaDifferent = true;
			TargetNameDifferent = true;
			DatabaseLinkDifferent = true;
			EditionableDifferent = true;
		}
	}
}
