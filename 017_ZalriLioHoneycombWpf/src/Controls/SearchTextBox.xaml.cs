/*
 * A search text box that expands when it gets focus, reports whether any text has been entered,
 * and steps through a ListCollectionView of results with wrap-around. Its constructor installs
 * default commands for clearing the text and for moving to the next or previous result, which
 * templates can bind to. The Results change callback fills ResultsCount from the view's Count.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ZalriLio.Honeycomb.Wpf.Controls
{
    public partial class SearchTextBox : TextBox
    {
        #region Member fields

        public static readonly DependencyProperty SearchClearedProperty =
            DependencyProperty.Register("SearchCleared", typeof(ICommand),
                typeof(SearchTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty MoveToNextResultProperty =
            DependencyProperty.Register("MoveToNextResult", typeof(ICommand),
                typeof(SearchTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty MoveToPreviousResultProperty =
            DependencyProperty.Register("MoveToPreviousResult", typeof(ICommand),
                typeof(SearchTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool),
                typeof(SearchTextBox), new PropertyMetadata(false));

        public static readonly DependencyProperty HasSearchedProperty =
            DependencyProperty.Register("HasSearched", typeof(bool),
                typeof(SearchTextBox), new PropertyMetadata(false));

        public static readonly DependencyProperty ResultsCountProperty =
            DependencyProperty.Register("ResultsCount", typeof(int),
                typeof(SearchTextBox), new PropertyMetadata(0));

        /// <summary>
        /// The ResultsChanged callback runs each time a different view is assigned, and that is
        /// when ResultsCount is updated.
        /// </summary>
        public static readonly DependencyProperty ResultsProperty =
            DependencyProperty.Register("Results", typeof(ListCollectionView),
                typeof(SearchTextBox), new PropertyMetadata(null, ResultsChanged));
        #endregion

        #region Properties

        public ICommand SearchCleared
        {
            get { return (ICommand) GetValue(SearchClearedProperty); }
            set { SetValue(SearchClearedProperty, value); }
        }

        public ICommand MoveToNextResult
        {
            get { return (ICommand) GetValue(MoveToNextResultProperty); }
            set { SetValue(MoveToNextResultProperty, value); }
        }

        public ICommand MoveToPreviousResult
        {
            get { return (ICommand) GetValue(MoveToPreviousResultProperty); }
            set { SetValue(MoveToPreviousResultProperty, value); }
        }

        public bool IsExpanded
        {
            get { return (bool) GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public bool HasSearched
        {
            get { return (bool) GetValue(HasSearchedProperty); }
            set { SetValue(HasSearchedProperty, value); }
        }

        public int ResultsCount
        {
            get { return (int) GetValue(ResultsCountProperty); }
            set { SetValue(ResultsCountProperty, value); }
        }

        public ListCollectionView Results
        {
            get { return (ListCollectionView)GetValue(ResultsProperty); }
            set { SetValue(ResultsProperty, value); }
        }

        /// <summary>
        /// ResultsCount holds the Count at the moment the view is assigned; items added to or
        /// filtered out of the same view later do not change it. A null view gives 0.
        /// </summary>
        private static void ResultsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var searchBox = d as SearchTextBox;
            if (searchBox != null)
                searchBox.ResultsCount = searchBox.Results != null ? searchBox.Results.Count : 0;
        }

        #endregion

        public SearchTextBox()
        {
            InitializeComponent();

            // These commands are set as local values, so a binding or value that the consumer
            // assigns replaces these defaults.
            SearchCleared = new RelayCommand(sender => Text = string.Empty);
            MoveToNextResult = new RelayCommand(DoMoveToNextResult);
            MoveToPreviousResult = new RelayCommand(DoMoveToPreviousResult);
        }

        /// <summary>
        /// Wraps backwards: from position 0, or from -1 before any item, it moves to the last item;
        /// otherwise it steps back one.
        /// </summary>
        private void DoMoveToPreviousResult(object sender)
        {
            if (Results == null) return;

            if (Results.CurrentPosition > 0)
                Results.MoveCurrentToPrevious();
            else
                Results.MoveCurrentToLast();
        }

        /// <summary>
        /// Wraps forwards: with Count 5, position 4 moves to the first item, and position -1 moves
        /// to the next item, which is item 0. In an empty view Count - 1 is -1, so the code calls
        /// MoveCurrentToFirst.
        /// </summary>
        private void DoMoveToNextResult(object sender)
        {
            if (Results == null) return;

            if (Results.CurrentPosition < Results.Count - 1)
                Results.MoveCurrentToNext();
            else
                Results.MoveCurrentToFirst();
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            // Any focus, whether from the keyboard or the mouse, expands the box.
            IsExpanded = true;
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // The box stays expanded while it still holds text, so a search in progress stays
            // visible after focus leaves.
            if (string.IsNullOrEmpty(Text))
                IsExpanded = false;
            base.OnLostFocus(e);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // HasSearched tracks only whether Text is non-empty, not whether any results were
            // found.
            HasSearched = !string.IsNullOrEmpty(Text);
            base.OnTextChanged(e);
        }
    }
}
