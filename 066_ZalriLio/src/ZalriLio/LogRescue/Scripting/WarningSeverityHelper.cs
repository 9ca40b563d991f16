namespace ZalriLio.LogRescue.Scripting
{
	using System;

	/// <summary>
	/// A helper class that generates human-readable strings from a warning severity value.
	/// This enables the descriptions to be centrally managed and adapted to specific versions
	/// of the product, should the need arise (e.g. different languages)
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class WarningSeverityHelper
	{
		private static string GetWarningHelper(WarningSeverity severity, string prefix)
		{
			// The range check relies on Infolog and ShowStopper being the lowest and highest
			// severities. Resource keys are built from the numeric value, for example
			// SEVERITYNAME_ followed by the number.
			if (severity < WarningSeverity.Infolog || severity > WarningSeverity.ShowStopper)
			{
				throw new ArgumentException();
			}
			return Messages.GetString(prefix + (int)severity);
		}


		/// <summary>
		/// Gets the severity name.
		/// </summary>
		/// <param name="severity">The severity.</param>
		/// <returns></returns>
		public static string GetSeverityName(WarningSeverity severity)
		{
			return GetWarningHelper(severity, "SEVERITYNAME_");
		}

		/// <summary>
		/// Gets the severity description.
		/// </summary>
		/// <param name="severity">The severity.</param>
		/// <returns></returns>
		public static string GetSeverityDescription(WarningSeverity severity)
		{
			return GetWarningHelper(severity, "SEVERITYDESCRIPTION_");
		}
	}
}
