using System;

namespace App.Controls
{
	/// <summary>
	/// Names the menu button that was clicked or hovered (ClassEventHandler).
	/// </summary>
	internal class ButtonEventArgs : EventArgs
	{
		private readonly MenuButton button;

		public ButtonEventArgs(MenuButton button)
		{
			this.button = button;
		}

		public MenuButton Button => button;
	}
}
