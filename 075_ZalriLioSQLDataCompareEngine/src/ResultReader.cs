/*
 * Wraps SQL date and date/time text in values that can be compared and hashed, storing each in
 * ANSI year-month-day order. Each subclass checks its input in a static GetANSI against a US or
 * ANSI pattern before the base constructor runs, reordering US dates to ANSI. The base class
 * compares, tests equality and hashes using the stored ANSI text. ToString and the explicit string
 * conversions turn the stored value back into US order.
 */
using System;
using System.Text.RegularExpressions;

namespace ZalriLio.SQLDataCompare.Engine
{
	#region SqlDateTimeString
	internal abstract class SqlDateTimeString : IComparable, IComparable<SqlDateTimeString>, IEquatable<SqlDateTimeString>
	{
		/// <summary>
		/// Both patterns anchor only at the start and match just the date, so Replace reorders the
		/// date and leaves any time or offset after it as it was.
		/// </summary>
		protected static readonly Regex s_MatchUSDateRegex = new Regex((@"^(?<month>\d{2})/(?<day>\d{2})/(?<year>\d{4})"));
		protected static readonly Regex s_MatchANSIDateRegex = new Regex((@"^(?<year>\d{4})-(?<month>\d{2})-(?<day>\d{2})"));
		protected const string USDATEFORMAT = "${month}/${day}/${year}";
		protected const string ANSIDATEFORMAT = "${year}-${month}-${day}";

		private readonly string m_Value;

		protected static string ANSIToUS(string ansi)
		{
			return s_MatchANSIDateRegex.Replace(ansi, USDATEFORMAT);
		}

		protected SqlDateTimeString(string ansi)
		{
			m_Value = ansi;
		}

		public string USValue
		{
			get
			{
				return ANSIToUS(m_Value);
			}
		}

		public string ANSIValue
		{
			get
			{
				return m_Value;
			}
		}

		public override string ToString()
		{
			return (USValue);
		}

		/// <summary>
		/// Because the ANSI fields are fixed width and largest unit first, comparing the text
		/// follows date order for values in the same format; a null argument, or a
		/// non-SqlDateTimeString passed through the object overload, throws NullReferenceException
		/// at value.ANSIValue.
		/// </summary>
		public virtual int CompareTo(SqlDateTimeString value)
		{
			return m_Value.CompareTo(value.ANSIValue);
		}

		public int CompareTo(object value)
		{
			return CompareTo(value as SqlDateTimeString);
		}

		/// <summary>
		/// The exact runtime types must match, so a DateString and a DateTime2String holding the
		/// same text are not equal.
		/// </summary>
		public bool Equals(SqlDateTimeString obj)
		{
			if (ReferenceEquals(obj, null) || GetType() != obj.GetType())
			{
				return false;
			}
			return (0 == CompareTo(obj));
		}

		public override bool Equals(object value)
		{
			return Equals(value as SqlDateTimeString);
		}

		public override int GetHashCode()
		{
			return m_Value.GetHashCode();
		}
	}
	#endregion

	#region DateString
	internal class DateString : SqlDateTimeString
	{
		#region Static
		private static readonly Regex s_ValidateUSRegex = new Regex(@"^\d{2}/\d{2}/\d{4}( \d{2}:\d{2}:\d{2}(\.\d{1,7})?)?$");
		private static readonly Regex s_ValidateANSIRegex = new Regex(@"^\d{4}-\d{2}-\d{2}( \d{2}:\d{2}:\d{2}(\.\d{1,7})?)?$");
		private static readonly char[] s_SplitChars = new[] { ' ' };

		/// <summary>
		/// Keeps only the part before the first space, so "2020-01-31 12:00:00" is stored as
		/// "2020-01-31", and values differing only in time compare equal; "01/31/2020" becomes
		/// "2020-01-31".
		/// </summary>
		private static string GetANSI(string value)
		{
			if (s_ValidateANSIRegex.IsMatch(value))
			{
				var split = value.Split(s_SplitChars);
				return split[0];
			}
			if (s_ValidateUSRegex.IsMatch(value))
			{
				var split = value.Split(s_SplitChars);
				return s_MatchUSDateRegex.Replace(split[0], ANSIDATEFORMAT);
			}
			throw new ArgumentException("value is not a valid Date string", "value");
		}

		public static explicit operator string(DateString obj)
		{
			return obj.USValue;
		}

		#endregion
		public DateString(string value)
			: base(GetANSI(value))
		{
		}
	}
	#endregion

	#region DateTime2String
	internal class DateTime2String : SqlDateTimeString
	{
		#region Static
		private static readonly Regex s_ValidateUSRegex = new Regex(@"^\d{2}/\d{2}/\d{4} \d{2}:\d{2}:\d{2}(\.\d{1,7})?$");
		private static readonly Regex s_ValidateANSIRegex = new Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}(\.\d{1,7})?$");

		/// <summary>
		/// A time part is required here, and the whole string is kept, so the time takes part in
		/// comparisons.
		/// </summary>
		private static string GetANSI(string value)
		{
			if (s_ValidateANSIRegex.IsMatch(value))
			{
				return value;
			}
			if (s_ValidateUSRegex.IsMatch(value))
			{
				return s_MatchUSDateRegex.Replace(value, ANSIDATEFORMAT);
			}
			throw new ArgumentException("value is not a valid Date string", "value");
		}

		public static explicit operator string(DateTime2String obj)
		{
			return obj.USValue;
		}
		#endregion
		public DateTime2String(string value)
			: base(GetANSI(value))
		{
		}
	}
	#endregion

	#region DateTimeOffsetString
	internal class DateTimeOffsetString : SqlDateTimeString
	{
		#region Static
		/// <summary>
		/// The offset must be a sign followed by hh:mm, separated from the time by a space.
		/// </summary>
		private static readonly Regex s_ValidateUSRegex = new Regex(@"^\d{2}/\d{2}/\d{4} \d{2}:\d{2}:\d{2}(\.\d{1,7})? (\+|-)\d{2}:\d{2}$");
		private static readonly Regex s_ValidateANSIRegex = new Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}(\.\d{1,7})? (\+|-)\d{2}:\d{2}$");

		private static string GetANSI(string value)
		{
			if (s_ValidateANSIRegex.IsMatch(value))
			{
				return value;
			}
			if (s_ValidateUSRegex.IsMatch(value))
			{
				return s_MatchUSDateRegex.Replace(value, ANSIDATEFORMAT);
			}
			throw new ArgumentException("value is not a valid DateTimeOffset string", "value");
		}

		#endregion
		public DateTimeOffsetString(string value)
			: base(GetANSI(value))
		{
		}

		/// <summary>
		/// Both sides pass through SwitchSign before the text comparison.
		/// </summary>
		public override int CompareTo(SqlDateTimeString value)
		{
			return SwitchSign(ANSIValue).CompareTo(SwitchSign(value.ANSIValue));
		}

		/// <summary>
		/// When the text contains a '+', every '+' becomes '-'; otherwise every '-' becomes '+',
		/// including the date separators.
		/// </summary>
		private static string SwitchSign(string str)
		{
			if (str.Contains("+"))
			{
				return str.Replace('+', '-');
			}
			return str.Replace('-', '+');
		}

		public static explicit operator string(DateTimeOffsetString obj)
		{
			return obj.USValue;
		}
	}
	#endregion
}
