/*
 * Builds the comparable wrappers straight from plain values, without a reader. CreateLob goes
 * through the Lob constructor that takes OracleType, which accepts only Clob or Blob and throws
 * ArgumentOutOfRangeException for any other type.
 */
using System;
using ZalriLio.Oracle.Common.Datatypes;
using Devart.Data.Oracle;
using OracleType = ZalriLio.Oracle.Common.Datatypes.OracleType;

namespace ZalriLio.Oracle.DataCompare
{
	static class TestValueFactory
	{
		public static Lob CreateLob(OracleType type, bool unicode, byte[] bytes, bool ignoreWhiteSpace = false, bool ignoreControlCharacters = false)
		{
			return new Lob(type, unicode, bytes, ignoreWhiteSpace, ignoreControlCharacters);
		}

		public static ComparableOracleBinary CreateBinary(byte[] data)
		{
			// The byte array is passed where an OracleBinary is expected, relying on a conversion
			// between the two.
			return new ComparableOracleBinary(data);
		}

		public static ComparableOracleNumber CreateNumber(int value)
		{
			return new ComparableOracleNumber(value);
		}

		public static ComparableOracleNumber CreateNumber(IComparable getNextValue)
		{
			// The argument is unboxed to OracleNumber, so any other IComparable throws
			// InvalidCastException.
			return new ComparableOracleNumber((OracleNumber)getNextValue);
		}

		public static ComparableOracleString CreateString(string value, bool ignoreWhiteSpace = false, bool ignoreControlCharacters = false)
		{
			return new ComparableOracleString(value, ignoreWhiteSpace, ignoreControlCharacters);
		}

		public static ComparableOracleXml CreateXml(string xml, bool ignoreWhiteSpace = false, bool ignoreControlCharacters = false)
		{
			return new ComparableOracleXml(new OracleXml(xml), ignoreWhiteSpace, ignoreControlCharacters);
		}
	}
}
