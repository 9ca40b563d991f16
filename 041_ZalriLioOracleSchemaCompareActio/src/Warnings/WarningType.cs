/*
 * Public list of warning kinds, numbered from 0 in declaration order, so inserting a member shifts
 * the value of every member after it.
 */
namespace ZalriLio.Oracle.SchemaCompare.Actions.Warnings
{
	public enum WarningType
	{
		AlterType,
		RebuildTable,
		DropColumnsDuringRebuild,
		AddNotNullConstraintColumn,
		PartitioningChange,
		SystemPartitioningChange,
		RefConstraintChange,
		UnsupportedDatatypeConversion,
		CertainDataTruncation,
		PossibleDataTruncation,
		/// <summary>
		/// NotSupportedInTargetVersion is 10 here but 9 in IssueType, so a cast by number between
		/// the two enums picks the wrong member.
		/// </summary>
		NotSupportedInTargetVersion,
		UnknownElementType,
		EnsureDataFormat,
		AddingDefaultForIssue,
		NonstandardTablespace,
		SequenceNumberReset,
		CompressedTableDropColumn,
		DatatypeUnsupported,
		LogGroupTypeUnsupported,
		PartitioningTypeUnsupported,
		SecurefileLobUnsupported,
		VirtualColumnUnsupported,
		TableCompressionUnsupported,
		InvisibleIndexUnsupported,
		ReadonlyTableUnsupported,
		ClustersUnsupported,
		DomainIndexPreferenceMayExistNotSupported,
		UniqueIndexCreatedInTable,
		/// <summary>
		/// These three names also appear in IssueType with other values: TargetUserDoesNotExist is
		/// 28 here and 3 there, so map between the enums by name.
		/// </summary>
		TargetUserDoesNotExist,
		GrantTargetMissing,
		GrantorIsNotObjectOwner,
		ConstraintNameClash,
		IndexNameClash,
		ColumnRename,
		RequiredReferencedSchema,
		DropColumn,
		DropTable,
		DropPublicSynonym,
		IdentitySequenceNumberLost,
		DefaultOptionAssumed,
		AddNotNullIdentityColumn,
		SequenceUnsupported,
		EditionMayNotExist,
		EncryptedData,
		InMemoryColumns,
		IlmReadFromBuggyDictionaryView,
		RebuildDependentsToIndex,
		DeprecatedOracleVersion,
		SchemaRequired
	}
}
