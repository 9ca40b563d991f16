namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// The kinds of large text value a <see cref="TextLOBExtract"/> can hold.
	/// </summary>
	internal static class LobTypes
	{
		internal enum LobKind
		{
			Text,
			NText
		}
	}
}
