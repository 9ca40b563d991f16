// The main window's result views (performance: all methods, hierarchy, source; memory: summary,
// objects, classes, hierarchy, call stack). They were in no file: each is written from MainForm's
// calls as a grid over the first commit's records (BaseProfilerRecordsUI: ProfiledMethodRecord,
// ObjectInfoUI and their collections), and the source view as the first commit's CodeTextBox with
// the recorded time of each line beside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Memory;
using ZalriLio.Profiler.Engine.Performance;

namespace ZalriLio.Profiler.UI
{
    /// <summary>A grid filling the view, with one column per field given.</summary>
    public abstract class ResultsGridControl : UserControl
    {
        private readonly GridControl mGrid = new GridControl();
        private readonly GridView mView;

        protected ResultsGridControl(params string[] fields)
        {
            mView = (GridView)mGrid.MainView;
            foreach (string field in fields)
                mView.Columns.AddField(field).Visible = true;
            mGrid.Dock = DockStyle.Fill;
            Controls.Add(mGrid);
            mView.FocusedRowChanged += delegate { OnRowFocused(mView.GetRow(mView.FocusedRowHandle)); };
        }

        public GridView GridView
        {
            get { return mView; }
        }

        public object State
        {
            get { return null; }
        }

        protected IList Rows
        {
            get { return mGrid.DataSource as IList; }
        }

        protected void Show(IList rows)
        {
            mGrid.DataSource = rows;
        }

        protected void Focus(int index)
        {
            if (index >= 0)
                mView.FocusedRowHandle = mView.GetRowHandle(index);
        }

        public virtual void Reset()
        {
            mGrid.DataSource = null;
        }

        protected virtual void OnRowFocused(object row)
        {
        }
    }

    /// <summary>
    /// Every method of the results, with its time and hits. A column header's menu offers a custom
    /// filter: the namespaces to include (CustomFilterDialog) for the namespace column, two
    /// conditions (ColorSyncedFilterDialog) for the others; the rows shown are those whose values
    /// meet every column's filter, evaluated term by term (FilterExpressionParser, FilterEvaluator).
    /// </summary>
    public sealed class PerfAllMethodsControl : ResultsGridControl, IAllMethodsControl
    {
        private readonly ProfiledMethodCollection mAll = new ProfiledMethodCollection();

        public event EventHandler MethodSelected;

        public PerfAllMethodsControl() : base("Namespace", "MethodName", "Time", "TimeWithChildren", "HitCount")
        {
            GridView.PopupMenuShowing += OnColumnMenu;
        }

        public void LoadResults(IProfilerResults results)
        {
            mAll.Clear();
            foreach (ProfiledMethod method in ((PerformanceResults)results).ProfiledMethods)
                mAll.Add(new ProfiledMethodRecord(method));
            ShowFiltered();
        }

        private void OnColumnMenu(object sender, PopupMenuShowingEventArgs e)
        {
            GridColumn column = e.HitInfo.Column;
            if (e.MenuType == GridMenuType.Column && column != null)
                e.Menu.Items.Add(new DXMenuItem("Custom filter...", delegate { ShowCustomFilter(column); }));
        }

        internal void ShowCustomFilter(GridColumn column)
        {
            CustomFilterDialog namespaces = null;
            Form dialog;
            if (column.FieldName == "Namespace")
            {
                ArrayList names = new ArrayList();
                foreach (ProfiledMethodRecord record in mAll)
                    if (!names.Contains(record.Namespace))
                        names.Add(record.Namespace);
                names.Sort();
                namespaces = new CustomFilterDialog(column);
                namespaces.LoadNamespaces((string[])names.ToArray(typeof(string)));
                dialog = namespaces;
            }
            else
            {
                // Its OK writes the two conditions into the column's filter.
                dialog = new ColorSyncedFilterDialog(column, true);
            }
            using (dialog)
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                if (namespaces != null)
                    column.FilterInfo = new ColumnFilterInfo(namespaces.BuildFilterString);
            }
            ShowFiltered();
        }

        private void ShowFiltered()
        {
            ProfiledMethodCollection rows = new ProfiledMethodCollection();
            foreach (ProfiledMethodRecord record in mAll)
                if (Passes(record))
                    rows.Add(record);
            Show(rows);
        }

        private bool Passes(ProfiledMethodRecord record)
        {
            foreach (GridColumn column in GridView.Columns)
            {
                string filter = column.FilterInfo == null ? null : column.FilterInfo.FilterString;
                if (string.IsNullOrEmpty(filter))
                    continue;
                // The filter's terms and logical operators stand in postfix order.
                FilterExpressionParser parser = new FilterExpressionParser(filter);
                object value = ProfiledMethodCollection.GetRowValue(record, column.FieldName);
                Stack<bool> results = new Stack<bool>();
                foreach (string item in parser.RuleIL)
                {
                    if (parser.IsLogicalOperator(item))
                    {
                        bool right = results.Pop();
                        results.Push(FilterEvaluator.CombineLogical(results.Pop(), right, item));
                    }
                    else
                    {
                        FilterComparison term = null;
                        parser.ExtractTerm(ref term, item);
                        results.Push(FilterEvaluator.EvaluateOperator(value, term.LiteralValue, term.Operator));
                    }
                }
                if (results.Count > 0 && !results.Pop())
                    return false;
            }
            return true;
        }

        public void SetFocusedObject(object focusedObject)
        {
            IList rows = Rows;
            for (int i = 0; rows != null && i < rows.Count; i++)
                if (((ProfiledMethodRecord)rows[i]).GetUniqueKey() == (string)focusedObject)
                    Focus(i);
        }

        protected override void OnRowFocused(object row)
        {
            ProfiledMethodRecord method = row as ProfiledMethodRecord;
            if (method != null && MethodSelected != null)
                MethodSelected(this, new KeyedLineEventArgs(method.GetUniqueKey()));
        }
    }

    /// <summary>The callers and the callees of the method shown.</summary>
    public sealed class PerfHierarchyControl : ResultsGridControl, IHierarchyControl
    {
        public event EventHandler MethodSelected;

        public PerfHierarchyControl() : base("Relation", "MethodName", "Time", "HitCount") { }

        public void Display(object content)
        {
            PerformanceResults results = ProfilerState.GetInstance().Results.Current as PerformanceResults;
            ProfiledMethod method = results == null ? null : results.ProfiledMethods[(string)content];
            ProfiledMethodCollection rows = new ProfiledMethodCollection();
            if (method != null)
            {
                foreach (ProfiledMethod parent in method.Parents)
                    rows.Add(new Link("Caller", parent));
                foreach (ProfiledMethod child in method.Children)
                    rows.Add(new Link("Callee", child));
            }
            Show(rows);
        }

        protected override void OnRowFocused(object row)
        {
            ProfiledMethodRecord link = row as ProfiledMethodRecord;
            if (link != null && MethodSelected != null)
                MethodSelected(this, new KeyedLineEventArgs(link.GetUniqueKey()));
        }

        /// <summary>A caller or callee: the method's record and how it is linked.</summary>
        private sealed class Link : ProfiledMethodRecord
        {
            public Link(string relation, ProfiledMethod method) : base(method) { Relation = relation; }
            public string Relation { get; private set; }
        }
    }

    /// <summary>
    /// The source file of the method selected in the first commit's CodeTextBox, its methods' first
    /// lines moved to their signatures (SourceLineAdjuster), and the time recorded for each line
    /// drawn in the margin beside it (ticks when the Show ticks setting is on). A click on a timed
    /// line in the margin selects the method that line belongs to.
    /// </summary>
    public sealed class SourceCodeControl : UserControl, IEditorControl
    {
        private readonly EllipsisLabel mFileLabel = new EllipsisLabel();
        private readonly PictureBox mTimings = new PictureBox();
        private readonly CodeTextBox mText = new CodeTextBox();
        private ProfiledSourceFile mSourceFile;

        public event EventHandler MethodSelected;

        public SourceCodeControl()
        {
            mText.Dock = DockStyle.Fill;
            mText.ReadOnly = true;
            mText.WordWrap = false;
            mText.BorderStyle = BorderStyle.None;
            mText.Font = new Font("Courier New", 9.75F);
            mText.VScroll += delegate { mTimings.Invalidate(); };
            mText.Painted += delegate { mTimings.Invalidate(); };
            mTimings.Dock = DockStyle.Left;
            mTimings.Width = 90;
            mTimings.BackColor = SystemColors.Window;
            mTimings.Paint += OnTimingsPaint;
            mTimings.MouseClick += OnTimingsClick;
            mFileLabel.Dock = DockStyle.Top;
            mFileLabel.Height = 20;
            mFileLabel.Trimming = StringTrimming.EllipsisPath;
            mFileLabel.Text = " File name:";
            Controls.Add(mText);
            Controls.Add(mTimings);
            Controls.Add(mFileLabel);
            Dock = DockStyle.Fill;
        }

        public Guid SessionGuid { get; set; }

        /// <summary>The source is loaded when a method is selected, whether its pane shows or not.</summary>
        public void SetVisibility(bool visible)
        {
        }

        public void LoadSource(string fileName, ProfiledSourceFile sourceFile, SourceMethodInfos methods, string methodName, string methodId, string key)
        {
            mSourceFile = null;
            mText.Clear();
            string path = AppSettings.GetOrCreateGuidEntry(SessionGuid).ResolveSourcePath(fileName, sourceFile.FileHash);
            if (path.Length == 0)
            {
                mFileLabel.Text = " There is no source code available for " + methodName;
                mTimings.Invalidate();
                return;
            }
            mText.Text = File.ReadAllText(path);
            SourceLineAdjuster.AdjustFirstLines(sourceFile, methods, mText, LanguageOf(path));
            mSourceFile = sourceFile;
            mFileLabel.Text = " File name:   " + path;
            foreach (SourceMethodInfo method in methods)
            {
                if (method.UniqueKey == methodId)
                {
                    mText.SelectionStart = mText.GetFirstCharIndexFromLine(Math.Max(0, method.FirstLine - 1));
                    mText.ScrollToCaret();
                }
            }
            mTimings.Invalidate();
        }

        /// <summary>The margin's text for a line of the file (1 for the first): its recorded time, or nothing.</summary>
        internal string LineTiming(int line)
        {
            LineProfile profile = mSourceFile == null ? null : mSourceFile.LineProfiles[line];
            if (profile == null)
                return string.Empty;
            return ProfilerUtilities.ShowTicks ? profile.TotalTicks.ToString("#,0") : profile.TotalTimeInSeconds.ToString("f4");
        }

        public void Reset()
        {
            mSourceFile = null;
            mText.Clear();
            mFileLabel.Text = " File name:";
        }

        private static SourceLanguage LanguageOf(string path)
        {
            switch (Path.GetExtension(path).ToLower())
            {
                case ".cs":
                    return SourceLanguage.CS;
                case ".vb":
                    return SourceLanguage.VB;
                default:
                    return SourceLanguage.Other;
            }
        }

        /// <summary>The line of the text box (0 for the first) at a height of the margin.</summary>
        private int LineAt(int y)
        {
            return mText.GetLineFromCharIndex(mText.GetCharIndexFromPosition(new Point(1, y)));
        }

        private void OnTimingsPaint(object sender, PaintEventArgs e)
        {
            if (mSourceFile == null || mText.TextLength == 0)
                return;
            using (Brush brush = new SolidBrush(Color.Maroon))
            {
                for (int line = LineAt(1); line < mText.Lines.Length; line++)
                {
                    int top = mText.GetPositionFromCharIndex(mText.GetFirstCharIndexFromLine(line)).Y;
                    if (top > mTimings.Height)
                        break;
                    e.Graphics.DrawString(LineTiming(line + 1), mText.Font, brush, 2, top);
                }
            }
        }

        private void OnTimingsClick(object sender, MouseEventArgs e)
        {
            if (mSourceFile == null)
                return;
            int line = LineAt(e.Y) + 1;
            LineProfile profile = mSourceFile.LineProfiles[line];
            if (profile != null && MethodSelected != null)
                MethodSelected(this, new KeyedLineEventArgs(profile.UniqueKey, line));
        }
    }

    /// <summary>The 20 largest objects of the snapshot.</summary>
    public sealed class MemorySummaryControl : ResultsGridControl, ISummaryControl
    {
        public event EventHandler ObjectSelected;

        public MemorySummaryControl() : base("Description", "SizeString", "SizeWithChildrenString", "SourceFileOrNA") { }

        public void LoadResults(IProfilerResults results)
        {
            ArrayList largest = new ArrayList(((MemoryResults)results).Objects);
            largest.Sort(new SizeComparer());
            ObjectInfosUI rows = new ObjectInfosUI();
            for (int i = 0; i < Math.Min(20, largest.Count); i++)
                rows.Add(new ObjectInfoSummaryUI((ObjectInfo)largest[i]));
            Show(rows);
        }

        public void ShowFirstEntry()
        {
            OnRowFocused(GridView.GetRow(GridView.FocusedRowHandle));
        }

        protected override void OnRowFocused(object row)
        {
            ObjectInfoUI info = row as ObjectInfoUI;
            if (info != null && ObjectSelected != null)
                ObjectSelected(this, new ObjectInfoEventArgs(info));
        }

        private sealed class SizeComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                return ((ObjectInfo)y).SizeWC.CompareTo(((ObjectInfo)x).SizeWC);
            }
        }
    }

    /// <summary>Every object of the snapshot.</summary>
    public sealed class MemoryObjectsControl : ResultsGridControl, IAllObjectsControl
    {
        private EventHandler mSelectionChanged;

        public MemoryObjectsControl() : base("Description", "Size", "SizeWithChildren", "Age") { }

        public void AddSelectionChanged(EventHandler handler) { mSelectionChanged += handler; }

        public void RemoveSelectionChanged(EventHandler handler) { mSelectionChanged -= handler; }

        public void LoadResults(IProfilerResults results)
        {
            ObjectInfosUI rows = new ObjectInfosUI();
            foreach (ObjectInfo info in ((MemoryResults)results).Objects)
                rows.Add(new ObjectInfoUI(info));
            Show(rows);
        }

        public void SetFocusedObject(ulong uniqueID)
        {
            IList rows = Rows;
            for (int i = 0; rows != null && i < rows.Count; i++)
                if (((ObjectInfoUI)rows[i]).UniqueID == uniqueID)
                    Focus(i);
        }

        protected override void OnRowFocused(object row)
        {
            ObjectInfoUI info = row as ObjectInfoUI;
            if (info == null || mSelectionChanged == null)
                return;
            ObjectInfoEventArgs args = new ObjectInfoEventArgs(info);
            // The grid already shows the selection.
            args.HasChanged = true;
            mSelectionChanged(this, args);
        }
    }

    /// <summary>Every class of the snapshot with its live and total instances.</summary>
    public sealed class MemoryClassesControl : ResultsGridControl, IAllClassesControl
    {
        public MemoryClassesControl() : base("ClassName", "AliveInstancesCount", "HistoryInstancesCount") { }

        public void LoadResults(IProfilerResults results)
        {
            ClassInfosUI rows = new ClassInfosUI();
            foreach (ClassInfo info in ((MemoryResults)results).Classes)
                rows.Add(info);
            Show(rows);
        }
    }

    /// <summary>The objects that refer to the object shown.</summary>
    public sealed class MemoryHierarchyControl : ResultsGridControl, IHierarchyControl
    {
        private readonly Version mRuntimeVersion;
        private EventHandler mNavigated;
        private bool mDisplaying;

        public MemoryHierarchyControl(Version runtimeVersion) : base("Description", "Size")
        {
            mRuntimeVersion = runtimeVersion;
        }

        public void AddNavigated(EventHandler handler) { mNavigated += handler; }

        public void RemoveNavigated(EventHandler handler) { mNavigated -= handler; }

        public void Display(object content)
        {
            ObjectInfosUI rows = new ObjectInfosUI();
            foreach (ObjectInfo parent in ((ObjectInfoUI)content).ObjectInfo.Parents)
                rows.Add(new ObjectInfoUI(parent));
            // Loading the rows focuses the first one: only the user's focus change navigates.
            mDisplaying = true;
            Show(rows);
            mDisplaying = false;
        }

        protected override void OnRowFocused(object row)
        {
            ObjectInfoUI info = row as ObjectInfoUI;
            if (info != null && mNavigated != null && !mDisplaying)
                mNavigated(this, new ObjectInfoEventArgs(info));
        }
    }

    /// <summary>The call stack that allocated the object shown, innermost frame first.</summary>
    public sealed class MemoryCallStackControl : ResultsGridControl, ICallStackControl
    {
        public MemoryCallStackControl() : base("FunctionName", "FilePath", "FirstCodeLine") { }

        public void Display(object content)
        {
            Show(((ObjectInfoUI)content).CallStack);
        }
    }
}
