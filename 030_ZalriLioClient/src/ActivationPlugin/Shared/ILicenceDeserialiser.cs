namespace ZalriLio.Client.ActivationPlugin.Shared
{
	/// <summary>
	/// Deserialises a licence from an encrypted file.
	/// </summary>
	public interface ILicenceDeserialiser
	{
		/// <summary>
		/// Returns the general LicenceInformation, so callers must check LicenceState.
		/// </summary>
		LicenceInformation Deserialise(SerialisedLicence serialisedLicence);
	}
}
