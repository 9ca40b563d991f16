namespace ZalriLio.Client.ActivationPlugin.Shared.V4Licensing
{
	/// <summary>
	/// Used for signing a given xml document with a given key.
	/// </summary>
	public interface IXmlSigner
	{
		/// <summary>
		/// Generates an xml signature using the private key and passed in xml.
		/// </summary>
		/// <param name="unsignedXml">The string representation of the xml that is to be signed.
		/// The string must not contain ny existing signature elements in it.</param>
		/// <param name="rsaPrivateKey">The key to be used to sign the xml.</param>
		/// <returns>An signature on success or null on fail.</returns>
		string GenerateSignature(string unsignedXml, string rsaPrivateKey);

		/// <summary>
		/// Validates the signature in the given xml string.
		/// </summary>
		/// <param name="xml">The xml to be validated. The string must contain a single signature element</param>
		bool ValidateSignature(string xml);
	}
}
