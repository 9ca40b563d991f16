namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// The options an ALTER QUEUE changes. A null value (false for DropActivationProcedure) leaves
	/// that option as it is; the others hold the T-SQL value to set, e.g. "ON", "OFF" or a name.
	/// </summary>
	internal class AlterQueueOptions
	{
		public string Status { get; set; }
		public string Retention { get; set; }
		public string PoisonMessageHandlingStatus { get; set; }
		public bool DropActivationProcedure { get; set; }
		public string ActivationStatus { get; set; }
		public string ActivationProcedure { get; set; }
		public int? MaxQueueReaders { get; set; }
		public string ExecuteAs { get; set; }
	}
}
