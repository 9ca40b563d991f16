using System.Windows;
using System.Windows.Controls;

namespace ZalriLio.SQLPrompt.CommonUI.Utils.Inlines
{
    public static class TextBlockHelper
    {
        private const string _formattedTextPropertyName = "FormattedText";

        /// <summary>
        /// Attached property that renders tagged text into a TextBlock through InlineBuilder.
        /// </summary>
        public static readonly DependencyProperty FormattedTextProperty = DependencyProperty.RegisterAttached(
            _formattedTextPropertyName,
            typeof(string),
            typeof(TextBlockHelper),
            new UIPropertyMetadata(string.Empty, OnFormattedTextChanged));

        public static string GetFormattedText(DependencyObject obj)
        {
            return (string)obj.GetValue(FormattedTextProperty);
        }

        public static void SetFormattedText(DependencyObject obj, string value)
        {
            obj.SetValue(FormattedTextProperty, value);
        }

        /// <summary>
        /// The parsed inline replaces any inlines the TextBlock already holds. Targets that
        /// are not a TextBlock are ignored. A null value renders as an empty Run.
        /// </summary>
        private static void OnFormattedTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var value = e.NewValue as string;

            if (sender is TextBlock textBlock)
            {
                textBlock.Inlines.Clear();
                textBlock.Inlines.Add(InlineBuilder.Traverse(value));
            }
        }
    }
}
