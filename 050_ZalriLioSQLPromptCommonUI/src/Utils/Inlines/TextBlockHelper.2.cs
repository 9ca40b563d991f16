/*
 * Adds a FormattedText attached property: whenever it changes on a TextBlock, the string is parsed
 * with InlineBuilder and the result is shown. On any other element the value is stored but nothing
 * is rendered.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZalriLio.SQLPrompt.CommonUI.Utils.Inlines
{
    /// <summary>
    ///     Attached properties for the FormattedText which is built off xml-like tags.
    /// </summary>
    public static class TextBlockHelper
    {
        #region Public Fields

        /// <summary>
        /// The default is an empty string, so the callback fires only once a different value is
        /// set.
        /// </summary>
        public static readonly DependencyProperty FormattedTextProperty =
            DependencyProperty.RegisterAttached(c_FormattedTextPropertyName, typeof (string), typeof (TextBlockHelper),
                                                new UIPropertyMetadata(string.Empty, OnFormattedTextChanged));

        #endregion

        #region Private Methods

        /// <summary>
        /// A const is fixed at compile time, so it can be declared after the static field that uses
        /// it.
        /// </summary>
        private const string c_FormattedTextPropertyName = "FormattedText";

        public static string GetFormattedText(DependencyObject obj)
        {
            return (string) obj.GetValue(FormattedTextProperty);
        }

        public static void SetFormattedText(DependencyObject obj, string value)
        {
            obj.SetValue(FormattedTextProperty, value);
        }

        private static void OnFormattedTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // A null value reaches Traverse, which turns it into an empty Run.
            var inlineString = e.NewValue as string;
            var target = sender as TextBlock;

            if (target != null)
            {
                // The parsed inline replaces whatever the TextBlock already holds.
                target.Inlines.Clear();
                target.Inlines.Add(InlineBuilder.Traverse(inlineString));
            }
        }

        #endregion
    }
}
