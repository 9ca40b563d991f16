using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Controls
{
	/// <summary>
	/// Written from the Tabs options page, in TabSizeComboBox's style: how many tabs to reopen at
	/// start-up, from a fixed list.
	/// </summary>
	public class MaximumTabsToOpenComboBox : ComboBox
	{
		public int MaximumTabsToOpen
		{
			get
			{
				return (int)SelectedItem;
			}
			set
			{
				// A value not in the list selects 20, the page's default.
				SelectedItem = Items.Contains(value) ? value : 20;
			}
		}

		public MaximumTabsToOpenComboBox()
		{
			// Only listed items can be picked, which keeps the getter's cast valid.
			base.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (var count in new[] { 5, 10, 20, 50 })
			{
				base.Items.Add(count);
			}
			MaximumTabsToOpen = 20;
		}
	}
}
