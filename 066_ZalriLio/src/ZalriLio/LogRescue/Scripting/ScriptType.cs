namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// Whether a recovery script undoes the chosen log operations or does them again.
	/// </summary>
	public enum ScriptType
	{
		Undo,
		Redo
	}
}
