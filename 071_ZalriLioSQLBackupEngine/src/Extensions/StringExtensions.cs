using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine.Extensions
{
	internal static class StringExtensions
	{
		/// <summary>
		/// string.Join over any sequence of strings, such as an FList.
		/// </summary>
		public static string Join(string separator, IEnumerable<string> values)
		{
			return string.Join(separator, values);
		}
	}
}
