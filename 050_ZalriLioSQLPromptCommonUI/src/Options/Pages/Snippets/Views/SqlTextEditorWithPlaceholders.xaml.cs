/*
 * Hosts an AvalonEdit editor that highlights snippet placeholders and keeps the active placeholder
 * name in step with a bound placeholder view. Each text change rescans the document, and each
 * caret move looks up the placeholder under the caret, marks it active in the background renderer
 * and selects the matching item in the view. Selecting an item in the view marks its name active
 * in turn. Caret moves set the current item, which raises CurrentChanged and sets the same active
 * name a second time.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Rendering;
using ICSharpCode.AvalonEdit.Editing;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.AvalonHighlighting;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Views
{
    public partial class SqlTextEditorWithPlaceholders : UserControl
    {
        /// <summary>
        /// The editor subscribes to CurrentChanged of each new view it is given; an earlier view
        /// loses its subscription when the property is replaced.
        /// </summary>
        public static readonly DependencyProperty PlaceholdersProperty = DependencyProperty.Register(
            "Placeholders",
            typeof(ICollectionView),
            typeof(SqlTextEditorWithPlaceholders),
            new PropertyMetadata(null, OnPlaceholdersChanged));

        private readonly SearchResultsCalculator _searchResultsCalculator;
        private readonly PlaceholderBackgroundRenderer _renderer;

        public static readonly DependencyProperty ScriptTextProperty = DependencyProperty.Register(
          "ScriptText",
          typeof(string),
          typeof(SqlTextEditorWithPlaceholders),
          new PropertyMetadata(null));


        private static void OnPlaceholdersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as SqlTextEditorWithPlaceholders;
            var view = e.NewValue as ICollectionView;
            // Detaching from the old view first stops a view that is no longer bound from changing
            // the highlight.
            if (control != null && e.OldValue is ICollectionView oldView)
            {
                oldView.CurrentChanged -= control.OnCurrentItemChanged;
            }
            if (control != null && view != null)
            {
                view.CurrentChanged += control.OnCurrentItemChanged;
            }
        }

        public ICollectionView Placeholders
        {
            get { return (ICollectionView)GetValue(PlaceholdersProperty); }
            set { SetValue(PlaceholdersProperty, value); }
        }

        public string ScriptText
        {
            get { return (string)GetValue(ScriptTextProperty); }
            set { SetValue(ScriptTextProperty, value); }
        }

        public SqlTextEditorWithPlaceholders()
        {
            InitializeComponent();

            _searchResultsCalculator = new SearchResultsCalculator();
            // The renderer reads from the same calculator, so one rescan on each text change feeds
            // both the highlighting and the caret lookup.
            _renderer = new PlaceholderBackgroundRenderer(_searchResultsCalculator);
            Editor.TextChanged += OnTextChanged;
            Editor.TextArea.Caret.PositionChanged += OnCaretPositionChanged;
            Editor.TextArea.TextView.BackgroundRenderers.Add(_renderer);
        }

        private void OnTextChanged(object sender, System.EventArgs e)
        {
            _searchResultsCalculator?.RecalculateResults(Editor.Document);
        }

        private void OnCurrentItemChanged(object sender, System.EventArgs e)
        {
            var placeholders = Placeholders;
            if (placeholders == null)
            {
                return;
            }

            if (placeholders.CurrentItem is PlaceholderViewModel placeholder)
            {
                MoveToFirstInstanceOfPlaceholderName(placeholder.Name);
            }
        }

        private void OnCaretPositionChanged(object sender, System.EventArgs e)
        {
            var placeholders = Placeholders;
            if (placeholders == null)
            {
                return;
            }

            // Null when the caret is not inside a placeholder token.
            var placeholderName = _searchResultsCalculator.GetPlaceholderNameAtPosition(Editor.CaretOffset);
            _renderer.ActivePlaceholderName = placeholderName;

            if (placeholderName == null)
            {
                placeholders.MoveCurrentTo(null);
            }
            else
            {
                // FirstOrDefault gives null when the name under the caret is not in the list, for
                // example a built-in placeholder, which clears the selection just as the branch
                // above does.
                placeholders.MoveCurrentTo(placeholders.OfType<PlaceholderViewModel>().FirstOrDefault(placeholder => placeholder.Name == placeholderName));
            }

            // Redraws the selection layer so the background renderer repaints with the new active
            // name.
            Editor.TextArea.TextView.InvalidateLayer(KnownLayer.Selection);
        }

        /// <summary>
        /// Only sets the active name and redraws; the caret and the scroll position are not
        /// changed.
        /// </summary>
        private void MoveToFirstInstanceOfPlaceholderName(string name)
        {
            _renderer.ActivePlaceholderName = name;
            Editor.TextArea.TextView.InvalidateLayer(KnownLayer.Selection);
        }
    }
}
