/*
 * A parser message tied to a file and a line number, with the line text, an error string and a
 * message type.
 */
using System.IO;

namespace ZalriLio.SqlServer.SharedGUI.Forms.ParserMessages
{
	public interface IParserMessage
	{
		int LineNumber { get; }

		FileInfo File { get; }

		string LineText { get; }

		string ErrorString { get; }

		ParserMessageType Type { get; }
	}

	/// <summary>
	/// The kinds of parser message a message can report.
	/// </summary>
	public enum ParserMessageType
	{
		IfClauseTakenAsTrue,
		IgnoredStatement,
		InvalidSyntax,
		ReferenceNotFound
	}
}
