using System;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.ViewModel.Schema
{
	/// <summary>
	/// Written from its one caller, SchemaDifferenceViewerFrame: the toggle in the frame's left
	/// button panel. Checked shows the summary of the object's differences, unchecked the SQL text.
	/// </summary>
	public class SemanticDiffSelectorView
	{
		private readonly CheckBox m_Button = new CheckBox { Appearance = Appearance.Button, AutoSize = true, Text = "Summary" };

		public SemanticDiffSelectorView()
		{
			m_Button.CheckedChanged += (sender, e) => CheckedChanged?.Invoke(m_Button.Checked);
		}

		public Control Control => m_Button;

		public event Action<bool> CheckedChanged;
	}
}
