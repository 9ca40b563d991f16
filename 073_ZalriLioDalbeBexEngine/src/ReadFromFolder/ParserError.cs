/*
 * Plain data holder pairing a file with a line, column, offset and text.
 */
using System.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public class ParserError
	{
		public FileInfo File { get; set; }
		public int Line { get; set; }
		public int Column { get; set; }
		public int Offset { get; set; }
		public string Text { get; set; }
	}
}
