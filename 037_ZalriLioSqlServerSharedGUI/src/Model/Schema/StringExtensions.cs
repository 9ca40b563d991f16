/*
 * Cuts a string to at most maxLength characters and returns null or shorter input unchanged.
 */
namespace ZalriLio.SqlServer.SharedGUI.Model.Schema
{
	internal static class StringExtensions
	{
		public static string Truncate(this string input, int maxLength)
		{
			if (input?.Length > maxLength)
				return input.Substring(0, maxLength);
			return input;
		}
	}
}
