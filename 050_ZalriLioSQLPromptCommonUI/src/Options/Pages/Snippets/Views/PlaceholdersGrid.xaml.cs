/*
 * Code-behind for a placeholder grid whose default-value text boxes treat Shift+Enter as a line
 * break and plain Enter as committing the edit in the enclosing DataGridWithSaving.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZalriLio.SQLPrompt.CommonUI.Wpf.MahApps;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Views
{
    public partial class PlaceholdersGrid : UserControl
    {
        public PlaceholdersGrid()
        {
            InitializeComponent();
        }

        private void DefaultValuePreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = (TextBox)sender;

            if (e.Key == Key.Return)
            {
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    // The caret position is captured before Text is replaced so the caret can be
                    // put back just after the inserted break, e.g. caret 3 with a two-character
                    // newline ends at 5.
                    int insertionIndex = textBox.CaretIndex;

                    textBox.Text = textBox.Text.Insert(insertionIndex, Environment.NewLine);
                    textBox.CaretIndex = insertionIndex + Environment.NewLine.Length;
                }
                else
                {
                    var dataGrid = textBox.TryFindParent<DataGridWithSaving>();
                    dataGrid.CommitEdit();
                }

                // Marking Return as handled keeps the text box and the grid from also acting on
                // the key.
                e.Handled = true;
            }
        }
    }
}
