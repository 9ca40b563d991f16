/*
 * Hosts a T-SQL text editor for snippet code and offers a popup of placeholder completion
 * candidates when the user types a dollar sign. The candidates come from the AutoCompletionData
 * dependency property, and with no candidates nothing happens. A dollar sign typed where the caret
 * ends a match found by SearchResultsCalculator opens no popup. Only one popup is tracked: the
 * field is cleared when the popup closes, and further typing closes it once its list has no
 * entries.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.AvalonHighlighting;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;
using ZalriLio.Honeycomb.Wpf.Editors.TSQL;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Views
{
    public partial class SnippetCodeHost : UserControl
    {
        /// <summary>
        /// The open completion popup, or null when none is showing; reset to null by the popup's
        /// Closed handler.
        /// </summary>
        private CompletionWindow _autoCompletionWindow;

        public static readonly DependencyProperty AutoCompletionDataProperty = DependencyProperty.Register(
            nameof(AutoCompletionData),
            typeof(System.Collections.Generic.IEnumerable<PlaceholderCompletionCandidateViewModel>),
            typeof(SnippetCodeHost),
            new PropertyMetadata(null));

        public System.Collections.Generic.IEnumerable<PlaceholderCompletionCandidateViewModel> AutoCompletionData
        {
            get { return (System.Collections.Generic.IEnumerable<PlaceholderCompletionCandidateViewModel>)GetValue(AutoCompletionDataProperty); }
            set { SetValue(AutoCompletionDataProperty, value); }
        }

        public SnippetCodeHost()
        {
            InitializeComponent();

            _textEditor.Editor.TextArea.TextEntered += TextAreaOnTextEntered;
        }

        private void TextAreaOnTextEntered(object sender, TextCompositionEventArgs e)
        {
            if (AutoCompletionData == null)
            {
                return;
            }

            if (_autoCompletionWindow != null)
            {
                // AvalonEdit filters the list as the user keeps typing, so an empty list means no
                // candidate fits and the popup is closed rather than left blank.
                if (_autoCompletionWindow.CompletionList.ListBox.Items.Count == 0)
                {
                    _autoCompletionWindow.Close();
                    return;
                }
            }
            else if (e.Text == "$" && !CaretAtEndOfPlaceholder())
            {
                ShowAutoCompletionWindow();
            }
        }

        private void ShowAutoCompletionWindow()
        {
            // Reusing this control's Resources gives the popup the same resource lookups as the
            // host control.
            _autoCompletionWindow = new CompletionWindow(_textEditor.Editor.TextArea)
            {
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                MinWidth = 120,
                Resources = Resources,
                SnapsToDevicePixels = true
            };

            var completionData = _autoCompletionWindow.CompletionList.CompletionData;
            foreach (var item in AutoCompletionData)
            {
                completionData.Add(item);
            }

            _autoCompletionWindow.Show();
            // Clearing the field lets the next dollar sign open a new popup instead of being
            // treated as typing into the old one.
            _autoCompletionWindow.Closed += delegate
            {
                _autoCompletionWindow = null;
            };
        }

        private bool CaretAtEndOfPlaceholder()
        {
            // The whole document is rescanned on every check; a match whose end offset equals the
            // caret means the dollar sign just typed closes that match.
            var resultsCalculator = new SearchResultsCalculator();
            resultsCalculator.RecalculateResults(_textEditor.Editor.Document);

            return resultsCalculator.Results.Any(searchResult => searchResult.EndOffset == _textEditor.Editor.CaretOffset);
        }
    }
}
