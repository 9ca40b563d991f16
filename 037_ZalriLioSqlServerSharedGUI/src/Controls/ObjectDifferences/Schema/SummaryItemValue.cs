using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema
{
	/// <summary>
	/// One named value on one side of the detailed differences, highlighted when it is part of a
	/// modification.
	/// </summary>
	public class SummaryItemValue
	{
		public SummaryItemValue(string name, string value, bool shouldHighlight)
		{
			Name = name;
			Value = value;
			ShouldHighlight = shouldHighlight;
		}

		public string Name { get; }

		public string Value { get; }

		public bool ShouldHighlight { get; }
	}

	/// <summary>
	/// A highlighted free-text value shown character by character, each character marked where it
	/// differs from the other side.
	/// </summary>
	public class FreeTextSummaryItemValue : SummaryItemValue
	{
		public FreeTextSummaryItemValue(string name, string value, IEnumerable<HighlightedCharacter> characters)
			: base(name, value, true)
		{
			Characters = characters;
		}

		public IEnumerable<HighlightedCharacter> Characters { get; }
	}
}
