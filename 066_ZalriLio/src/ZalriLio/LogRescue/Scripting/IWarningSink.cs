namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// Receives the warnings raised while a recovery script is generated (RecoveryScript keeps
	/// them in its Warnings list).
	/// </summary>
	public interface IWarningSink
	{
		void Warning(string tableName, string message, WarningSeverity severity);
	}
}
