using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ZalriLio.SQL.Shared;

namespace ZalriLio.SQL.Controls
{
	/// <summary>
	/// A read-only BaseTextBox over the lines of an ExecutionBlock (in no file: written from its users,
	/// 067's ScriptTextBox and ScriptTextBoxBinder, and the undo/redo wizard that hands it the recovery
	/// script's block). Copy puts the selected text on the clipboard.
	/// </summary>
	public class LargeTextBox : BaseTextBox
	{
		private ExecutionBlock m_Block;

		public ExecutionBlock ExecutionBlock
		{
			get { return m_Block; }
			set
			{
				m_Block = value;
				CalculateLayout();
				SetupScrollBars();
				Invalidate();
			}
		}

		protected override int LineCount
		{
			get { return m_Block == null ? 0 : (int)m_Block.LineCount; }
		}

		protected override int MaxLineLength
		{
			get { return m_Block == null ? 0 : m_Block.MaxLineLength; }
		}

		protected override string GetLineText(int lineIndex)
		{
			Line line = m_Block == null ? null : m_Block.GetLine(lineIndex);
			return line == null ? string.Empty : line.Contents.TrimEnd('\r', '\n');
		}

		protected override long GetStartIndexOfLine(int lineIndex)
		{
			Line line = m_Block == null ? null : m_Block.GetLine(lineIndex);
			return line == null ? 0 : line.StartIndex;
		}

		protected override Color GetColourOfCharacter(long charIndex)
		{
			return ForeColor;
		}

		protected override void CopyToClipBoard(long fromCharIndex, long toCharIndex, int fromLineIndex, int toLineIndex)
		{
			StringBuilder text = new StringBuilder();
			for (int lineIndex = fromLineIndex; lineIndex <= toLineIndex; lineIndex++)
			{
				string line = GetLineText(lineIndex);
				long start = GetStartIndexOfLine(lineIndex);
				int from = (int)System.Math.Max(0, fromCharIndex - start);
				int to = (int)System.Math.Min(line.Length, toCharIndex - start);
				if (to > from)
					text.Append(line, from, to - from);
				if (lineIndex < toLineIndex)
					text.Append("\r\n");
			}
			if (text.Length > 0)
				Clipboard.SetText(text.ToString());
		}
	}
}
