/*
 * Maps a ScriptEncodingType to an Encoding. UTF8 omits the byte order mark, UTF8_BOM emits one,
 * and unknown values throw ArgumentException.
 */
using System;
using System.Text;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public static class ScriptEncoder
	{
		public static Encoding GetEncoding(ScriptEncodingType set)
		{
			return set switch
			{
				ScriptEncodingType.ASCII => Encoding.ASCII, 
				ScriptEncodingType.UTF16 => Encoding.Unicode, 
				ScriptEncodingType.UTF8 => new UTF8Encoding(false), 
				ScriptEncodingType.UTF8_BOM => Encoding.UTF8, 
				ScriptEncodingType.Windows1252 => Encoding.GetEncoding(1252), 
				_ => throw new ArgumentException("Invalid encoding specified"), 
			};
		}
	}
}
