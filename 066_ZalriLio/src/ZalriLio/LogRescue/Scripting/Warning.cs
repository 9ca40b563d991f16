namespace ZalriLio.LogRescue.Scripting
{
	using System;

	/// <summary>
	/// A warning that was generated from log recovery
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class Warning
	{
		private int _id;
		private string _tableName;
		private string _message;
		private WarningSeverity _severity;

		/// <summary>
		/// Initializes a new instance of the <see cref="Warning" /> class.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="tableName">Name of the table.</param>
		/// <param name="message">The message.</param>
		/// <param name="severity">The severity.</param>
		internal Warning(int id, string tableName, string message, WarningSeverity severity)
		{
			// Only the message is required; tableName may be null for warnings that do not concern
			// a table.
			if (message == null)
			{
				throw new ArgumentNullException();
			}

			this._id = id;
			this._tableName = tableName;
			this._message = message;
			this._severity = severity;
		}

		/// <summary>
		/// The unique Id of this warning within the current set of warnings
		/// </summary>
		public int ID
		{
			get
			{
				return this._id;
			}
		}

		/// <summary>
		/// An optional string that indicates what table the warning is relevant to, if it is relevant to a table.
		/// </summary>
		public string TableName
		{
			get
			{
				return this._tableName;
			}
		}

		/// <summary>
		/// A message string that describes the warning.
		/// </summary>
		public string Message
		{
			get
			{
				return this._message;
			}
		}

		/// <summary>
		/// The severity
		/// </summary>
		public WarningSeverity Severity
		{
			get
			{
				return this._severity;
			}
		}

		/// <summary>
		/// The string that is appended before the body of a warning in the detailed warning output.
		/// This will be followed by a newline.
		/// </summary>
		public string Header
		{
			get
			{
				// The resource format takes the warning ID as {0}.
				return String.Format(Messages.GetString("MSG_HEADER"), this.ID);
			}
		}

		/// <summary>
		/// The string representation of this warning
		/// </summary>
		/// <returns>The string representation of this warning</returns>
		public override string ToString()
		{
			// The resource format takes ID, severity name and message as {0}, {1} and {2}.
			return String.Format(
				Messages.GetString("MSG_MESSAGEFORMAT"),
				this.ID,
				WarningSeverityHelper.GetSeverityName(this.Severity),
				this.Message
			);
		}
	}
}
