using System;
using System.Data.Sql;
using System.Data.SqlTypes;
using ZalriLio.SQL.Shared;

namespace ZalriLio.SQLDataCompare.Engine
{
	/// <summary>
	/// Members carry explicit numbers, so new members should take new values instead of reusing old
	/// ones.
	/// </summary>
	public enum FieldType
	{
		/// <summary>
		/// Indicates no specific types have been set
		/// </summary>
		Empty=0,

		/// <summary>
		/// 8 bit signed integer
		/// </summary>
		Integer8=1,
		/// <summary>
		/// 16 bit signed integer
		/// </summary>
		Integer16=2,
		/// <summary>
		/// 32 bit signed integer
		/// </summary>
		Integer32=3,
		/// <summary>
		/// 64 bit signed integer
		/// </summary>
		Integer64=4,
		/// <summary>
		/// 8 bit unsigned integer
		/// </summary>
		Byte=5,
		/// <summary>
		/// 16 bit unsigned integer
		/// </summary>
		UInteger16=6,
		/// <summary>
		/// 32 bit unsigned integer
		/// </summary>
		UInteger32=7,
		/// <summary>
		/// 64 bit unsigned integer
		/// </summary>
		UInteger64=8,
		/// <summary>
		/// Singe (independant of native language)
		/// </summary>
		Single=9,
		/// <summary>
		/// Boolean (independant of native language)
		/// </summary>
		Boolean=10,
		/// <summary>
		/// A string
		/// </summary>
		String=11,
		/// <summary>
		/// Represents an 8-byte floating-point number.
		/// </summary>
		Double=12,
		/// <summary>
		/// Date time
		/// </summary>
		Date=13,
		/// <summary>
		/// A binary object
		/// </summary>
		Binary=14,
		/// <summary>
		/// Unlike its neighbours, Decimal has no summary.
		/// </summary>
		Decimal=15,
		/// <summary>
		/// A mixed type
		/// </summary>
		Object=16,

		/// <summary>
		/// A CLR type
		/// </summary>
		Clr=17

	} //end of enum

}
