// Stands in for the Scintilla editor control: a plain multi-line text box. Highlighting, margins,
// folding, indentation guides and annotation boxes are kept as settings and not drawn; text,
// selection, clipboard and undo are the text box's own.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ScintillaNET
{
    public enum SmartIndent { None, CPP, CPP2, Simple }

    public enum AnnotationsVisibility { Hidden, Standard, Boxed, Indented }

    public class Scintilla : TextBox
    {
        public Scintilla()
        {
            Multiline = true;
            AcceptsTab = true;
            AcceptsReturn = true;
            WordWrap = false;
            ScrollBars = ScrollBars.Both;
            Font = new Font(FontFamily.GenericMonospace, 9f);
            NativeInterface = new NativeInterface(this);
            Lines = new LineCollection(this);
            Selection = new Selection(this);
            UndoRedo = new UndoRedo(this);
            Clipboard = new Clipboard(this);
        }

        public NativeInterface NativeInterface { get; }
        public new LineCollection Lines { get; }
        public Selection Selection { get; }
        public UndoRedo UndoRedo { get; }
        public Clipboard Clipboard { get; }
        public AnnotationCollection Annotations { get; } = new AnnotationCollection();
        public MarginCollection Margins { get; } = new MarginCollection();
        public Scrolling Scrolling { get; } = new Scrolling();
        public ConfigurationManager ConfigurationManager { get; } = new ConfigurationManager();
        public Indentation Indentation { get; } = new Indentation();
        public Folding Folding { get; } = new Folding();
        public bool IsBraceMatching { get; set; }

        /// <summary>Inserts the text at the caret, which then stands after it.</summary>
        public void InsertText(string text)
        {
            SelectionLength = 0;
            SelectedText = text;
        }
    }

    /// <summary>The editor's messages: the selection is set; the display-only ones are ignored.</summary>
    public class NativeInterface
    {
        private const int c_SetSelection = 0xA0C;
        private readonly TextBox m_Owner;

        internal NativeInterface(TextBox owner) { m_Owner = owner; }

        public int SendMessageDirect(uint message, bool value) => 0;

        /// <summary>SCI_SETSELECTION takes the caret then the anchor.</summary>
        public int SendMessageDirect(uint message, int wParam, int lParam)
        {
            if (message == c_SetSelection)
                m_Owner.Select(System.Math.Min(wParam, lParam), System.Math.Abs(wParam - lParam));
            return 0;
        }

        public void ReplaceSel(string text) => m_Owner.SelectedText = text;
    }

    public class LineCollection
    {
        private readonly TextBox m_Owner;
        internal LineCollection(TextBox owner) { m_Owner = owner; }
        public int Count => m_Owner.Text.Split('\n').Length;
    }

    public class Selection
    {
        private readonly TextBox m_Owner;
        internal Selection(TextBox owner) { m_Owner = owner; }
        public int Length => m_Owner.SelectionLength;
        public void SelectAll() => m_Owner.SelectAll();
    }

    /// <summary>The text box keeps its own undo; it has no redo.</summary>
    public class UndoRedo
    {
        private readonly TextBox m_Owner;
        internal UndoRedo(TextBox owner) { m_Owner = owner; }
        public bool CanUndo => m_Owner.CanUndo;
        public bool CanRedo => false;
        public void Undo() => m_Owner.Undo();
        public void Redo() { }
    }

    public class Clipboard
    {
        private readonly TextBox m_Owner;
        internal Clipboard(TextBox owner) { m_Owner = owner; }
        public bool CanCut => m_Owner.SelectionLength > 0 && !m_Owner.ReadOnly;
        public bool CanCopy => m_Owner.SelectionLength > 0;
        public void Cut() => m_Owner.Cut();
        public void Copy() => m_Owner.Copy();
        public void Paste() => m_Owner.Paste();
    }

    public struct StyleRun
    {
        public StyleRun(int length, int style) { Length = length; Style = style; }
        public int Length { get; }
        public int Style { get; }
    }

    /// <summary>A line's annotation: its text and styles are kept, not drawn.</summary>
    public class Annotation
    {
        public string Text { get; set; }
        public IList<StyleRun> Styles { get; private set; }
        public void SetStyles(IList<StyleRun> styles) => Styles = styles;
    }

    public class AnnotationCollection
    {
        private readonly Dictionary<int, Annotation> m_Lines = new Dictionary<int, Annotation>();

        public Annotation this[int line]
        {
            get
            {
                if (!m_Lines.TryGetValue(line, out var annotation))
                    m_Lines[line] = annotation = new Annotation();
                return annotation;
            }
        }

        public AnnotationsVisibility Visibility { get; set; }
        public void ClearAll() => m_Lines.Clear();
    }

    public class Margin
    {
        public int Width { get; set; }
    }

    public class MarginCollection
    {
        public Margin Margin0 { get; } = new Margin();
        public Margin Margin1 { get; } = new Margin();
        public Margin Margin2 { get; } = new Margin();
        public Color FoldMarginHighlightColor { get; set; }
    }

    public class Scrolling
    {
        public int HorizontalWidth { get; set; }
    }

    public class ConfigurationManager
    {
        public string Language { get; set; }
    }

    public class Indentation
    {
        public int IndentWidth { get; set; }
        public SmartIndent SmartIndentType { get; set; }
        public bool TabIndents { get; set; }
        public int TabWidth { get; set; }
        public bool UseTabs { get; set; }
        public bool BackspaceUnindents { get; set; }
        public bool ShowGuides { get; set; }
    }

    public class Folding
    {
        public bool UseCompactFolding { get; set; }
    }
}
