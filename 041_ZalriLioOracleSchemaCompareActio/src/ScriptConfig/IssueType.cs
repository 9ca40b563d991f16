/*
 * Public list of sync issue kinds, covering not-null inserts, datatype and precision loss, missing
 * users or grant targets, name clashes and version support.
 */
namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
	public enum IssueType
	{
		InsertNotNull,
		DatatypeConversion,
		LossScalePrecision,
		TargetUserDoesNotExist,
		GrantorIsNotObjectOwner,
		GrantTargetMissing,
		ConstraintNameAlreadyInTarget,
		IndexNameAlreadyInTarget,
		ClustersNotSupported,
		NotSupportedInTargetVersion,
		UnknownElementTypeIssue,
		GrantRedundant,
		GrantRevokePrivilegesToFromYourself
	}
}
