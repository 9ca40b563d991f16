using System;
using System.Globalization;
using ZalriLio.Oracle.Common.Datatypes;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.DataCompare
{
	/// <summary>
	/// A wrapper class for Oracle number.  Equality is implemented, trailing zeros after the decimal places
	/// count as equal.
	/// </summary>
	internal class ComparableOracleNumber : IComparable
	{
		public readonly OracleNumber OracleNumber;

		public ComparableOracleNumber(OracleNumber oracleNumber)
		{
			OracleNumber = oracleNumber;
		}

		public int CompareTo(object obj)
		{
			var num = obj as ComparableOracleNumber;
			if (num != null)
			{
				return OracleNumber.CompareTo(num.OracleNumber);
			}

			// this handles the scenario where the column contains a null or a value of another type
			// that needs to be compared to an Oracle number; the comparison is left to OracleNumber.CompareTo.
			return OracleNumber.CompareTo(obj);
		}

		public override string ToString()
		{
			// Invariant culture keeps the decimal point as "." whatever the machine settings are.
			return OracleNumber.ToString(CultureInfo.InvariantCulture);
		}

		public decimal Value { get { return OracleNumber.Value; } }
	}
}
