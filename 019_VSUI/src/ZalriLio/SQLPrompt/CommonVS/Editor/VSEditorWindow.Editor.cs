using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.TextManager.Interop;
using ZalriLio.SqlPrompt.Engine.Refactor;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Script;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.Markers;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using Range = ZalriLio.SqlPrompt.Metadata.Utils.Range;
using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

namespace ZalriLio.SQLPrompt.CommonVS.Editor
{
    /// <summary>
    /// The window as the add-in's editor commands take it (050's IEditorWindow): its script is the host's
    /// text buffer, read and written through IVsTextLines; calls from other threads go through the
    /// add-in's UI thread invoker. Written from the callers (Format SQL's path); what no command of this
    /// add-in asks of a window here (hot spots, completion, highlighting) does nothing or is not supported.
    /// </summary>
    public abstract partial class VSEditorWindow
    {
        private readonly UIThreadInvoker m_UIThreadInvoker;
        private readonly WindowOptions m_Options;

        public virtual string GetWindowCaption() => "SQLQuery";

        /// <summary>
        /// The window as the add-in's editor commands take it.
        /// </summary>
        public IEditorWindow AsEditorWindow() => new QueryEditor(this);

        private sealed class QueryEditor : IEditorWindow, IPromptEngine
        {
            private readonly VSEditorWindow m_Window;
            private readonly List<ITextMarker> m_Markers = new List<ITextMarker>();

            public QueryEditor(VSEditorWindow window)
            {
                m_Window = window;
            }

            public IScriptProvider ScriptProvider => new TextLinesScriptProvider(Buffer);

            private IVsTextLines Buffer => m_Window.m_ActiveTextView.GetBuffer(out var lines) == 0 ? lines : null;

            public ISqlPromptOptions Options => m_Window.m_Options;

            public IPromptEngine PromptEngine => this;

            // No metadata cache is loaded for the window here, so there is no default database.
            IDatabaseCandidate IPromptEngine.DefaultDatabase => null;

            public string ScriptName => GetWindowCaption();

            public string GetWindowCaption() => m_Window.GetWindowCaption();

            public void AddMarker(ITextMarker marker) => m_Markers.Add(marker);

            public void RemoveMarkers<T>() where T : ITextMarker => m_Markers.RemoveAll(marker => marker is T);

            public bool IsHotSpotSessionOpen => false;

            public void CloseCurrentHotSpotSession()
            {
            }

            public void HightlightText(Selection selection)
            {
            }

            public void ClearHighlights()
            {
            }

            public void EnsureVisible(Selection selection)
            {
            }

            public IUndoContext OpenUndoContext(string description) => null;

            public bool InvokeRequired => m_Window.m_UIThreadInvoker.InvokeRequired;

            public IAsyncResult BeginInvoke(Delegate method, object[] args) => m_Window.m_UIThreadInvoker.BeginInvoke(method, args);

            public object EndInvoke(IAsyncResult result) => m_Window.m_UIThreadInvoker.EndInvoke(result);

            public object Invoke(Delegate method, object[] args) => m_Window.m_UIThreadInvoker.Invoke(method, args);

            ZalriLio.SqlPrompt.Metadata.Engine.ConnectionProperties IEditor.ConnectionProperties => null;

            public bool HasSelectedText() => false;

            public Selection Selection { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public CaretPosition CaretPosition { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public ZalriLio.SqlPrompt.Metadata.Engine.IConnectionCreator ConnectionCreator => throw new NotSupportedException();
            public int VerticalScrollBarPosition { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public int VisibleLines { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public void ShowCandidateListAtIndex(int index) => throw new NotSupportedException();
            public void SnippetInserted(ZalriLio.SqlPrompt.Metadata.Engine.Snippets.ISnippetPlaceholdersContainer placeholders, Range finalRange) => throw new NotSupportedException();
            public Point GetLocationForCaretPosition(CaretPosition position, out int lineHeight, out bool inWindow) => throw new NotSupportedException();
            public bool HasFocus => false;
            public Rectangle WindowRect => Rectangle.Empty;
            public void Focus() => throw new NotSupportedException();
            public void SetChildWindow(System.Windows.Forms.Form childForm) => throw new NotSupportedException();
            public void SetChildWindow(System.Windows.Window childWindow) => throw new NotSupportedException();
            public object GetHoverPromptCandidateAtCaret() => throw new NotSupportedException();
            public bool IsConnectedToDatabaseProject() => false;
            public void ExecuteSelection(Selection selection) => throw new NotSupportedException();
            public bool PromptingEnabled => false;
            public bool TryGetRenamePositionsAtCaret(out Range[] renamePositions) => throw new NotSupportedException();
            public void CreateHotSpotMarkersAtPositions(IEnumerable<ZalriLio.SqlPrompt.Metadata.Engine.Snippets.HotSpotCollectionReferences> hotSpots, Range finalRange, bool rename) => throw new NotSupportedException();

        }

        /// <summary>
        /// The window's options as the older option interfaces give them.
        /// </summary>
        private sealed class WindowOptions : ISqlPromptOptions
        {
            public WindowOptions(ZalriLio.SqlPrompt.Engine.EngineOptions engine, ZalriLio.SqlPrompt.Format.Layout.LayoutOptions layout, ZalriLio.SqlPrompt.Options.UI.UIOptions ui)
            {
                IEngineOptions = engine;
                ILayoutOptions = layout;
                IUIOptions = ui as IUIOptions;
            }

            public IUIOptions IUIOptions { get; }
            public IEngineOptions IEngineOptions { get; }
            public ILayoutOptions ILayoutOptions { get; }
            public ITabMagicOptions ITabMagicOptions => null;
            public void SaveOptions() => throw new NotSupportedException();
        }

        /// <summary>
        /// The buffer's text, taken when asked for; a change is made on the text and written back
        /// into the buffer whole.
        /// </summary>
        private sealed class TextLinesScriptProvider : StringScriptProvider
        {
            private readonly IVsTextLines m_Buffer;

            public TextLinesScriptProvider(IVsTextLines buffer) : base(TextOf(buffer), LineEndOptions.PreserveExisting)
            {
                m_Buffer = buffer;
            }

            private static string TextOf(IVsTextLines buffer)
            {
                buffer.GetLastLineIndex(out var lastLine, out var lastIndex);
                buffer.GetLineText(0, 0, lastLine, lastIndex, out var text);
                return text ?? "";
            }

            public override void ApplyChange(ICompletionFragment fragment)
            {
                base.ApplyChange(fragment);
                var text = this.GetText(CaretPosition.Beginning, EndPosition);
                m_Buffer.GetLastLineIndex(out var lastLine, out var lastIndex);
                var pointer = Marshal.StringToCoTaskMemUni(text);
                try
                {
                    m_Buffer.ReplaceLines(0, 0, lastLine, lastIndex, pointer, text.Length, null);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(pointer);
                }
            }
        }
    }
}
