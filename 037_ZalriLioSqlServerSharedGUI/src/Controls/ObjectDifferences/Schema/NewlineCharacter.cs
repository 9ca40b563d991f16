/*
 * Marks a character produced from a carriage return or line feed.
 */
namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema
{
	public class NewlineCharacter : HighlightedCharacter
	{
		public NewlineCharacter(string character, bool isDifference) : base(character, isDifference)
		{
		}
	}
}
