using System.Drawing;

namespace App.Core
{
	/// <summary>
	/// The string formats the lists and grids draw their text with (AppHost.StringFormats).
	/// Written for this build from its callers; the original class is in no file. List: one line,
	/// left, vertically centred, cut with an ellipsis; ListRight: the same, right-aligned; Area:
	/// wrapped text from the top left.
	/// </summary>
	internal class TextFormats
	{
		public TextFormats()
		{
			List = new StringFormat(StringFormatFlags.NoWrap)
			{
				Alignment = StringAlignment.Near,
				LineAlignment = StringAlignment.Center,
				Trimming = StringTrimming.EllipsisCharacter
			};
			ListRight = new StringFormat(List)
			{
				Alignment = StringAlignment.Far
			};
			Area = new StringFormat
			{
				Alignment = StringAlignment.Near,
				LineAlignment = StringAlignment.Near,
				Trimming = StringTrimming.EllipsisWord
			};
		}

		public StringFormat List { get; private set; }

		public StringFormat ListRight { get; private set; }

		public StringFormat Area { get; private set; }
	}
}
