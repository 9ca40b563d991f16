/*
 * Provides a Python-aware Scintilla text control for editing generator scripts, with a right-click
 * menu for editing commands, column insertion and optional debug windows. The constructor builds
 * the menu, configures the editor, then listens to TextChanged, which is re-raised as CodeChanged
 * except while SetException is changing annotations. Error display goes from SetException to
 * AddAnnotation or RemoveAnnotations, and at most one annotation is shown at a time. The debug
 * menu items only raise events, and hosts subscribe to them to show the windows.
 */
namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Python
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Windows.Forms;

    using ScintillaNET;

    internal class PythonEditor : Scintilla
    {
        /// <summary>
        /// Serializes SetException calls; the flag it guards is read without the lock in
        /// OnTextChanged.
        /// </summary>
        private readonly object m_MarkersChangingSync = new object();

        /// <summary>
        /// Set to true once AddAnnotation has shown something, so RemoveAnnotations clears only
        /// when there is something to clear.
        /// </summary>
        private bool m_Annotations;

        /// <summary>
        /// While true, text-change notifications are not passed on as CodeChanged.
        /// </summary>
        private bool m_MarkersChanging;

        private MenuItem m_MenuCopy;

        private MenuItem m_MenuCut;

        private MenuItem m_MenuDebug;

        private MenuItem m_MenuDelete;

        /// <summary>
        /// Each InitContextMenu call rebuilds this item, so any column items that AddColumns added
        /// earlier are lost when the menu is rebuilt.
        /// </summary>
        private MenuItem m_MenuInsertColumn;

        private MenuItem m_MenuRedo;

        private MenuItem m_MenuSelectAll;

        private MenuItem m_MenuUndo;

        private bool m_ShowPythonDebugOptions = true;

        public PythonEditor()
        {
            // InitCodeControl sets ShowPythonDebugOptions, which calls InitContextMenu again, so
            // the menu built here is replaced once more before construction ends.
            this.InitContextMenu();
            this.InitCodeControl();

            this.TextChanged += this.OnTextChanged;
        }

        public bool LineNumbersVisible
        {
            get
            {
                // Line numbers are controlled through margin 0's width; any width above 0 counts
                // as visible.
                return this.Margins.Margin0.Width > 0;
            }

            set
            {
                this.Margins.Margin0.Width = value ? 20 : 0;
            }
        }

        public bool ShowPythonDebugOptions
        {
            get
            {
                return this.m_ShowPythonDebugOptions;
            }

            set
            {
                this.m_ShowPythonDebugOptions = value;
                // Changing the option rebuilds the whole menu, which also replaces the Insert
                // Column submenu, so AddColumns has to be called again afterwards.
                this.InitContextMenu();
            }
        }

        public event EventHandler<EventArgs> OnShowDebugWindow;

        public event EventHandler<EventArgs> OnShowPythonDebugOutput;

        public event EventHandler CodeChanged;

        public void SetScrollWidthTracking(bool value)
        {
            this.NativeInterface.SendMessageDirect(0x9D4, value);
        }

        public void SetSelection(int anchor, int caret)
        {
            // The native message takes the caret first and the anchor second, the reverse of this
            // method's parameter order.
            this.NativeInterface.SendMessageDirect(0xA0C, caret, anchor);
        }

        public void DeleteSelection()
        {
            this.NativeInterface.ReplaceSel(string.Empty);
        }

        public void AddColumns(IList<SqlFieldToPythonVariable> variables)
        {
            this.m_MenuInsertColumn.MenuItems.Clear();
            foreach (SqlFieldToPythonVariable v in variables)
            {
                // Each item is labelled with the SQL field name but inserts the Python variable
                // name; foreach gives every lambda its own v.
                this.m_MenuInsertColumn.MenuItems.Add(
                    new MenuItem(
                    v.SqlFieldName,
                        (s, ea) =>
                        {
                            this.InsertField(v.PythonVariableName);
                        }));
            }
        }

        public void InsertField(string pythonFieldName)
        {
            // Any selected text is replaced by the inserted name rather than kept beside it.
            this.DeleteSelection();
            this.InsertText(pythonFieldName);
        }

        public void SetException(PythonException pythonException)
        {
            lock (this.m_MarkersChangingSync)
            {
                // Annotation changes happen with the flag set, so they do not reach CodeChanged
                // subscribers as a code change.
                this.m_MarkersChanging = true;

                if (pythonException != null && pythonException.LineNumber != 0 && pythonException.IsError)
                {
                    this.AddAnnotation(pythonException.LineNumber, pythonException.PythonMessage);
                }
                else
                {
                    this.RemoveAnnotations();
                }

                this.m_MarkersChanging = false;
            }
        }

        public void AddAnnotation(int lineNumber, string message)
        {
            if (lineNumber <= this.Lines.Count)
            {
                // Clearing first keeps a single annotation on screen.
                this.Annotations.ClearAll();
                this.Annotations[lineNumber - 1].Text = message;
                var annotationStyle =
                    new Collection<StyleRun> { new StyleRun(message.Length, 34) };
                this.Annotations[lineNumber - 1].SetStyles(annotationStyle);
                this.Annotations.Visibility = AnnotationsVisibility.Boxed;
                this.m_Annotations = true;
            }
        }

        public void RemoveAnnotations()
        {
            if (this.m_Annotations)
            {
                this.Annotations.ClearAll();
                this.m_Annotations = false;
            }
        }

        public void TransformCode(Func<string, Selection, string> transform)
        {
            this.Text = transform(this.Text, this.Selection);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A right click only refreshes which menu items are enabled and is not passed to the
            // base handler.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                this.m_MenuUndo.Enabled = this.UndoRedo.CanUndo;
                this.m_MenuRedo.Enabled = this.UndoRedo.CanRedo;
                this.m_MenuCut.Enabled = this.Clipboard.CanCut;
                this.m_MenuCopy.Enabled = this.Clipboard.CanCopy;
                this.m_MenuDelete.Enabled = this.Selection.Length > 0;
                // Select All is disabled for empty text or when everything is already selected,
                // for example 10 characters with 10 selected.
                this.m_MenuSelectAll.Enabled = this.TextLength > 0 && this.TextLength != this.Selection.Length;
            }
            else
            {
                base.OnMouseDown(e);
            }
        }

        private void OnTextChanged(object sender, EventArgs args)
        {
            if (!this.m_MarkersChanging)
            {
                this.FireCodeChanged();
            }
        }

        private void FireCodeChanged()
        {
            // Copying the delegate to a local keeps the null check and the call on the same value
            // even if a handler unsubscribes in between.
            var handler = this.CodeChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void InitCodeControl()
        {
            this.SetScrollWidthTracking(true);
            this.Scrolling.HorizontalWidth = 10;

            this.MinimumSize = new Size(100, 20);

            this.ShowPythonDebugOptions = true;

            this.ConfigurationManager.Language = "python";
            this.IsBraceMatching = true;
            this.Indentation.IndentWidth = 4;
            this.Indentation.SmartIndentType = SmartIndent.CPP2;
            this.Indentation.TabIndents = false;
            this.Indentation.TabWidth = 4;
            this.Indentation.UseTabs = false;
            this.Indentation.BackspaceUnindents = true;
            this.Indentation.ShowGuides = true;
            this.Folding.UseCompactFolding = true;
            this.LineNumbersVisible = true;
            this.Margins.Margin1.Width = 15;
            this.Margins.Margin2.Width = 15;
            this.Margins.FoldMarginHighlightColor = Color.LightSteelBlue;
        }

        private void InitContextMenu()
        {
            // A new menu replaces the old one on every call, dropping earlier items and their
            // handlers.
            var menu = this.ContextMenu = new ContextMenu();

            this.m_MenuUndo = new MenuItem("Undo", (s, ea) => this.UndoRedo.Undo());
            menu.MenuItems.Add(this.m_MenuUndo);

            this.m_MenuRedo = new MenuItem("Redo", (s, ea) => this.UndoRedo.Redo());
            menu.MenuItems.Add(this.m_MenuRedo);

            // A MenuItem with the text "-" is drawn as a separator.
            menu.MenuItems.Add(new MenuItem("-"));

            this.m_MenuCut = new MenuItem("Cut", (s, ea) => this.Clipboard.Cut());
            menu.MenuItems.Add(this.m_MenuCut);

            this.m_MenuCopy = new MenuItem("Copy", (s, ea) => this.Clipboard.Copy());
            menu.MenuItems.Add(this.m_MenuCopy);

            menu.MenuItems.Add(new MenuItem("Paste", (s, ea) => this.Clipboard.Paste()));

            this.m_MenuDelete = new MenuItem("Delete", (s, ea) => this.DeleteSelection());
            menu.MenuItems.Add(this.m_MenuDelete);
            menu.MenuItems.Add(new MenuItem("-"));

            this.m_MenuSelectAll = new MenuItem("Select All", (s, ea) => this.Selection.SelectAll());
            menu.MenuItems.Add(this.m_MenuSelectAll);

            this.m_MenuInsertColumn = new MenuItem("Insert Column");
            menu.MenuItems.Add(this.m_MenuInsertColumn);

            // Without debug options the Debug submenu is left out, and m_MenuDebug keeps whatever
            // it held before.
            if (this.m_ShowPythonDebugOptions)
            {
                this.m_MenuDebug = new MenuItem("Debug");
                this.m_MenuDebug.MenuItems.Add("Python Text", (s, ea) => this.ShowDebugWindow());
                this.m_MenuDebug.MenuItems.Add("Output", (s, ea) => this.ShowDebug());
                menu.MenuItems.Add(this.m_MenuDebug);
            }
        }

        private void ShowDebugWindow()
        {
            var handler = this.OnShowDebugWindow;
            if (handler != null)
            {
                // Subscribers receive null rather than EventArgs.Empty.
                handler(this, null);
            }
        }

        private void ShowDebug()
        {
            var handler = this.OnShowPythonDebugOutput;
            if (handler != null)
            {
                handler(this, null);
            }
        }
    }
}
