using System;
using System.Drawing;

namespace ZalriLio.Shared.Controls.TextBoxControls
{
	/// <summary>
	/// The selected range to copy, earlier end first; line and character indexes.
	/// </summary>
	public class CopyEventArgs : EventArgs
	{
		public readonly int StartLine, StartCharIndex, EndLine, EndCharIndex;

		public CopyEventArgs(int startLine, int startCharIndex, int endLine, int endCharIndex)
		{
			StartLine = startLine;
			StartCharIndex = startCharIndex;
			EndLine = endLine;
			EndCharIndex = endCharIndex;
		}
	}

	public class FindEventArgs : EventArgs
	{
		public string FindString;
		/// <summary>Set to keep the box's own find bar closed.</summary>
		public bool Cancel;

		public FindEventArgs(string findString)
		{
			FindString = findString;
		}
	}

	/// <summary>
	/// The text to look for; the handler sets Found.
	/// </summary>
	public class SearchEventArgs : EventArgs
	{
		public readonly string SearchString;
		public bool Found;
		/// <summary>True for find next, false for find previous.</summary>
		public bool Forward = true;

		public SearchEventArgs(string searchString)
		{
			SearchString = searchString;
		}
	}

	/// <summary>
	/// The handler sets Text for LineIndex, or null when there is no such line.
	/// </summary>
	public class GetLineEventArgs : EventArgs
	{
		public readonly int LineIndex;
		public string Text;

		public int Line { get { return LineIndex; } }

		public GetLineEventArgs(int lineIndex)
		{
			LineIndex = lineIndex;
		}
	}

	public class GetLineCountEventArgs : EventArgs
	{
		public int LineCount;
	}

	/// <summary>
	/// The handler sets FormatProvider for the line; the selection is SelectionStart to SelectionEnd.
	/// </summary>
	public class GetFormatEventArgs : EventArgs
	{
		public readonly int LineIndex, SelectionStart, SelectionEnd;
		public ICharacterFormatProvider FormatProvider;

		public GetFormatEventArgs(int lineIndex, int selectionStart, int selectionEnd)
		{
			LineIndex = lineIndex;
			SelectionStart = selectionStart;
			SelectionEnd = selectionEnd;
		}
	}

	public class PaintLineEventArgs : EventArgs
	{
		public readonly int LineIndex;
		public readonly Graphics Graphics;
		public readonly Rectangle Bounds;

		public int Line { get { return LineIndex; } }

		public PaintLineEventArgs(int lineIndex, Graphics graphics, Rectangle bounds)
		{
			LineIndex = lineIndex;
			Graphics = graphics;
			Bounds = bounds;
		}
	}

	public class CaretPositionChangedEventArgs : EventArgs
	{
		public readonly int CaretLineIndex, CaretCharIndex, OldCaretLineIndex, OldCaretCharIndex;

		public CaretPositionChangedEventArgs(int caretLineIndex, int caretCharIndex, int oldCaretLineIndex, int oldCaretCharIndex)
		{
			CaretLineIndex = caretLineIndex;
			CaretCharIndex = caretCharIndex;
			OldCaretLineIndex = oldCaretLineIndex;
			OldCaretCharIndex = oldCaretCharIndex;
		}
	}

	/// <summary>
	/// The selection before and after, each as start and end line and character indexes.
	/// </summary>
	public class SelectionChangedEventArgs : EventArgs
	{
		public readonly int OldStartLine, OldStartCharIndex, OldEndLine, OldEndCharIndex;
		public readonly int StartLine, StartCharIndex, EndLine, EndCharIndex;

		public SelectionChangedEventArgs(int oldStartLine, int oldStartCharIndex, int oldEndLine, int oldEndCharIndex,
			int startLine, int startCharIndex, int endLine, int endCharIndex)
		{
			OldStartLine = oldStartLine;
			OldStartCharIndex = oldStartCharIndex;
			OldEndLine = oldEndLine;
			OldEndCharIndex = oldEndCharIndex;
			StartLine = startLine;
			StartCharIndex = startCharIndex;
			EndLine = endLine;
			EndCharIndex = endCharIndex;
		}
	}
}
