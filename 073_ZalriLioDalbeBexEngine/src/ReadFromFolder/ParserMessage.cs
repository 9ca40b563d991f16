/*
 * Immutable record of one parser message: its type, file, line number, line text and an optional
 * error string.
 */
using System.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public sealed class ParserMessage
	{
		private readonly ParserMessageType m_Type;

		private readonly FileInfo m_File;

		private readonly int m_LineNumber;

		private readonly string m_LineText;

		private readonly string m_ErrorString;

		public ParserMessageType Type => m_Type;

		public FileInfo File => m_File;

		public int LineNumber => m_LineNumber;

		public string LineText => m_LineText;

		public string ErrorString => m_ErrorString;

		/// <summary>
		/// errorString defaults to null for message types that carry none.
		/// </summary>
		internal ParserMessage(ParserMessageType type, FileInfo file, int lineNumber, string lineText, string errorString = null)
		{
			m_Type = type;
			m_File = file;
			m_LineNumber = lineNumber;
			m_LineText = lineText;
			m_ErrorString = errorString;
		}

		/// <summary>
		/// Only ReferenceNotFound messages are expected to carry an error string.
		/// </summary>
		public static bool HasErrorString(ParserMessageType type)
		{
			return type == ParserMessageType.ReferenceNotFound;
		}
	}
}
