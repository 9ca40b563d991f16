#region Using Directives

#endregion

namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// The warning severity to use in <see cref="ScriptGenerationWarning"/> objects.
	/// </summary>
	public enum WarningSeverity
	{
		/// <summary>
		/// Information for the log only; the lowest severity (WarningSeverityHelper's range check
		/// and Summary's count start here)
		/// </summary>
		Infolog = -1,

		/// <summary>
		/// A trivial warning
		/// </summary>
		Trivial,

		/// <summary>
		/// A low-severity warning
		/// </summary>
		Low,

		/// <summary>
		/// A medium-severity warning
		/// </summary>
		Medium,

		/// <summary>
		/// A high-severity warning
		/// </summary>
		High,

		/// <summary>
		/// A show-stopper
		/// </summary>
		ShowStopper
	}
}
