/*
 * Text block that shows a candidate's name with the parts matching the filter drawn in blue. A
 * change to either Filter or ActionsListCandidateData runs Highlight, which rebuilds the inlines
 * from fragments produced by TextHighlighter.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using Color = System.Drawing.Color;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.Views
{
    public partial class TextBlockWithFilterHighlighting
    {
        /// <summary>
        /// Both properties use the same change callback, so the text is rebuilt whichever one
        /// changes, in whatever order bindings set them.
        /// </summary>
        public static readonly DependencyProperty FilterProperty = DependencyProperty.Register(
            nameof(Filter), typeof(string), typeof(TextBlockWithFilterHighlighting),
            new FrameworkPropertyMetadata(null,
                (o, e) => { Highlight(o as TextBlockWithFilterHighlighting); }));

        public static readonly DependencyProperty ActionsListCandidateDataProperty = DependencyProperty.Register(
            nameof(ActionsListCandidateData), typeof(ActionsListCandidateData), typeof(TextBlockWithFilterHighlighting),
            new FrameworkPropertyMetadata(null,
                (o, e) => { Highlight(o as TextBlockWithFilterHighlighting); }));

        public string Filter
        {
            get => (string) GetValue(FilterProperty);
            set => SetValue(FilterProperty, value);
        }

        public ActionsListCandidateData ActionsListCandidateData
        {
            get => (ActionsListCandidateData) GetValue(ActionsListCandidateDataProperty);
            set => SetValue(ActionsListCandidateDataProperty, value);
        }

        public TextBlockWithFilterHighlighting()
        {
            InitializeComponent();
        }

        private static void Highlight(TextBlockWithFilterHighlighting textBlock)
        {
            // The callbacks cast with as, so any object of another type arrives here as null and
            // is ignored.
            if (textBlock == null) return;

            var candidateData = textBlock.ActionsListCandidateData;

            // The typed filter passes through the candidate's GetRawFilter before highlighting;
            // with no candidate, both filter and name fall back to empty strings.
            var filter = candidateData?.GetRawFilter(textBlock.Filter) ?? string.Empty;
            var objectName = candidateData?.Name ?? string.Empty;

            // Clearing first stops runs from earlier changes piling up.
            textBlock.Inlines.Clear();

            var highlightColor = Color.Blue;

            foreach (var fragment in TextHighlighter.GenerateHighlightFragments(objectName, filter, Color.Black, highlightColor))
            {
                var run = new Run(fragment.Text);

                // Fragments are told apart by comparing against the highlight colour. Matching
                // ones get a WPF brush built from the same ARGB values, and the rest keep the
                // default foreground.
                if (fragment.Color == highlightColor)
                    run.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(highlightColor.A, highlightColor.R, highlightColor.G, highlightColor.B));

                textBlock.Inlines.Add(run);
            }
        }
    }
}
