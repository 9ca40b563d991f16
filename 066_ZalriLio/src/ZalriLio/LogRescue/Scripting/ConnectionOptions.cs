namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// The SET options a recovery script starts its connection with (in no file: written from the
	/// undo/redo wizard, which hands a new set to ScriptingFactory; RecoveryScript, which reads and
	/// changes single options, is not built).
	/// </summary>
	public class ConnectionOptions
	{
	}
}
