/*
 * Holds the icon and texts for an about window. Every property has a private setter, so the values
 * are fixed once the constructor assigns them.
 */
using System.Drawing;

namespace RichTextFormatting
{
	internal class AboutInfo
	{
		private string _text;
		private string _sloganText;
		private string _windowTitle;
		private Icon _icon;

		internal AboutInfo(Icon icon, string thankYouText, string sloganText, string windowTitle)
		{
			Icon = icon;
			ThankYouText = thankYouText;
			SloganText = sloganText;
			WindowTitle = windowTitle;
		}
		
		internal string ThankYouText
		{
			// Backed by _text, not by a field named after the property.
			get { return _text; }
			private set { _text = value; }
		}

		internal string SloganText
		{
			get { return _sloganText; }
			private set { _sloganText = value; }
		}

		internal string WindowTitle
		{
			get { return _windowTitle; }
			private set { _windowTitle = value; }
		}

		internal Icon Icon
		{
			get { return _icon; }
			private set { _icon = value; }
		}
	}
}
