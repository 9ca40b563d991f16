/*
 * A read-only, non-resizable grid row showing one parser message: severity, error text, file name,
 * line number, and the file's subfolder relative to a root folder. It also draws the trimmed SQL
 * line in grey beneath the cells. The constructor only stores the font and adds one line of that
 * font to the row height. CreateCells fills the cells and the fields that Paint and Clone read, so
 * it must run before the row is painted. Paint draws the base row first, then the SQL text,
 * shifted left by the width of the leading columns that are scrolled out of view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Forms.ParserMessages
{
	internal class ParserMessagesGridRow : DataGridViewRow
	{
		private const int SQL_BOTTOM_MARGIN = 3;
		private const int SQL_LEFT_MARGIN = 20;

		private string m_SqlText;
		private Font m_SqlTextFont;

		public ParserMessagesGridRow(Font sqlTextFont)
		{
			m_SqlTextFont = sqlTextFont;

			// Create a little more room to account for the SQL text
			Height += sqlTextFont.Height;
		}

		/// <summary>
		/// Columns 3 and 4 are reached through these properties, while CreateCells indexes columns
		/// 0 to 2 directly.
		/// </summary>
		private DataGridViewCell LineNumberCell
		{
			get { return Cells[3]; }
		}

		private DataGridViewCell SubfolderCell
		{
			get { return Cells[4]; }
		}

		internal WarningSeverity Severity { get; private set; }

		internal FileInfo ParserFile { get; private set; }

		internal string SubFolder
		{
			get { return SubfolderCell.Value.ToString(); }
		}

		internal int LineNumber
		{
			get { return (int)LineNumberCell.Value; }
		}

		public override bool ReadOnly
		{
			get
			{
				return true;
			}
		}

		public override DataGridViewTriState Resizable
		{
			get { return DataGridViewTriState.False; }
		}

		public void CreateCells(DataGridView dataGridView, string folderPath, IParserMessage message)
		{
			CreateCells(dataGridView);

			DataGridViewCell severity = Cells[0];
			DataGridViewCell error = Cells[1];
			DataGridViewCell file = Cells[2];

			Severity = GetParserMessageSeverity(message.Type);
			error.Value = message.ErrorString;
			severity.Value = Severity;
			file.Value = message.File.Name;
			LineNumberCell.Value = message.LineNumber;

			DirectoryInfo messageFileDirectory = message.File.Directory;
			List<string> subdirectoryParentFoldersList = new List<string>();

			// Trailing backslashes are stripped so the root can match a parent directory's
			// FullName exactly.
			folderPath = folderPath.TrimEnd(new char[] {'\\'});

			// Walks up from the file's directory, collecting folder names until the root is
			// reached. The file must lie under folderPath with matching case, or Parent eventually
			// becomes null and the loop throws.
			while (messageFileDirectory.FullName != folderPath)
			{
				subdirectoryParentFoldersList.Add(messageFileDirectory.Name);
				messageFileDirectory = messageFileDirectory.Parent;
			}

			// For example, a file in C:\Scripts\Tables\Dbo with folderPath C:\Scripts\ collects
			// [Dbo, Tables], builds \Tables\Dbo\, and is trimmed to \Tables\Dbo. A file directly
			// in the root gives just \.
			StringBuilder stringbuilder = new StringBuilder("\\");

			for (int i = subdirectoryParentFoldersList.Count - 1; i >= 0; i--)
			{
				stringbuilder.Append(subdirectoryParentFoldersList[i]);
				stringbuilder.Append('\\');
			}

			if (stringbuilder.Length > 1)
				stringbuilder.Length -= 1;

			SubfolderCell.Value = stringbuilder.ToString();
			ParserFile = message.File;
			m_SqlText = message.LineText.Trim();
		}

		/// <summary>
		/// Copies this class's own fields onto the clone so it keeps the same file, severity, SQL
		/// text and font.
		/// </summary>
		public override object Clone()
		{
			ParserMessagesGridRow cell = (ParserMessagesGridRow)base.Clone();
			if (cell != null)
			{
				cell.ParserFile = ParserFile;
				cell.Severity = Severity;
				cell.m_SqlText = m_SqlText;
				cell.m_SqlTextFont = m_SqlTextFont;
			}
			return cell;
		}

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle rowBounds, int rowIndex,
			DataGridViewElementStates rowState, bool isFirstDisplayedRow, bool isLastVisibleRow)
		{
			base.Paint(graphics, clipBounds, rowBounds, rowIndex, rowState, isFirstDisplayedRow, isLastVisibleRow);

			int x = 0;
			int prevx = 0;
			// Adds up how much of the leading columns is scrolled out of view. For example, with
			// 100-pixel columns scrolled 150 pixels, column 0 shows 0 (x=100), column 1 shows 50
			// (x=150), and column 2 is fully shown, so the loop stops.
			for (int i=0;i<DataGridView.Columns.Count;i++)
			{
				DataGridViewColumn col = DataGridView.Columns[i];
				Rectangle rec = DataGridView.GetColumnDisplayRectangle(i, true);

				if ((rec.Width == col.Width) || ((prevx>0) && (rec.X - rowBounds.X==prevx)))
					break;

				x += col.Width - rec.Width;
				prevx = rec.Width;
			}

			// Measured with the SQL font.
			int y = rowBounds.Bottom - (m_SqlTextFont.Height + SQL_BOTTOM_MARGIN);
			// Subtracting x makes the SQL text scroll horizontally along with the columns.
			graphics.DrawString(m_SqlText, m_SqlTextFont, SystemBrushes.GrayText, rowBounds.Left + SQL_LEFT_MARGIN - x, y);
		}

		/// <summary>
		/// Unlisted message types fall back to Medium, so this mapping never throws.
		/// </summary>
		private static WarningSeverity GetParserMessageSeverity(ParserMessageType messageType)
		{
			switch(messageType)
			{
				case ParserMessageType.InvalidSyntax:
					return WarningSeverity.High;
				case ParserMessageType.IgnoredStatement:
				case ParserMessageType.ReferenceNotFound:
					return WarningSeverity.Medium;
				case ParserMessageType.IfClauseTakenAsTrue:
					return WarningSeverity.Low;
				default:
					return WarningSeverity.Medium;
			}
		}
	}
}
