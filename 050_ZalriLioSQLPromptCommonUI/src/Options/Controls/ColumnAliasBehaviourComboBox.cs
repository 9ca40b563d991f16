using System;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Controls
{
	/// <summary>
	/// Written from the Styles options page and the bulk format window, in MaximumTabsToOpenComboBox's
	/// style: the column alias form to normalise to, one item per NormaliseColumnAliasBehaviour.
	/// </summary>
	public class ColumnAliasBehaviourComboBox : ComboBox
	{
		public NormaliseColumnAliasBehaviour SelectedBehaviour
		{
			get { return (NormaliseColumnAliasBehaviour)SelectedItem; }
			set { SelectedItem = value; }
		}

		public ColumnAliasBehaviourComboBox()
		{
			base.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (NormaliseColumnAliasBehaviour behaviour in Enum.GetValues(typeof(NormaliseColumnAliasBehaviour)))
			{
				base.Items.Add(behaviour);
			}
			SelectedBehaviour = NormaliseColumnAliasBehaviour.ConvertToAsWithoutString;
		}
	}
}
