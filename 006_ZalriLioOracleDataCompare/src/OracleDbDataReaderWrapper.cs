/*
 * Wraps a provider reader so that GetProviderSpecificValue returns values that compare under the
 * chosen options. XML, LOBs, intervals, binaries, timestamps, dates and strings each get their own
 * IComparable wrapper, and other values pass through. A value that fails to read becomes
 * InvalidData instead of an exception.
 */
using System;
using System.Data;
using System.Data.Common;
using ZalriLio.Oracle.DataCompare.Settings;
using Devart.Data.Oracle;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Shared.Utils.ExtensionMethods;

namespace ZalriLio.Oracle.DataCompare
{
	class OracleDbDataReaderWrapper : DbDataReaderWrapperBase
	{
		private readonly IComparisonOptions m_ComparisonSettings;

		public OracleDbDataReaderWrapper(DbDataReader wrapperReader, IComparisonOptions comparisonSettings) : base(wrapperReader)
		{
			if (comparisonSettings == null) throw new ArgumentNullException("comparisonSettings");
			m_ComparisonSettings = comparisonSettings;
		}

		public override object GetProviderSpecificValue(int ordinal)
		{
			object value;
			try
			{
				value = WrapperReader.GetProviderSpecificValue(ordinal);
			}
			catch (Exception ex)
			{
				// A cell that cannot be fetched becomes InvalidData carrying the column's datatype
				// name, so reading continues past it.
				value = new InvalidData(WrapperReader.GetDataTypeName(ordinal), ex.Message);
			}

			if (DatatypeUtils.IsOracleNumberNanBug(value))
			{
				value = new OracleNumber(DatatypeUtils.s_Nan);
			}

			var oracleXml = value as OracleXml;
			if (oracleXml != null)
			{
				// Null XML is returned as DBNull rather than as a wrapper.
				if (oracleXml.IsNull) {
					return DBNull.Value;
				}

				return new ComparableOracleXml(oracleXml, m_ComparisonSettings.IgnoreWhiteSpace, m_ComparisonSettings.IgnoreControlCharacters);
			}

			var lob = value as OracleLob;
			if (lob != null)
			{
				// The whole LOB is read into memory. The connection's Unicode flag decides how Lob
				// later decodes the bytes, and DataComparer.ReturnCorrectLob chooses what is
				// finally returned.
				var bytes = new byte[lob.Length];
				lob.Read(bytes, 0, bytes.Length);
				return DataComparer.ReturnCorrectLob(new Lob(lob.LobType, lob.Connection.Unicode, bytes, m_ComparisonSettings.IgnoreWhiteSpace, m_ComparisonSettings.IgnoreControlCharacters), m_ComparisonSettings);
			}

			if (value is OracleIntervalDS)
			{
				return new ComparableOracleIntervalDs((OracleIntervalDS)value);
			}

			if (value is OracleBinary)
			{
				return new ComparableOracleBinary((OracleBinary)value);
			}

			// With IgnoreDateTypeDifferences set, a null in a TIMESTAMP column becomes a wrapper
			// around OracleTimeStamp.Null with the custom comparer. Without that option such nulls
			// fall through and come back as DBNull.
			if (value is OracleTimeStamp || (m_ComparisonSettings.IgnoreDateTypeDifferences && value is DBNull && WrapperReader.GetDataTypeName(ordinal) == "TIMESTAMP"))
			{
				var comparer = DatatypeUtils.GetCustomDateTypeComparer<ComparableOracleTimestamp>(m_ComparisonSettings);
				if (value is DBNull)
				{
					return new ComparableOracleTimestamp(OracleTimeStamp.Null, comparer);
				}

				var ts = (OracleTimeStamp) value;
				// Offsets outside -13:00 to +14:00 are rejected: +14:30 throws, while +14:00 and
				// -13:00 themselves pass.
				if ((ts.TimeZoneOffset < TimeSpan.FromHours(-13)) || (ts.TimeZoneOffset > TimeSpan.FromHours(14)))
				{
					throw new InvalidOperationException("Invalid timezone value retrieved.");
				}

				return new ComparableOracleTimestamp(ts, DatatypeUtils.GetCustomDateTypeComparer<ComparableOracleTimestamp>(m_ComparisonSettings));
			}

			if (value is OracleDate || (m_ComparisonSettings.IgnoreDateTypeDifferences && value is DBNull && WrapperReader.GetDataTypeName(ordinal) == "DATE"))
			{
				var comparer = DatatypeUtils.GetCustomDateTypeComparer<ComparableOracleDate>(m_ComparisonSettings);
				return new ComparableOracleDate(value is DBNull ? OracleDate.Null : (OracleDate)value, comparer);
			}

			if (value is OracleString)
			{
				if (m_ComparisonSettings.TrimTrailingSpaces)
				{
					var oracleStr = (OracleString)value;
					// Only non-null strings ending in a space are trimmed. A string made only of
					// spaces, such as three blanks, trims to empty and is returned as DBNull.
					if (!oracleStr.IsNull && (oracleStr.Value != null) && (oracleStr.Value.EndsWith(" ")))
					{
						var s = oracleStr.Value.TrimEnd(s_Space);
						if (!string.IsNullOrEmpty(s))
						{
							return new ComparableOracleString(new OracleString(s), m_ComparisonSettings.IgnoreWhiteSpace, m_ComparisonSettings.IgnoreControlCharacters);
						}
						return DBNull.Value;
					}
				}

				return new ComparableOracleString((OracleString)value, m_ComparisonSettings.IgnoreWhiteSpace, m_ComparisonSettings.IgnoreControlCharacters);
			}

			return value;
		}

		private static readonly char[] s_Space = new[]{' '};
	}
}
