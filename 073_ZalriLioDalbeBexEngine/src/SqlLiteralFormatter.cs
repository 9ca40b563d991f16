/*
 * Turns .NET values into T-SQL literal text and SQL Server type names for generated scripts, and
 * appends error-handling batches between script blocks. FormatValue dispatches on the runtime type
 * to FormatString, FormatDateTime and FormatBinary, or to culture-fixed number formatting.
 * GetSqlTypeName maps the same kinds of values to type names. Floating and decimal numbers use
 * en-US formatting, so the decimal separator is a period whatever the machine's culture.
 */
using System;

internal sealed class SqlLiteralFormatter
{
	/// <summary>
	/// Lowercase hex digits indexed by nibble value.
	/// </summary>
	private static char[] hexDigits = new char[]{
		'0',
		'1',
		'2',
		'3',
		'4',
		'5',
		'6',
		'7',
		'8',
		'9',
		'a',
		'b',
		'c',
		'd',
		'e',
		'f'};

	/// <summary>
	/// useUserOverride false stops user settings from changing the number format.
	/// </summary>
	private static System.Globalization.CultureInfo americanCulture = new System.Globalization.CultureInfo("en-US", false);

	private static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("ZalriLio.DalbeBex.Engine.SqlScriptStrings", Type.GetType("ZalriLio.DalbeBex.Engine.Work").Assembly);

	private SqlLiteralFormatter()
	{
	}

	internal static string FormatDateTime(DateTime value)
	{
		// Produces a quoted yyyyMMdd HH:mm:ss.fff string; ticks finer than a millisecond are
		// dropped.
		return "'" + value.ToString("yyyyMMdd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "'";
	}

	internal static string FormatValue(object value)
	{
		string result;
		if (value == null)
		{
			// A null reference becomes the keyword NULL; FormatString's own lowercase null case is
			// not reached from here.
			result = "NULL";
		}
		else
		{
			if (value is string)
			{
				result = SqlLiteralFormatter.FormatString((string)value);
			}
			else
			{
				if (value is DateTime)
				{
					result = SqlLiteralFormatter.FormatDateTime((DateTime)value);
				}
				else
				{
					if (value is byte[])
					{
						result = SqlLiteralFormatter.FormatBinary((byte[])value);
					}
					else
					{
						if (value is bool)
						{
							if (!(bool)value)
							{
								result = "0";
								return result;
							}
							result = "1";
							return result;
						}
						else
						{
							if (value is double)
							{
								result = ((double)value).ToString(SqlLiteralFormatter.americanCulture.NumberFormat);
							}
							else
							{
								if (value is float)
								{
									result = ((float)value).ToString(SqlLiteralFormatter.americanCulture.NumberFormat);
								}
								else
								{
									if (value is decimal)
									{
										result = ((decimal)value).ToString(SqlLiteralFormatter.americanCulture.NumberFormat);
									}
									else
									{
										if (value is Guid)
										{
											// Guid.ToString() gives the hyphenated form, which is
											// wrapped in braces and then in quotes.
											result = "'{" + value.ToString() + "}'";
										}
										else
										{
											// Integers and every other type fall back to
											// ToString(), which uses the current culture.
											result = value.ToString();
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return result;
	}

	internal static string FormatBinary(byte[] data)
	{
		int length = data.Length;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(length * 2 + 2);
		stringBuilder.Append("0x");
		if (data.Length != 0)
		{
			for (int i = 0; i < length; i++)
			{
				// Example: byte 0xA7 gives (0xA7 & 240) >> 4 = 10, which is 'a', and 0xA7 & 15 =
				// 7, which is '7'.
				stringBuilder.Append(SqlLiteralFormatter.hexDigits[(data[i] & 240) >> 4]);
				stringBuilder.Append(SqlLiteralFormatter.hexDigits[data[i] & 15]);
			}
		}
		return stringBuilder.ToString();
	}

	internal static void AppendBinary(byte[] data, System.Text.StringBuilder builder)
	{
		int length = data.Length;
		builder.Append("0x");
		if (data.Length != 0)
		{
			for (int i = 0; i < length; i++)
			{
				builder.Append(SqlLiteralFormatter.hexDigits[(data[i] & 240) >> 4]);
				builder.Append(SqlLiteralFormatter.hexDigits[data[i] & 15]);
				// After every 128th byte a backslash and CRLF are added, splitting long literals
				// into continued lines.
				if (i % 128 == 127)
				{
					builder.Append("\\\r\n");
				}
			}
			// When the length is a multiple of 128, the last byte also got a continuation, so its
			// three characters are replaced by a plain CRLF. Example: 256 bytes get continuations
			// after bytes 128 and 256, and the second one is replaced.
			if (length % 128 == 0)
			{
				builder.Length -= 3;
				builder.Append("\r\n");
			}
		}
	}

	internal static string FormatString(string value)
	{
		string result;
		if (value == null)
		{
			result = "null";
		}
		else
		{
			if (value.IndexOf('\'') >= 0)
			{
				// Single quotes are doubled, so it's becomes N'it''s'; the N prefix makes it a
				// Unicode literal.
				result = "N'" + value.Replace("'", "''") + "'";
			}
			else
			{
				result = "N'" + value + "'";
			}
		}
		return result;
	}

	internal static string GetSqlTypeName(object value)
	{
		string result;
		if (value is string)
		{
			result = "varchar";
		}
		else
		{
			if (value is int)
			{
				result = "int";
			}
			else
			{
				if (value is long)
				{
					result = "bigint";
				}
				else
				{
					if (value is bool)
					{
						result = "bit";
					}
					else
					{
						if (value is DateTime)
						{
							result = "datetime";
						}
						else
						{
							if (value is decimal)
							{
								result = "decimal";
							}
							else
							{
								if (value is double)
								{
									result = "float";
								}
								else
								{
									if (value is float)
									{
										result = "real";
									}
									else
									{
										if (value is short)
										{
											result = "smallint";
										}
										else
										{
											if (value is byte)
											{
												result = "tinyint";
											}
											else
											{
												if (value is Guid)
												{
													result = "uniqueidentifier";
												}
												else
												{
													// Types not listed here, including byte arrays, give
													// null.
													result = null;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return result;
	}

	internal static void AddErrorHandlingBatches(ZalriLio.SQL.Shared.IBlockWriter writer, ZalriLio.DalbeBex.Engine.Options options)
	{
		// The rollback and #tmpErrors batches are added only when plumbing is not suppressed and
		// the writer is an ExecutionBlock that has written a batch. An ExecutionBlock with nothing
		// written gets no marker, and every other case gets a single marker.
		if ((options & ZalriLio.DalbeBex.Engine.Options.NoSQLPlumbing) == ZalriLio.DalbeBex.Engine.Options.None && writer is ZalriLio.SQL.Shared.ExecutionBlock)
		{
			if (((ZalriLio.SQL.Shared.ExecutionBlock)writer).BatchWritten)
			{
				writer.AddBatchMarker();
				writer.AddBatch("IF @@ERROR<>0 AND @@TRANCOUNT>0 ROLLBACK TRANSACTION");
				writer.AddBatchMarker();
				// If the rollback ended the transaction, a row is logged in #tmpErrors and a new
				// transaction is opened, so later batches still run inside one.
				writer.AddBatch("IF @@TRANCOUNT=0 BEGIN INSERT INTO #tmpErrors (Error) SELECT 1 BEGIN TRANSACTION END");
				writer.AddBatchMarker();
				return;
			}
		}
		else
		{
			writer.AddBatchMarker();
		}
	}

	internal static System.Resources.ResourceManager ResourceManager()
	{
		return SqlLiteralFormatter.resourceManager;
	}
}
