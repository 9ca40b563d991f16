namespace ZalriLio.LogRescue.UI
{
	/// <summary>
	/// How the comparison view shows a binary field value: as text in an encoding, as bytes, or as
	/// a picture (the style combo's items, <see cref="StyleItem"/>).
	/// </summary>
	internal enum BinaryStyle
	{
		AnsiText,
		UnicodeText,
		UTF8Text,
		Binary,
		Picture
	}

	internal partial class StyleItem
	{
		private BinaryStyle m_style;
	}
}
