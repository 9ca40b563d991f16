// Stands in for ICSharpCode.AvalonEdit (not served): ICompletionData, TextArea.Document,
// TextDocument.Replace and ISegment, as the code calls them.
using System;
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit.Document
{
    public interface ISegment
    {
        int Offset { get; }
        int Length { get; }
        int EndOffset { get; }
    }

    public class TextDocument
    {
        public string Text { get; set; } = string.Empty;

        public int TextLength => Text.Length;

        public void Replace(ISegment segment, string text)
        {
            Text = Text.Substring(0, segment.Offset) + text + Text.Substring(segment.EndOffset);
        }
    }
}

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea
    {
        public Document.TextDocument Document { get; set; } = new Document.TextDocument();
    }
}

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    public interface ICompletionData
    {
        ImageSource Image { get; }
        string Text { get; }
        object Content { get; }
        object Description { get; }
        double Priority { get; }
        void Complete(Editing.TextArea textArea, Document.ISegment completionSegment, EventArgs insertionRequestEventArgs);
    }
}
