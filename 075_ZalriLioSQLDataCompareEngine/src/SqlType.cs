using System;

namespace ZalriLio.SQLDataCompare.Engine
{
	/// <summary>
	/// Specifies the type of a column, parameter, or property.
	/// </summary>
	public enum SqlType
	{
		/// <summary>
		/// Indicates that no specific data type overrides have been specified.
		/// </summary>
		Empty=0,
		/// <summary>
		/// SqlType numbering differs from FieldType, so the two cannot be cast into each other by
		/// value.
		/// </summary>
		Binary=1,
		Integer64=2,
		String=3,
		UnicodeString=4,
		DateTime=5,
		Decimal=6,
		Double=7,
		Money=8,
		Single=9,
		Integer32=10,
		Integer16=11,
		Object=12,
		Byte=13,
		Guid=14,
		Integer8=15,
		Timestamp=16,
		Boolean=17,
		Text=18,
		UnicodeText=19,
		VarBinary=20,

		Xml=21,
		Clr=22
	}
}
