/*
 * Carries the name of a datatype not supported in direct mode; the explanatory text comes from
 * ToString, not Message.
 */
using System;

namespace ZalriLio.Oracle.DataCompare
{
	public class UnsupportedDataTypeException : Exception
	{
		private readonly string m_UnsupportedDatatype;

		public UnsupportedDataTypeException(string unsupportedDatatype)
		{
			m_UnsupportedDatatype = unsupportedDatatype;
		}

		public override string ToString()
		{
			return "The datatype " + m_UnsupportedDatatype + " is not supported in direct mode.";
		}
	}
}
