/*
 * Exposes the lines of a Visual Studio text buffer as a forward-only TextReader. The constructor
 * locks the buffer and records its line count, ReadLine fetches lines by index until that count is
 * reached, and Dispose releases the lock. Only ReadLine and ReadToEnd work; the other read methods
 * and Close throw, so callers must dispose the reader.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.VisualStudio.TextManager.Interop;
using ZalriLio.Shared.Utils;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
	internal class ExistingQueryReader : TextReader
	{
		private const int S_OK = 0;

		private readonly IVsTextLines m_VsTextLines;
		private readonly int m_NumberOfLines;
		private int m_NextLine;

		internal ExistingQueryReader(IVsTextLines vsTextLines)
		{
			Aver.ArgumentNotNull(vsTextLines, "vsTextLines");

			m_VsTextLines = vsTextLines;
			// The count is taken once, while the buffer is locked, and bounds every later
			// ReadLine.
			m_NumberOfLines = LockBufferAndGetLineCount();
			m_NextLine = 0;
		}

		/// <summary>
		/// Leaves the buffer locked on success for Dispose to release; on failure it unlocks here,
		/// because a throwing constructor means Dispose is never reached.
		/// </summary>
		private int LockBufferAndGetLineCount()
		{
			m_VsTextLines.LockBuffer();
			try
			{
				int lineCount;
				if (m_VsTextLines.GetLineCount(out lineCount) != S_OK)
					throw new SsmsIntegrationException("LineCount unavailable for the supplied query window");
				Aver.NotEquals(0, lineCount, "SSMS should always report at least one line");
				return lineCount;
			}
			catch
			{
				m_VsTextLines.UnlockBuffer();
				throw;
			}
		}

		public override string ReadLine()
		{
			if (m_NextLine > m_NumberOfLines)
				throw new InvalidStateException("How did m_NextLine become greater than m_NumberOfLines?");
			if (m_NextLine == m_NumberOfLines)
				return null;

			int lineNumber = m_NextLine++;
			int lineLength;
			if (m_VsTextLines.GetLengthOfLine(lineNumber, out lineLength) != S_OK)
				throw new SsmsIntegrationException("GetLengthOfLine failed for the supplied query window");

			string lineText;
			// Takes the text from column 0 up to the length just reported for that same line.
			if (m_VsTextLines.GetLineText(lineNumber, 0, lineNumber, lineLength, out lineText) != S_OK)
				throw new SsmsIntegrationException("GetLineText failed for the supplied query window");
			return lineText;
		}

		public override void Close()
		{
			throw new NotSupportedException("Please use Dispose instead");
		}

		public override int Peek()
		{
			throw new NotSupportedException();
		}

		public override int Read()
		{
			throw new NotSupportedException("Please use ReadLine instead");
		}

		public override int Read(char[] buffer, int index, int count)
		{
			throw new NotSupportedException("Please use ReadLine instead");
		}

		public override int ReadBlock(char[] buffer, int index, int count)
		{
			throw new NotSupportedException("Please use ReadLine instead");
		}

		/// <summary>
		/// Appends Environment.NewLine after every line, so the result ends with a newline even
		/// when the buffer's last line has none.
		/// </summary>
		public override string ReadToEnd()
		{
			StringBuilder sb = new StringBuilder();
			string line;
			while ((line = ReadLine()) != null)
				sb.AppendLine(line);
			return sb.ToString();
		}

		protected override void Dispose(bool disposing)
		{
			// The buffer is unlocked only on an explicit dispose, not from a finalizer.
			if (disposing)
				m_VsTextLines.UnlockBuffer();

			base.Dispose(disposing);
		}
	}
}
