namespace ZalriLio.LogRescue.Scripting
{
	// A recovery script's calls made out of order (in no file: written from RecoveryScript, which
	// throws them).

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ScriptAlreadyBegunException : SqlScriptException
	{
		internal ScriptAlreadyBegunException(string message) : base(message)
		{
		}
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ScriptAlreadyEndedException : SqlScriptException
	{
		internal ScriptAlreadyEndedException(string message) : base(message)
		{
		}
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ScriptNotEndedException : SqlScriptException
	{
		internal ScriptNotEndedException(string message) : base(message)
		{
		}
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class NoOpenTransactionException : TransactionException
	{
		internal NoOpenTransactionException(string message) : base(message)
		{
		}
	}
}
