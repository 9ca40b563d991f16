/*
 * Walks a list of lines character by character, collecting the characters of the current token,
 * and reports each finished token and each line end through the two callbacks. Current and Next
 * are read from the current line only: past its end they are '\0', and after a line ends, MoveNext
 * lands on the next line's first character. At a line end it first flushes the pending word, then
 * advances, then raises the new-line callback, so a line's tokens always arrive before that line
 * is closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Lexer
{
	internal class WordBuilder : IEnumerator<char>
	{
		private readonly Action m_NewLineAction;
		private readonly Action<string, int, int> m_NewWordAction;
		private int m_CurrentCharOffset;
		private int m_CurrentLine;
		private string m_CurrentLineText;
		private int m_CurrentWordCharOffset;
		private IIndexable<string> m_Lines;
		private StringBuilder m_Word = new StringBuilder();

		public WordBuilder(IIndexable<string> lines, Action newLineAction, Action<string, int, int> newWordAction)
		{
			m_Lines = lines;
			m_NewLineAction = newLineAction;
			m_NewWordAction = newWordAction;
			Reset();
		}

		public char Next { get; private set; }

		public void Reset()
		{
			m_Word.Length = 0;
			m_CurrentWordCharOffset = 0;
			// Set to -1 so the first MoveNext lands on index 0.
			m_CurrentCharOffset = -1;
			m_CurrentLine = 0;
			FetchCurrentLineText();
		}

		public void Dispose()
		{
			m_Lines = null;
			m_Word = null;
		}

		public bool MoveNext()
		{
			AdvanceIndex();

			if (m_CurrentLine >= m_Lines.Count)
				return false;

			Current = CharAtIndexOrZero(m_CurrentCharOffset);
			Next = CharAtIndexOrZero(m_CurrentCharOffset + 1);

			// '\0' stands for an empty line or a position past the end, so it is not buffered; CR
			// and LF in the line text are also left out of token text.
			if ((Current != '\r') && (Current != '\n') && (Current != 0))
				m_Word.Append(Current);

			return true;
		}

		public char Current { get; private set; }

		object IEnumerator.Current => Current;

		public void NewWord()
		{
			if (m_Word.Length == 0)
				return;

			m_NewWordAction(m_Word.ToString(), m_CurrentLine, m_CurrentWordCharOffset);

			// The next token starts after the current character: after "AB" ends at offset 1, the
			// next token's column is 2.
			m_CurrentWordCharOffset = m_CurrentCharOffset + 1;
			m_Word.Length = 0;
		}

		public void SkipUntil(Func<bool> condition)
		{
			while (!condition() && MoveNext())
			{
			}
		}

		public void SkipToEndOfLine()
		{
			// Stops on the line's last character, so the following MoveNext ends the line.
			SkipUntil(() => m_CurrentCharOffset == m_CurrentLineText.Length - 1);
		}

		private char CharAtIndexOrZero(int index)
		{
			return index >= m_CurrentLineText.Length ? '\0' : m_CurrentLineText[index];
		}

		private void AdvanceIndex()
		{
			if (m_CurrentLineText == null)
				return;

			m_CurrentCharOffset++;

			if (m_CurrentCharOffset >= m_CurrentLineText.Length)
				NewLine();
		}

		private void NewLine()
		{
			NewWord();
			AdvanceLine();
			m_NewLineAction();
		}

		private void AdvanceLine()
		{
			m_CurrentLine++;
			FetchCurrentLineText();
			m_CurrentCharOffset = 0;
			m_CurrentWordCharOffset = 0;
		}

		private void FetchCurrentLineText()
		{
			// A null entry is read as an empty line; past the last line the text is null, and
			// AdvanceIndex then stops advancing.
			m_CurrentLineText = m_CurrentLine >= m_Lines.Count ? null : m_Lines[m_CurrentLine] ?? "";
		}
	}
}
