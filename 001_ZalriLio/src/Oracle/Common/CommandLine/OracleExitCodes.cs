namespace ZalriLio.Oracle.Common.CommandLine
{
	/// <summary>
	/// Exit codes specific to Oracle utilities.
	/// </summary>
	public enum OracleExitCodes
	{
		/// <summary>
		/// The exit code used to signify that differences were found between two databases being compared
		/// </summary>
		DifferencesFoundExitCode = 61,
		/// <summary>
		/// The exit code used to signify that a deployment failed
		/// </summary>
		DeploymentFailedExitCode = 62,
		/// <summary>
		/// Exit code 63; follows the differences and deployment-failure codes, 61 and 62.
		/// </summary>
		DeploymentWarnings = 63
	}
}
