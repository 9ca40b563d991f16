using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Update.FrequentUpdates
{
	public partial class UpdateFrequencyDialog: Form
	{
	    readonly string m_DialogTitle;
		readonly string m_FrequentUpdatesExplanation;
		readonly bool m_UserSeesFrequentUpdates;

		/// <summary>
		/// Initializes a new dialog.
		/// </summary>
		/// <param name="userSeesFrequentUpdates">If true, then the dialog will open with the Frequent Updates checkbox ticked.</param>
		public UpdateFrequencyDialog(string productName, bool userSeesFrequentUpdates)
		{
			// These are set before InitializeComponent because the designer code reads them for
			// the label, the title and the checkbox state.
			m_FrequentUpdatesExplanation = String.Format(Strings.FrequentUpdatesExplanation, productName);
            m_DialogTitle = String.Format("{0} - Configure visible updates", productName);
			m_UserSeesFrequentUpdates = userSeesFrequentUpdates;

			InitializeComponent();
		}

		public bool UserWantsFrequentUpdates { get { return m_ShowFrequentUpdatesCheckBox.Checked; } }

		/// <summary>
		/// Returns true if we want to toggle the Frequent Updates channel, that is,
		/// if the user has changed their preference.
		/// </summary>
        
		public bool ShouldToggleReleaseChannel { get { return UserWantsFrequentUpdates != m_UserSeesFrequentUpdates; } }

		void LearnMoreLinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process.Start(GetFrequentUpdatesLink());
		}

		/// <summary>
		/// An exact match on the product name. Any other name gets the SQL Compare link.
		/// </summary>
		string GetFrequentUpdatesLink()
		{
			return SQLApplication.Name == "SQL Data Compare"
				? Strings.LearnMoreAboutFrequentUpdatesLink_SqlDataCompare
				: Strings.LearnMoreAboutFrequentUpdatesLink_DalbeBex;
		}
	}
}
