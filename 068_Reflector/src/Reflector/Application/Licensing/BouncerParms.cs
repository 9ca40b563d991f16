/*
 * Bundle of the window icon and three display strings (thank-you text, slogan and window title)
 * that is handed to the licence check. The values can only be set through the constructor, because
 * every property setter is private.
 */
using System.Drawing;

namespace Reflector.Application.Licensing {
	internal class BouncerParms {
		private string thankYouText;

		private string sloganText;

		private string windowTitle;

		private Icon icon;

		internal string ThankYouText {
			get => thankYouText;
			private set => thankYouText = value;
		}

		internal string SloganText {
			get => sloganText;
			private set => sloganText = value;
		}

		internal string WindowTitle {
			get => windowTitle;
			private set => windowTitle = value;
		}

		internal Icon Icon {
			get => icon;
			private set => icon = value;
		}

		internal BouncerParms(Icon icon, string thankYouText, string sloganText, string windowTitle) {
			Icon = icon;
			ThankYouText = thankYouText;
			SloganText = sloganText;
			WindowTitle = windowTitle;
		}
	}
}
