/*
 * Wraps a placeholder name in dollar signs so it can be offered as an AvalonEdit completion item,
 * and the built-in overload also carries that placeholder's description. Image and Priority are
 * never set here, so they keep their default values.
 */
using System.Windows.Media;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Editing;
using ZalriLio.SqlPrompt.Engine.Snippets.BuiltInPlaceholders;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels
{
    public class PlaceholderCompletionCandidateViewModel : ICompletionData
    {
        public ImageSource Image { get; private set; }
        public string Text { get; private set; }
        public object Description { get; private set; }
        public double Priority { get; private set; }
        public object Content => Text;

        public PlaceholderCompletionCandidateViewModel(string placeholderName)
        {
            Text = "$" + placeholderName + "$";
        }

        public PlaceholderCompletionCandidateViewModel(IBuiltInSnippetPlaceholder placeholder)
        {
            Text = "$" + placeholder.Name + "$";
            Description = placeholder.Description;
        }

        public void Complete(TextArea textArea, ICSharpCode.AvalonEdit.Document.ISegment completionSegment, System.EventArgs insertionRequestEventArgs)
        {
            // Inserts the text without its leading dollar sign, so $date$ puts date$ in place of
            // the segment; the result is a whole token only when a dollar sign just before the
            // segment is left in the document.
            textArea.Document.Replace(completionSegment, Text.Substring(1));
        }
    }
}
