using ZalriLio.Oracle.DataCompare.Results;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
	/// <summary>
	/// Provides options and state about comparison results that need to be included or excluded when generating a synchronization.
	/// </summary>
	public class SynchronizationSettings
	{
		private readonly ComparisonResult m_ComparisonResult;
		private readonly TableSynchronizationSettingsCollection m_TableSynchronizationSettings;

		/// <summary>
		/// Initializes a new instance of the <see cref="SynchronizationSettings"/> class.
		/// </summary>
		/// <param name="comparisonResult">The comparison result.</param>
		public SynchronizationSettings(ComparisonResult comparisonResult)
		{
			m_ComparisonResult = comparisonResult;
			// The table settings are built from the comparison's table results here, so this
			// throws if comparisonResult is null.
			m_TableSynchronizationSettings = new TableSynchronizationSettingsCollection(comparisonResult.TableResults);
		}

		/// <summary>
		/// The <see cref="ComparisonResult"/> used to construct these settings.
		/// </summary>
		public ComparisonResult ComparisonResult => m_ComparisonResult;

		/// <summary>
		/// The set of table synchronization states for table result in a comparison result.
		/// </summary>
		public TableSynchronizationSettingsCollection TableSynchronizationSettings => m_TableSynchronizationSettings;

		/// <summary>
		/// Whether to comment each sync action
		/// </summary>
		public bool IncludeCommentHeader { get; set; }

		public bool SetDefineOff { get; set; }

		public bool EscapeNonASCII { get; set; }

		public bool DisableTriggers { get; set; }

		public bool RemoveControlCharacters { get; set; }

		/// <summary>
		/// Row actions are stated as source compared to target; this value can reverse which side
		/// is changed.
		/// </summary>
		public SynchronizationDirection SynchronizationDirection { get; set; }

		public bool DisableConstraints { get; set; }

		/// <summary>
		/// This is a separate flag from DisableConstraints, and both can be set.
		/// </summary>
		public bool DeferConstraints { get; set; }

		/// <summary>
		/// This is a free-form string, passed on as given, with no check here.
		/// </summary>
		public string DbTimeZone { get; set; }

		public bool TakeSourceSchemaAsTarget { get; set; }

		public bool AlwaysUseColumnNames { get; set; }

		public bool ExcludeSchemaNames { get; set; }

		public bool IncludeNewColumns { get; set; }
	}
}
