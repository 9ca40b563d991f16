namespace ZalriLio.Client.ActivationPlugin.Shared
{
	/// <summary>
	/// Deserialises a V3 licence from a file.
	/// </summary>
	public interface IV3LicenceDeserialiser
	{
		/// <summary>
		/// Returns the V3-specific type rather than the general LicenceInformation.
		/// </summary>
		V3LicenceInformation Deserialise(SerialisedLicence serialisedLicence);
	}
}
