// Stands in for ICSharpCode.AvalonEdit (the WPF text editor, not served): only the members the
// snippet editor pieces call. Editing, rendering and the completion window draw nothing here
// (WPF does not run under Mono); the document and segment lookups do their work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : Control
    {
        public Editing.TextArea TextArea { get; } = new Editing.TextArea();

        public Document.TextDocument Document
        {
            get { return TextArea.Document; }
            set { TextArea.Document = value; }
        }

        public int CaretOffset
        {
            get { return TextArea.Caret.Offset; }
            set { TextArea.Caret.Offset = value; }
        }

        public event EventHandler TextChanged;
    }
}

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

    public class DocumentLine
    {
        public int Offset { get; set; }
        public int EndOffset { get; set; }
    }

    public class TextSegment : ISegment
    {
        public int StartOffset { get; set; }
        public int Length { get; set; }
        public int EndOffset => StartOffset + Length;
        int ISegment.Offset => StartOffset;
    }

    public sealed class TextSegmentCollection<T> : ICollection<T> where T : TextSegment
    {
        private readonly List<T> _segments = new List<T>();

        /// <summary>
        /// The segments that touch [offset, offset + length], ends included.
        /// </summary>
        public IEnumerable<T> FindOverlappingSegments(int offset, int length)
        {
            return _segments.Where(s => s.StartOffset <= offset + length && s.EndOffset >= offset).ToList();
        }

        public int Count => _segments.Count;
        public bool IsReadOnly => false;
        public void Add(T item) => _segments.Add(item);
        public void Clear() => _segments.Clear();
        public bool Contains(T item) => _segments.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) => _segments.CopyTo(array, arrayIndex);
        public bool Remove(T item) => _segments.Remove(item);
        public IEnumerator<T> GetEnumerator() => _segments.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea
    {
        public Document.TextDocument Document { get; set; } = new Document.TextDocument();

        public Caret Caret { get; } = new Caret();

        public Rendering.TextView TextView { get; } = new Rendering.TextView();

        public event TextCompositionEventHandler TextEntered;
    }

    public class Caret
    {
        public int Offset { get; set; }

        public event EventHandler PositionChanged;
    }
}

namespace ICSharpCode.AvalonEdit.Rendering
{
    public enum KnownLayer
    {
        Background,
        Selection,
        Text,
        Caret
    }

    public interface IBackgroundRenderer
    {
        KnownLayer Layer { get; }
        void Draw(TextView textView, DrawingContext drawingContext);
    }

    public class VisualLine
    {
        public Document.DocumentLine FirstDocumentLine { get; set; }
        public Document.DocumentLine LastDocumentLine { get; set; }
    }

    /// <summary>
    /// Lays out no lines here, so renderers find nothing to draw.
    /// </summary>
    public class TextView
    {
        public IList<IBackgroundRenderer> BackgroundRenderers { get; } = new List<IBackgroundRenderer>();

        public bool VisualLinesValid => false;

        public ReadOnlyCollection<VisualLine> VisualLines { get; } = new ReadOnlyCollection<VisualLine>(new VisualLine[0]);

        public void InvalidateLayer(KnownLayer knownLayer)
        {
        }
    }

    public class BackgroundGeometryBuilder
    {
        public double CornerRadius { get; set; }

        public void AddSegment(TextView textView, Document.ISegment segment)
        {
        }

        /// <summary>
        /// Null: with no laid-out lines there is no geometry.
        /// </summary>
        public Geometry CreateGeometry() => null;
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

    public class CompletionList
    {
        public ListBox ListBox { get; } = new ListBox();

        public IList<ICompletionData> CompletionData { get; } = new List<ICompletionData>();
    }

    public class CompletionWindow : Window
    {
        public CompletionWindow(Editing.TextArea textArea)
        {
        }

        public CompletionList CompletionList { get; } = new CompletionList();
    }
}
