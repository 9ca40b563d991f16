/*
 * Reads one exit-code element, its numeric value attribute and its text, and formats them for help
 * output. Instances sort in ascending order of code.
 */
namespace ZalriLio.Shared.Utils.CommandLine
{
	#region Using Directives

	using System;
	using System.Xml;

	#endregion

	internal class ExitCodeMetaDefinition : AbstractMetaDefinition, IComparable<ExitCodeMetaDefinition>
	{
		#region Constants

		private const string ATTR_VALUE = "value";

		#endregion

		#region Constructors

		internal ExitCodeMetaDefinition(XmlElement element)
			: base(element)
		{ }
			
		#endregion

		#region Properties

		internal int Code
		{
			// Parsed on every read, so a missing or non-numeric value attribute throws here.
			get { return int.Parse(this.GetAttributeStringValue (ATTR_VALUE)); }
		}

		public string Description
		{
			// For code 3 this begins with "    3 - " (padded to five characters), followed by the
			// text passed through FormatFixedWidth with the console width and 8, then trimmed.
			get { return Code.ToString().PadLeft(5) + " - " + StringUtils.FormatFixedWidth(this.Text, ConsoleHelper.Columns, 8).Trim(); }
		}
		#endregion

		#region Methods

		public override string ToString()
		{
			return Description;
		}
		
		#endregion

		#region IComparable<ExitCodeMetaDefinition> Members

		public int CompareTo(ExitCodeMetaDefinition obj)
		{
			// The subtraction gives the sign of the order. For example, 2 compared with 5 gives
			// -3, so 2 sorts first.
			return this.Code - obj.Code;
		}

		#endregion
	}
}
