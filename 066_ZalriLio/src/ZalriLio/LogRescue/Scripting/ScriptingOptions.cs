namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// How a recovery script is written (in no file: written from RecoveryScript, TableScript and
	/// ColumnStorageInfo): which of the target's triggers and constraints it disables
	/// (ScriptingOptionsFlags; none by default, so the script warns of them), and how large values
	/// are written through text pointers.
	/// </summary>
	internal class ScriptingOptions
	{
		private ScriptingOptionsFlags m_Flags = ScriptingOptionsFlags.None;

		public ScriptingOptionsFlags Flags
		{
			get { return m_Flags; }
			set { m_Flags = value; }
		}

		public bool DisableTriggers
		{
			get { return (m_Flags & ScriptingOptionsFlags.DisableTriggers) != 0; }
		}

		public bool DisableForeignKeys
		{
			get { return (m_Flags & ScriptingOptionsFlags.DisableForeignKeys) != 0; }
		}

		public bool DisableCascadeDeletes
		{
			get { return (m_Flags & ScriptingOptionsFlags.DisableCascadeDeletes) != 0; }
		}

		/// <summary>
		/// A row whose large values are wider than this is written through text pointers (8000: the
		/// largest value one statement's literal holds in SQL Server 2000).
		/// </summary>
		public int LobTextPointerThresholdBytes
		{
			get { return 8000; }
		}

		/// <summary>
		/// The size of each UPDATETEXT block.
		/// </summary>
		public int TextPointerBlockSizeBytes
		{
			get { return 8000; }
		}
	}
}
