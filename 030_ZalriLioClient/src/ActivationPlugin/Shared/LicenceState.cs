/*
 * Lists licence states; Unknown, declared first, is the enum's default zero value.
 */
namespace ZalriLio.Client.ActivationPlugin.Shared
{
	public enum LicenceState
	{
		Unknown,
		Tampered,
		NotLicensed,
		InTrial,
		Licensed
	}
}
