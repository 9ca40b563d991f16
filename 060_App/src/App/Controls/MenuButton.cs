using System.Drawing;

namespace App.Controls
{
	/// <summary>
	/// One entry of the file menu's button lists: caption, icon, an optional tag (a recent file's
	/// path) and whether it can be chosen.
	/// </summary>
	internal class MenuButton
	{
		private readonly string text;
		private readonly Image image;
		private readonly object tag;
		private bool enabled = true;

		public MenuButton(string text, Image image)
			: this(text, image, null)
		{
		}

		public MenuButton(string text, Image image, object tag)
		{
			this.text = text;
			this.image = image;
			this.tag = tag;
		}

		public string Text => text;

		public Image Image => image;

		public object Tag => tag;

		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}
	}
}
