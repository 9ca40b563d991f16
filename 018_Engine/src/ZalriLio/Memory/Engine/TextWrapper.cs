namespace ZalriLio.Memory.Engine
{
	/// <summary>
	/// Passes message text through to the exception that shows it.
	/// </summary>
	internal static class TextWrapper
	{
		internal static string FromText(string text)
		{
			return text;
		}

		internal static string ToText(string text)
		{
			return text;
		}
	}
}
