using System;
using System.Text.RegularExpressions;

namespace ZalriLio.Oracle.Utils
{
	/// <summary>
	/// Utitility methods for dealing with enum vaues.
	/// </summary>
	public static class EnumUtils
	{ 
		/// <summary>
		/// Parses a value as an enum if possible. Returns a default value if unable
		/// to parse.
		/// </summary>
		/// <param name="value">The value to parse.</param>
		/// <param name="defaultValue">The value to return if the value cannot be parsed.</param>
		/// <param name="ignoreCase">Whether to ignore case when parsing.</param>
		public static T ParseOrDefault<T>(string value, T defaultValue, bool ignoreCase = false)
			where T : struct =>
			Enum.TryParse(value, ignoreCase, out T output) ? output : defaultValue;

		/// <summary>
		/// Parse a string into an enum value for the specified type.
		/// </summary>
		/// <typeparam name="T">The enum for which to parse.</typeparam>
		/// <param name="valueName">The value of the enum type to find.  Can have all spaces removed.  Case-insensitive.</param>
		/// <returns>The value parsed from the specified name.</returns>
		public static T ParseEnumValue<T>(this string valueName) where T : struct
		{ 
			// Null gives the default value. Spaces and underscores are removed and case is
			// ignored, so "my_value" matches MyValue.
			if(valueName == null)
				return new T();
			
			try
			{
				return (T)Enum.Parse(typeof(T), valueName.Replace(" ", "").Replace("_", ""), true);
			}
			catch(ArgumentException)
			{
				return new T();
			}
		}

		/// <summary>
		/// Like ParseEnumValue, but an empty string also gives the default, and underscores are
		/// kept.
		/// </summary>
		public static T ParseNullEnumValue<T>(this string valueName) where T : struct
		{
			if (string.IsNullOrEmpty(valueName))
				return new T();

			try
			{
				return (T)Enum.Parse(typeof(T), valueName.Replace(" ", ""), true);
			}
			catch (ArgumentException)
			{
				return new T();
			}
		}


		/// <summary>
		/// Tries to parse the specified value from the name.
		/// </summary>
		/// <typeparam name="T">The enum type for which to parse.</typeparam>
		/// <param name="valueName">The value to parse.</param>
		/// <param name="enumValue">The value to return.</param>
		/// <returns>True if the value was successfully parsed.</returns>
		public static bool TryParseEnumValue<T>(string valueName, out T enumValue) where T : struct
		{
			if (valueName == null)
			{
				enumValue = new T();
				return false;
			}

			try
			{
				// Spaces are removed and case is ignored; a parse failure yields default(T) and
				// false.
				enumValue = (T)Enum.Parse(typeof(T), valueName.Replace(" ", ""), true);
				return true;
			}
			catch (ArgumentException)
			{
				enumValue = new T();
				return false;
			}
		}

		/// <summary>
		/// Matches a lower-case letter followed by an upper-case one, which is where a space is
		/// inserted.
		/// </summary>
		private static readonly Regex s_UnCamelCaseRegex = new Regex(@"(\p{Ll})(\p{Lu})", RegexOptions.Compiled);

		/// <summary>
		/// Return the enum name with camel cases converted to spaces.
		/// E.g., will convert "MyEnum" to "MY ENUM"
		/// </summary>
		public static string GetEnumName<T>(T enumVal) where T : struct
		{
			return s_UnCamelCaseRegex.Replace(enumVal.ToString(), "$1 $2").ToUpper();
		}

		/// <summary>
		/// Return the enum named with camel cases converted to spaces and the right
		/// cases.
		/// E.g., will convert "MyEnum" to "My enum"
		/// </summary>
		public static string GetEnumString<T>(T enumVal) where T : struct
		{
			string enumName = s_UnCamelCaseRegex.Replace(enumVal.ToString(), "$1 $2");
			// Throws if the name is empty; only the first character keeps its case.
			return enumName[0] + enumName.Substring(1).ToLower();
		}
	}
}
