/*
 * Makes Return in a placeholder's default-value text box commit the enclosing DataGridWithSaving
 * edit, while Shift+Return inserts a line break at the caret instead.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;
using ZalriLio.SQLPrompt.CommonUI.Wpf.MahApps;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Views
{
    /// <summary>
    ///     Interaction logic for PlaceholdersGrid.xaml
    /// </summary>
    public partial class PlaceholdersGrid
    {
        public PlaceholdersGrid()
        {
            InitializeComponent();
        }

        private void DefaultValuePreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = (TextBox) sender;
            if (e.Key == Key.Return)
            {
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    var currentCaretIndex = textBox.CaretIndex;
                    textBox.Text = textBox.Text.Insert(currentCaretIndex, Environment.NewLine);
                    // Puts the caret just after the inserted break, e.g. caret 5 plus a
                    // two-character newline ends at 7.
                    textBox.CaretIndex = currentCaretIndex + Environment.NewLine.Length;
                }
                else
                {
                    textBox.TryFindParent<DataGridWithSaving>().CommitEdit();
                }

                // Handled in both branches, so the Return goes no further.
                e.Handled = true;
            }
        }
    }
}
