namespace ZalriLio.LogRescue.Scripting
{
	using System;
	using System.Text;

	/// <summary>
	/// An summary of data recovered from a log
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class Summary
	{
		/// <summary>
		/// Counts the operations and warnings of one recovery, and renders them as the plain-text
		/// report given by ToString.
		/// </summary>
		private string _headerText;
		private ScriptType _scriptType;
		private Warnings _warnings;

		private int _insertCount;
		private int _updateCount;
		private int _deleteCount;
		private int _tableCreateCount;
		private int _tableDropCount;
		private int _tableTruncateCount;
		private int _schemaObjectAlterationCount;

		/// <summary>
		/// Initializes a new instance of the <see cref="Summary" /> class.
		/// </summary>
		/// <param name="headerText">The heading.</param>
		/// <param name="scriptType">Type of the script.</param>
		/// <param name="warnings">The warnings.</param>
		internal Summary(string headerText, ScriptType scriptType, Warnings warnings)
		{
			this._headerText = headerText;
			this._scriptType = scriptType;
			this._warnings = warnings;
		}

		/// <summary>
		/// Report Heading, this is probably best shown above the rest of the data in the report
		/// </summary>
		public string HeaderText
		{
			get
			{
				return this._headerText;
			}
		}

		/// <summary>
		/// Indicates the type of Sql script included in this Summary.
		/// </summary>
		public ScriptType ScriptType
		{
			get
			{
				return this._scriptType;
			}
		}

		/// <summary>
		/// The warnings generated while generating the recoverable data set
		/// </summary>
		public Warnings Warnings
		{
			get
			{
				return this._warnings;
			}
		}

		/// <summary>
		/// The count of all operations, this is the remaining operations after deduping
		/// </summary>
		public int OperationCount
		{
			get
			{
				// This sum must include every counter, so a new kind of operation needs adding
				// here as well as in ToString.
				return this.InsertCount + this.UpdateCount + this.DeleteCount + this.TableCreateCount +
					this.TableDropCount + this.TableTruncateCount + this.SchemaObjectAlterationCount;
			}
		}

		/// <summary>
		/// The count of inserts, this is the number of inserts, not operations
		/// </summary>
		public int InsertCount
		{
			get
			{
				return this._insertCount;
			}
		}

		/// <summary>
		/// The count of updates, this is the number of updates, not operations
		/// </summary>
		public int UpdateCount
		{
			get
			{
				return this._updateCount;
			}
		}

		/// <summary>
		/// The count of deletes, this is the number of deletes, not operations
		/// </summary>
		public int DeleteCount
		{
			get
			{
				return this._deleteCount;
			}
		}

		/// <summary>
		/// The count of tables created
		/// </summary>
		public int TableCreateCount
		{
			get
			{
				return this._tableCreateCount;
			}
		}

		/// <summary>
		/// The count of tables dropped
		/// </summary>
		public int TableDropCount
		{
			get
			{
				return this._tableDropCount;
			}
		}

		/// <summary>
		/// The count of tables truncated
		/// </summary>
		public int TableTruncateCount
		{
			get
			{
				return this._tableTruncateCount;
			}
		}

		/// <summary>
		/// Count of schema objects (view, procedure, etc.) altered.
		/// </summary>
		public int SchemaObjectAlterationCount
		{
			get
			{
				return this._schemaObjectAlterationCount;
			}
		}

		/// <summary>
		/// Increments the insert count by one
		/// </summary>
		internal void IncrementInsertCount()
		{
			this._insertCount++;
		}

		/// <summary>
		/// Increments the update count by one
		/// </summary>
		internal void IncrementUpdateCount()
		{
			this._updateCount++;
		}

		/// <summary>
		/// Increments the delete count by one
		/// </summary>
		internal void IncrementDeleteCount()
		{
			this._deleteCount++;
		}

		/// <summary>
		/// Increments the table create count by one
		/// </summary>
		internal void IncrementTableCreateCount()
		{
			this._tableCreateCount++;
		}

		/// <summary>
		/// Increments the table drop count by one
		/// </summary>
		internal void IncrementTableDropCount()
		{
			this._tableDropCount++;
		}

		/// <summary>
		/// Increments the table truncate count by one
		/// </summary>
		internal void IncrementTableTruncateCount()
		{
			this._tableTruncateCount++;
		}

		/// <summary>
		/// Increments schema object alteration count by given number.
		/// </summary>
		/// <param name="count">Count to increment the appropriate counter by.</param>
		internal void AddSchemaObjectAlterations(int count)
		{
			// Unlike the other counters, this one is raised by a batch. A negative count would
			// lower it, because nothing checks the sign.
			this._schemaObjectAlterationCount += count;
		}

		/// <summary>
		/// Generates an appropriate appendage for a single count e.g. x operations found
		/// </summary>
		/// <param name="builder">The Stringbuilder to append onto</param>
		/// <param name="itemText">The description of the items being counted</param>
		/// <param name="counted">The count of items</param>
		private static void BuildCountLine(StringBuilder builder, string itemText, int counted)
		{
			// Zero counts are left out, so the report lists only the kinds of operation that
			// occurred.
			if (counted <= 0)
			{
				return; //Do not output anything, if we are not counting anything
			}
			builder.Append("\t- ");
			// itemText is a resource key, not text to display; the looked-up format takes the
			// count as {0}.
			builder.Append(String.Format(Messages.GetString(itemText), counted));
			builder.Append("\r\n");
		}

		/// <summary>
		/// Gets the string representation of the Summary
		/// </summary>
		/// <returns>The string representation of the Summary</returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			int maxLineLength = 0;

			//Append the header text and work out how wide it is
			if (this._headerText != null)
			{
				// Splitting on both '\r' and '\n' gives empty entries for CRLF pairs; they do not
				// change the maximum.
				foreach (string line in this._headerText.Split('\r', '\n'))
				{
					int length = line.Length;
					if (length > maxLineLength)
					{
						maxLineLength = length;
					}
				}

				// A header with no visible characters still gets an underline 98 characters long.
				if (maxLineLength == 0)
				{
					maxLineLength = 98; //pick a sensible default
				}

				builder.Append(this._headerText);
				// The underline follows the header directly, so the header must end with its own
				// line break for the underline to sit on a line of its own.
				builder.Append(new string('_', maxLineLength));
				builder.Append("\r\n\r\n");
			}

			// _warnings is used without a null check, so a Summary built with null warnings throws
			// here.
			int count = this._warnings.Count;
			if (count > 0)
			{
				builder.Append(String.Format(Messages.GetString("SUMMARY_WARNINGS"), count));
				builder.Append("\r\n\r\n");
				// Lists severities from most to least severe. This relies on ShowStopper having
				// the highest value and Infolog the lowest, the same range WarningSeverityHelper
				// checks.
				for (WarningSeverity severity = WarningSeverity.ShowStopper; severity >= WarningSeverity.Infolog; severity--)
				{
					count = _warnings.GetCount(severity);
					if (count > 0)
					{
						builder.Append("\t- ");
						builder.Append(String.Format(Messages.GetString("SUMMARY_WARNINGSEVERITYBREAKDOWN"), count, WarningSeverityHelper.GetSeverityName(severity).ToLower()));
						builder.Append("\r\n");
					}
				}
			}
			else
			{
				//That was easy
				builder.Append(Messages.GetString("SUMMARY_NOWARNINGS"));
				builder.Append("\r\n");
			}

			builder.Append("\r\n");
			// Zero operations gives the "no operations" message instead of an empty section.
			if (this.OperationCount > 0)
			{
				builder.Append(Messages.GetString("SUMMARY_OPERATIONS"));
				builder.Append("\r\n\r\n");

				BuildCountLine(builder, "SUMMARY_INSERTED", this.InsertCount);
				BuildCountLine(builder, "SUMMARY_UPDATED", this.UpdateCount);
				BuildCountLine(builder, "SUMMARY_DELETED", this.DeleteCount);
				BuildCountLine(builder, "SUMMARY_TABLESCREATED", this.TableCreateCount);
				BuildCountLine(builder, "SUMMARY_TABLESDROPPED", this.TableDropCount);
				BuildCountLine(builder, "SUMMARY_TABLESTRUNCATED", this.TableTruncateCount);
				BuildCountLine(builder, "SUMMARY_SCHEMAOBJECTSALTERED", this.SchemaObjectAlterationCount);

				builder.Append("\r\n");
			}
			else
			{
				//That was also easy
				builder.Append(Messages.GetString("SUMMARY_NOOPERATIONS"));
				builder.Append("\r\n");
			}

			return builder.ToString();
		}
	}
}
