/*
 * Stands in for a column value that could not be read, keeping the datatype name and error message
 * for display. Two such values compare as equal, and one compared with anything else returns -1.
 */
using System;
using ZalriLio.Oracle.Common.Datatypes;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.DataCompare
{
	class InvalidData : IComparable
	{
		public string FieldType { get; private set; }

		public string Message { get; set; }

		public InvalidData(string fieldType, string message)
		{
			FieldType = fieldType;
			Message = message;
		}

		public int CompareTo(object obj)
		{
			if (obj is InvalidData)
			{
				return 0;
			}
			return -1;
		}

		public override string ToString()
		{
			return string.Format("Value is invalid for datatype {0} : {1}", FieldType, Message);
		}
	}
}
