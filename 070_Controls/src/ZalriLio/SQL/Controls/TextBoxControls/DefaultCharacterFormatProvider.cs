using System.Drawing;

namespace ZalriLio.Shared.Controls.TextBoxControls
{
	/// <summary>
	/// Plain window text with one selected run from selectionStart up to, not including, selectionEnd.
	/// </summary>
	public class DefaultCharacterFormatProvider : ICharacterFormatProvider
	{
		private int selectionStart;
		private int selectionEnd;
		private int charIndex;
		private CharacterFormat currentFormat;

		public DefaultCharacterFormatProvider(int selectionStart, int selectionEnd)
		{
			this.selectionStart = selectionStart;
			this.selectionEnd = selectionEnd;
		}

		public CharacterFormat CurrentFormat
		{
			get { return currentFormat; }
		}

		public void MoveTo(int charIndex)
		{
			this.charIndex = charIndex;
		}

		public bool GetNextFormat(int maxChar)
		{
			if (charIndex > maxChar)
				return false;
			bool selected = charIndex >= selectionStart && charIndex < selectionEnd;
			currentFormat = new CharacterFormat(charIndex, SystemColors.WindowText, Color.Transparent, selected);
			// The next run starts where the selected state changes, or past maxChar when it doesn't.
			if (charIndex < selectionStart)
				charIndex = selectionStart;
			else if (charIndex < selectionEnd)
				charIndex = selectionEnd;
			else
				charIndex = maxChar + 1;
			return true;
		}
	}
}
