/*
 * Classifies a licence restriction: none, expiry, unsupported by edition, or another reason.
 */
namespace ZalriLio.SQLBackup.Engine.Restrictions
{
	public enum LicenseRestrictionType
	{
		NoRestriction,
		Expired,
		UnsupportedByEdition,
		OtherReason
	}
}
