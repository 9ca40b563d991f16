/*
 * Returns text before the first newline, without a trailing carriage return; null gives empty.
 */
using System;
using System.Linq;

namespace ZalriLio.Shared.Controls.Utils
{
	public static class StringUtils
	{
		public static string TakeFirstLine(this string text)
		{
			return text?.Split('\n').FirstOrDefault()?.TrimEnd('\r') ?? String.Empty;
		}
	}
}
