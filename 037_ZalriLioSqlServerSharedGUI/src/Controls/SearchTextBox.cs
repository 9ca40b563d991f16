/*
 * WPF search box whose typed text reaches SearchText only after typing pauses for half a second.
 * OnApplyTemplate finds the templated PART_SearchTextBox, and that box's TextChanged starts the
 * delayed update. ClearSearchCommand empties both values at once, and PerformSearchCommand moves
 * focus to the box. Focus given to the control itself is forwarded to the inner box, which then
 * selects its text.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZalriLio.SqlServer.SharedGUI.Utils;
using SmartExceptionsUI;

namespace ZalriLio.SqlServer.SharedGUI.Controls
{
    [TemplatePart(Name = PART_SearchTextBox, Type = typeof(TextBox))]
    public class SearchTextBox : Control
    {
        private const string PART_SearchTextBox = "PART_SearchTextBox";

        /// <summary>
        /// Read-only registrations mean the command properties can be set only from this class,
        /// through the private setters.
        /// </summary>
        private static readonly DependencyPropertyKey ClearSearchCommandPropertyKey =
            DependencyProperty.RegisterReadOnly("ClearSearchCommand", typeof(ICommand), typeof(SearchTextBox), new PropertyMetadata(null));

        private static readonly DependencyPropertyKey PerformSearchCommandPropertyKey =
            DependencyProperty.RegisterReadOnly("PerformSearchCommand", typeof(ICommand), typeof(SearchTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty ClearSearchCommandProperty = ClearSearchCommandPropertyKey.DependencyProperty;

        public static readonly DependencyProperty PerformSearchCommandProperty = PerformSearchCommandPropertyKey.DependencyProperty;

        /// <summary>
        /// Binds two-way by default, so the debounced text flows back to the bound source without
        /// extra binding settings.
        /// </summary>
        public static readonly DependencyProperty SearchTextProperty =
            DependencyProperty.Register("SearchText", typeof(string), typeof(SearchTextBox),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Counts text changes; each pending delay compares its own number against it to see
        /// whether a newer change has arrived.
        /// </summary>
        private int m_CurrentSearchTask;

        private TextBox m_SearchTextBox;

        static SearchTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchTextBox), new FrameworkPropertyMetadata(typeof(SearchTextBox)));
        }

        public SearchTextBox()
        {
            ClearSearchCommand = new DelegateCommand(ExecClearSearch);
            PerformSearchCommand = new DelegateCommand(ExecPerformSearch);
        }

        public ICommand ClearSearchCommand
        {
            get => (ICommand) GetValue(ClearSearchCommandProperty);
            private set => SetValue(ClearSearchCommandPropertyKey, value);
        }

        public ICommand PerformSearchCommand
        {
            get => (ICommand) GetValue(PerformSearchCommandProperty);
            private set => SetValue(PerformSearchCommandPropertyKey, value);
        }

        public string SearchText
        {
            get => (string) GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }

        public override void OnApplyTemplate()
        {
            // Unhooks the previous part, so a reapplied template does not leave a second handler
            // producing updates.
            if (m_SearchTextBox != null)
                m_SearchTextBox.TextChanged -= OnSearchTextChanged;

            m_SearchTextBox = GetTemplateChild(PART_SearchTextBox) as TextBox;

            if (m_SearchTextBox != null)
                m_SearchTextBox.TextChanged += OnSearchTextChanged;

            base.OnApplyTemplate();
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            // Ensure that gaining focus moves to and selects the search textbox text
            if (!e.Handled && m_SearchTextBox != null)
                if (e.OriginalSource == this)
                {
                    m_SearchTextBox.Focus();
                    e.Handled = true;
                }
                else if (e.OriginalSource == m_SearchTextBox)
                {
                    m_SearchTextBox.SelectAll();
                    e.Handled = true;
                }
        }

        private async void OnSearchTextChanged(object sender, TextChangedEventArgs ea)
        {
            try
            {
                // Example: changes at 0, 200 and 400 ms take numbers 1, 2 and 3. Only the last one
                // still matches after its 500 ms wait, so SearchText updates once, at 900 ms.
                var loadTask = Interlocked.Increment(ref m_CurrentSearchTask);

                await Task.Delay(500);

                // The await resumes on the UI context, so the text box is read and SearchText is
                // set on the thread that owns them.
                if ((loadTask == m_CurrentSearchTask) && m_SearchTextBox != null)
                    SearchText = m_SearchTextBox.Text;
            }
            catch (Exception ex)
            {
                // Reported here because an exception escaping an async void handler would be
                // rethrown on the dispatcher.
                ExceptionReporting.Report(ex);
            }
        }

        private void ExecClearSearch(object obj)
        {
            // Sets SearchText directly so clearing takes effect without the delay; the TextChanged
            // from emptying the box later writes the same empty value.
            m_SearchTextBox.Text = "";
            SearchText = "";
        }

        private void ExecPerformSearch(object obj)
        {
            if (m_SearchTextBox != null)
                m_SearchTextBox.Focus();
        }
    }
}
