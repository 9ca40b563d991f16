using ZalriLio.SQL.Shared;

using System.Windows.Forms;

namespace ZalriLio.LogRescue.UI
{
	/// <summary>
	/// Transport object between ExtractViewForm and BinaryStyleComboFiller.
	/// 
	/// In a nutshell, this is a combobox issue. We don't want to deal the enum's being converted into combobox strings, 
	/// we want something sensible to return when somoene requests the selected item.
	/// </summary>
	internal partial class StyleItem
	{
		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="style">The style in which to interpret the selected data.</param>
		/// <param name="Description">The description of the style (to displayed in the combo box, when this item is placed in a combobox).</param>
		public StyleItem(BinaryStyle style, string Description)
		{
			this.m_style = style;
			this.m_Description = Description;
		}

		/// <summary>
		/// The <see cref="BinaryStyle"/> represented by this object.
		/// </summary>
		public BinaryStyle Style
		{
			get { return m_style; }
		}

		/// <summary>
		/// So the combobox will display something appropriate.
		/// </summary>
		/// <returns>The description used to construct this object.</returns>
		public override string ToString()
		{
			return m_Description;
		}
		private string m_Description;
	}

	internal class BinaryStyleComboFiller
	{
		private BinaryStyleComboFiller()
		{
		}

		/// <summary>
		/// Populates the binary style combobox.
		/// </summary>
		public static void Populate(System.Windows.Forms.ComboBox combo)
		{
			// Items are added in this fixed order, so any code that selects an entry by index
			// depends on it. Each call adds to the existing items, so calling it twice adds every
			// style twice.
			combo.Items.Add(new StyleItem(BinaryStyle.AnsiText, Messages.GetString("BINARYSTYLE_ANSITEXT")));
			combo.Items.Add(new StyleItem(BinaryStyle.UnicodeText, Messages.GetString("BINARYSTYLE_UNICODETEXT")));
			combo.Items.Add(new StyleItem(BinaryStyle.UTF8Text, Messages.GetString("BINARYSTYLE_UTF8TEXT")));
			combo.Items.Add(new StyleItem(BinaryStyle.Binary, Messages.GetString("BINARYSTYLE_BINARY")));
			combo.Items.Add(new StyleItem(BinaryStyle.Picture, Messages.GetString("BINARYSTYLE_PICTURE")));
		}
	}
}
