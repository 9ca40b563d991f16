using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.Controls
{
	/// <summary>
	/// A DataGrid that takes pasted text: one row a line, cells split by tabs, from the current cell on.
	/// Lines past the last row, or pasted on the new-row line, become new rows.
	/// </summary>
	public class DataGridWithPaste : DataGrid
	{
		static DataGridWithPaste()
		{
			CommandManager.RegisterClassCommandBinding(typeof(DataGridWithPaste),
				new CommandBinding(ApplicationCommands.Paste, (s, e) => ((DataGridWithPaste)s).Paste(),
					(s, e) => e.CanExecute = Clipboard.ContainsText()));
		}

		/// <summary>Starts editing the new-row line, which adds the new item.</summary>
		public void AddNewRow()
		{
			Focus();
			CurrentCell = new DataGridCellInfo(CollectionView.NewItemPlaceholder, Columns[0]);
			BeginEdit();
		}

		private void Paste()
		{
			var lines = Clipboard.GetText().Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
			var rowIndex = Math.Max(0, Items.IndexOf(CurrentItem));
			var firstColumn = CurrentColumn?.DisplayIndex ?? 0;
			foreach (var line in lines)
			{
				if (line.Length == 0)
					continue;
				if (rowIndex >= Items.Count || Items[rowIndex] == CollectionView.NewItemPlaceholder)
				{
					CurrentCell = new DataGridCellInfo(CollectionView.NewItemPlaceholder, Columns[0]);
					BeginEdit();
					CommitEdit(DataGridEditingUnit.Row, true);
					rowIndex = Items.Count - (CanUserAddRows ? 2 : 1);
				}
				var cells = line.Split('\t');
				for (var i = 0; i < cells.Length && firstColumn + i < Columns.Count; i++)
				{
					ColumnFromDisplayIndex(firstColumn + i).OnPastingCellClipboardContent(Items[rowIndex], cells[i]);
				}
				rowIndex++;
			}
		}
	}
}
