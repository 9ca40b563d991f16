/*
 * Hosts a snippet code editor that offers a completion list of placeholder candidates when a
 * dollar sign is typed. The constructor subscribes to the editor's TextEntered event. While a
 * completion window is open, each keystroke only checks whether the list has become empty and
 * closes it if so. Otherwise a typed $ opens a new window, unless the caret sits at the end offset
 * of a search result in the document. The Closed handler clears the window field, so at most one
 * window is open at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.AvalonHighlighting;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Views
{
    /// <summary>
    /// Interaction logic for SnippetCodeHost.xaml
    /// </summary>
    public partial class SnippetCodeHost
    {
        public static readonly DependencyProperty AutoCompletionDataProperty = DependencyProperty.Register(
            "AutoCompletionData", typeof (IEnumerable<PlaceholderCompletionCandidateViewModel>), typeof (SnippetCodeHost), new PropertyMetadata(default(IEnumerable<PlaceholderCompletionCandidateViewModel>)));

        public IEnumerable<PlaceholderCompletionCandidateViewModel> AutoCompletionData
        {
            get => (IEnumerable<PlaceholderCompletionCandidateViewModel>) GetValue(AutoCompletionDataProperty);
            set => SetValue(AutoCompletionDataProperty, value);
        }

        private CompletionWindow _autoCompletionWindow;

        public SnippetCodeHost()
        {
            InitializeComponent();
            _textEditor.Editor.TextArea.TextEntered += TextAreaOnTextEntered;
        }

        private void TextAreaOnTextEntered(object sender, TextCompositionEventArgs e)
        {
            // With no candidates bound, typing neither opens nor manages a completion window.
            if (AutoCompletionData == null)
                return;

            if (_autoCompletionWindow != null)
            {
                // The open list filters itself as the user types, so zero items means nothing
                // still matches. No new window opens on this keystroke.
                if (_autoCompletionWindow.CompletionList.ListBox.Items.Count == 0)
                    _autoCompletionWindow.Close();

                return;
            }

            if (e.Text != "$")
                return;

            // A $ that lands exactly at a found result's end offset opens nothing.
            if (CaretAtEndOfPlaceholder())
                return;

            ShowAutoCompletionWindow();
        }

        private void ShowAutoCompletionWindow()
        {
            _autoCompletionWindow = new CompletionWindow(_textEditor.Editor.TextArea)
            {
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                MinWidth = 120,
                Resources = Resources,
                SnapsToDevicePixels = true
            };

            var completionData = _autoCompletionWindow.CompletionList.CompletionData;

            foreach (var dataCandidate in AutoCompletionData)
                completionData.Add(dataCandidate);

            _autoCompletionWindow.Show();

            // Clearing the field lets the next $ open a fresh window.
            _autoCompletionWindow.Closed += (a, b) =>
            {
                _autoCompletionWindow = null;
            };
        }

        private bool CaretAtEndOfPlaceholder()
        {
            var searchResultsCalculator = new SearchResultsCalculator();

            // Results are recalculated over the whole document on every $ typed.
            searchResultsCalculator.RecalculateResults(_textEditor.Editor.Document);
            
            return searchResultsCalculator.Results.Any(searchResult => searchResult.EndOffset == _textEditor.Editor.CaretOffset);
        }
    }
}
