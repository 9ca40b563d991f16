/*
 * Static helpers read one column of an IDataReader, or one parameter Value of an IDbCommand, by
 * index and convert it with System.Convert. They return the supplied default when the value is
 * DBNull or the conversion throws one of the caught exceptions; the short overloads use an empty
 * string, 0 or DateTime.MinValue. Other exceptions, such as an out-of-range index, propagate.
 */
using System;
using System.Data;
using System.Data.SqlClient;
namespace ZalriLio.SQLBackup.Engine
{
	internal class DataConvert
	{
		public static string ToString(IDataReader reader, int iParam, string defaultValue)
		{
			if (!reader.IsDBNull(iParam))
			{
				// InvalidCast, Format and Overflow exceptions are all swallowed here, so any
				// conversion failure yields defaultValue.
				try
				{
					string text = Convert.ToString(reader.GetValue(iParam));
					if (text != null)
					{
						return text;
					}
				}
				catch (InvalidCastException)
				{
				}
				catch (FormatException)
				{
				}
				catch (OverflowException)
				{
				}
			}
			return defaultValue;
		}

		public static string ToString(IDataReader reader, int iParam)
		{
			return DataConvert.ToString(reader, iParam, string.Empty);
		}

		public static int ToInt32(IDataReader reader, int iParam, int defaultValue)
		{
			if (!reader.IsDBNull(iParam))
			{
				try
				{
					// OverflowException is not caught here, so a value such as 3000000000 throws
					// rather than returning defaultValue.
					return Convert.ToInt32(reader.GetValue(iParam));
				}
				catch (InvalidCastException)
				{
				}
				catch (FormatException)
				{
				}
			}
			return defaultValue;
		}

		public static int ToInt32(IDataReader reader, int iParam)
		{
			return DataConvert.ToInt32(reader, iParam, 0);
		}

		/// <summary>
		/// The default is an int and is widened to long on return.
		/// </summary>
		public static long ToInt64(IDataReader reader, int iParam, int defaultValue)
		{
			if (!reader.IsDBNull(iParam))
			{
				try
				{
					return Convert.ToInt64(reader.GetValue(iParam));
				}
				catch (InvalidCastException)
				{
				}
				catch (FormatException)
				{
				}
			}
			return (long)defaultValue;
		}

		public static long ToInt64(IDataReader reader, int iParam)
		{
			return DataConvert.ToInt64(reader, iParam, 0);
		}

		public static DateTime ToDateTime(IDataReader reader, int iParam, DateTime defaultValue)
		{
			if (!reader.IsDBNull(iParam))
			{
				try
				{
					// Converts through the string form from ToString, so the result is parsed with
					// the current culture's date format.
					return Convert.ToDateTime(DataConvert.ToString(reader, iParam));
				}
				catch (InvalidCastException)
				{
				}
				catch (FormatException)
				{
				}
				catch (OverflowException)
				{
				}
			}
			return defaultValue;
		}

		public static DateTime ToDateTime(IDataReader reader, int iParam)
		{
			return DataConvert.ToDateTime(reader, iParam, DateTime.MinValue);
		}

		public static string ToString(IDbCommand command, int iParam, string defaultValue)
		{
			// Reads the parameter's Value, which for an output parameter holds what the command
			// set after execution. A null Value is not DBNull, so Convert yields an empty string
			// or 0 instead of the default.
			object value = ((IDataParameter)command.Parameters[iParam]).Value;
			if (!System.Convert.IsDBNull(value))
			{
				try
				{
					string text = System.Convert.ToString(value);
					if (text != null)
					{
						return text;
					}
				}
				catch (InvalidCastException)
				{
				}
				catch (FormatException)
				{
				}
			}
			return defaultValue;
		}

		public static string ToString(IDbCommand command, int iParam)
		{
			return DataConvert.ToString(command, iParam, string.Empty);
		}

		public static int ToInt32(IDbCommand command, int iParam, int defaultValue)
		{
			object value = ((IDataParameter)command.Parameters[iParam]).Value;
			if (!System.Convert.IsDBNull(value))
			{
				try
				{
					return System.Convert.ToInt32(value);
				}
				catch (InvalidCastException)
				{
				}
				catch (FormatException)
				{
				}
			}
			return defaultValue;
		}

		public static int ToInt32(IDbCommand command, int iParam)
		{
			return DataConvert.ToInt32(command, iParam, 0);
		}

		public static long ToInt64(IDbCommand command, int iParam, int defaultValue)
		{
			object value = ((IDataParameter)command.Parameters[iParam]).Value;
			if (!System.Convert.IsDBNull(value))
			{
				try
				{
					return System.Convert.ToInt64(value);
				}
				catch (InvalidCastException)
				{
				}
				catch (FormatException)
				{
				}
			}
			return (long)defaultValue;
		}

		public static long ToInt64(IDbCommand command, int iParam)
		{
			return DataConvert.ToInt64(command, iParam, 0);
		}

		public static DateTime ToDateTime(IDbCommand command, int iParam, DateTime defaultValue)
		{
			// There is no DBNull check here: a DBNull parameter becomes an empty string through
			// ToString, DateTime.Parse then throws FormatException, and defaultValue is returned.
			try
			{
				DateTime result = DateTime.Parse(DataConvert.ToString(command, iParam));
				return result;
			}
			catch (InvalidCastException)
			{
			}
			catch (FormatException)
			{
			}
			return defaultValue;
		}

		public static DateTime ToDateTime(IDbCommand command, int iParam)
		{
			return DataConvert.ToDateTime(command, iParam, System.DateTime.MinValue);
		}
	}
}
