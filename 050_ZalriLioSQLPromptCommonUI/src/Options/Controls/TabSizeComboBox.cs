/*
 * A drop-down list of fixed memory sizes, each item showing its byte count as KB, MB or "No
 * limit". SizeInBytes selects the matching item, or falls back to a default when no item matches.
 */
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Controls
{
	public class TabSizeComboBox : ComboBox
	{
		private class MemorySizeItem
		{
			public int SizeInBytes { get; private set; }

			public MemorySizeItem(int sizeInBytes)
			{
				SizeInBytes = sizeInBytes;
			}

			public override string ToString()
			{
				// int.MaxValue marks the unlimited choice. Other sizes use truncating integer
				// division, so 512000 shows "500 KB" and 2097152 shows "2 MB".
				if (SizeInBytes >= int.MaxValue)
				{
					return "No limit";
				}
				if (SizeInBytes >= 1048576)
				{
					return $"{SizeInBytes / 1048576} MB";
				}
				return $"{SizeInBytes / 1024} KB";
			}
		}

		public int SizeInBytes
		{
			get
			{
				return ((MemorySizeItem)SelectedItem).SizeInBytes;
			}
			set
			{
				foreach (MemorySizeItem item in Items)
				{
					if (value == item.SizeInBytes)
					{
						SelectedItem = item;
						return;
					}
				}
				// A value matching no item selects index 2, which is the 1048576-byte "1 MB" item
				// given the order the items are added below.
				SelectedIndex = 2;
			}
		}

		public TabSizeComboBox()
		{
			base.DropDownStyle = ComboBoxStyle.DropDownList;
			base.Items.Add(new MemorySizeItem(102400));
			base.Items.Add(new MemorySizeItem(512000));
			base.Items.Add(new MemorySizeItem(1048576));
			base.Items.Add(new MemorySizeItem(2097152));
			base.Items.Add(new MemorySizeItem(5242880));
			base.Items.Add(new MemorySizeItem(10485760));
			base.Items.Add(new MemorySizeItem(int.MaxValue));
			SizeInBytes = 1048576;
		}
	}
}
