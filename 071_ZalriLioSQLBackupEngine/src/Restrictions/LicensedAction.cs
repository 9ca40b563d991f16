namespace ZalriLio.SQLBackup.Engine.Restrictions
{
	 /// <summary>
	 /// Lists functionality that isn't always available, so that the class user can easily decide whether a feature is available.
	 /// </summary>
	 public enum LicensedAction
	 {
		  /// <summary>
		  /// None is zero, so an unset value names no feature. Values are implicit, so inserting a
		  /// member shifts the numbers after it.
		  /// </summary>
		  None,
		  Backup,
		  Encryption256Bit,
		  Encryption,
		  Logshipping,
		  HigherCompressionLevels,
		  EmailNotification,
		  Reporting,
		  Restore,
		  KillConnections,
		  OrphanCheck,
		  NetworkResilience,
		  ObjectLevelRecovery
	 }
}
