/*
 * Builds six 8.5-point Tahoma fonts once in the constructor, one for each style the properties
 * name, and returns those same instances every time. AppHost keeps a single FontCache, so callers
 * share these fonts and should treat them as owned by the cache rather than dispose them.
 */
using System.Drawing;

namespace App.Core
{
	internal class FontCache
	{
		public FontCache()
		{
			this.dialogFont = new Font("Tahoma", 8.5f, FontStyle.Regular);
			this.dialogBoldFont = new Font("Tahoma", 8.5f, FontStyle.Bold);
			this.dialogItalicFont = new Font("Tahoma", 8.5f, FontStyle.Italic);
			this.dialogUnderlineFont = new Font("Tahoma", 8.5f, FontStyle.Underline);
			// Bold and Italic are combined as flags in one FontStyle value.
			this.dialogBoldItalicFont = new Font("Tahoma", 8.5f, FontStyle.Bold | FontStyle.Italic);
			this.dialogStrikeoutFont = new Font("Tahoma", 8.5f, FontStyle.Strikeout);
		}

		public Font Dialog
		{
			get
			{
				return this.dialogFont;
			}
		}

		public Font DialogBold
		{
			get
			{
				return this.dialogBoldFont;
			}
		}

		public Font DialogItalic
		{
			get
			{
				return this.dialogItalicFont;
			}
		}

		public Font DialogUnderline
		{
			get
			{
				return this.dialogUnderlineFont;
			}
		}

		public Font DialogBoldItalic
		{
			get
			{
				return this.dialogBoldItalicFont;
			}
		}

		public Font DialogStrikeout
		{
			get
			{
				return this.dialogStrikeoutFont;
			}
		}

		private readonly Font dialogFont;

		private readonly Font dialogBoldFont;

		private readonly Font dialogItalicFont;

		private readonly Font dialogUnderlineFont;

		private readonly Font dialogBoldItalicFont;

		private readonly Font dialogStrikeoutFont;
	}
}
