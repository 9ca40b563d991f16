/*
 * Lets a painter seek a character, then step through its formats.
 */
namespace ZalriLio.SQL.Controls
{
	public interface ICharacterFormatProvider
	{
		CharacterFormat CurrentFormat
		{
			get;
		}
		void MoveTo(int charIndex);
		bool GetNextFormat(int maxChar);
	}
}
