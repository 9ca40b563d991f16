using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Controls
{
	/// <summary>
	/// Written from the Connections options page, in MaximumTabsToOpenComboBox's style: which
	/// databases to load suggestions for, one item per ServerFilterType (its description shown).
	/// </summary>
	public class ServerFilterComboBox : ComboBox
	{
		public ServerFilterType SelectedBehaviour
		{
			get { return (ServerFilterType)SelectedIndex; }
			set { SelectedIndex = (int)value; }
		}

		public ServerFilterComboBox()
		{
			base.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (ServerFilterType type in Enum.GetValues(typeof(ServerFilterType)))
			{
				base.Items.Add(typeof(ServerFilterType).GetField(type.ToString()).GetCustomAttribute<DescriptionAttribute>().Description);
			}
			SelectedBehaviour = ServerFilterType.NoFilter;
		}
	}
}
