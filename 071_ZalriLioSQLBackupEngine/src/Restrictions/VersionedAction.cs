namespace ZalriLio.SQLBackup.Engine.Restrictions
{
	/// <summary>
	/// Lists features whose support depends on the product version, so that a feature can be checked for support
	/// without having to remember what version the product is on.
	///</summary>
	public enum VersionedAction
	{
		/// <summary>
		/// None is zero. KillConnections, OrphanCheck and NetworkResilience share names with
		/// LicensedAction but have different numbers, so never cast between them.
		/// </summary>
		None,
		RemoteEraseFilesPolicy,
		EraseFilesPolicyCount,
		KillConnections,
		OrphanCheck,
		CompressionLevel4,
		NetworkResilience,
		RestoreWithCheckAndDrop,
		RestoreFromWildcards,
		RestoreSpecifyFolderDestinations,
		VerificationDetailsInActivityHistory,
		RegistryBasedLicensing
	}
}
