// The main window's result views (performance: all methods, hierarchy, source; memory: summary,
// objects, classes, hierarchy, call stack). They were in no file: each is written from MainForm's
// calls as a plain grid of the results it is handed.
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraGrid;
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

        protected void Show(IList rows)
        {
            mGrid.DataSource = rows;
        }

        protected void Focus(object row)
        {
            IList rows = mGrid.DataSource as IList;
            int index = rows == null ? -1 : rows.IndexOf(row);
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

        protected static ArrayList ListOf(IEnumerable items)
        {
            ArrayList list = new ArrayList();
            if (items != null)
                foreach (object item in items)
                    list.Add(item);
            return list;
        }
    }

    /// <summary>Every method of the results, with its time and hits.</summary>
    public sealed class PerfAllMethodsControl : ResultsGridControl, IAllMethodsControl
    {
        public event EventHandler MethodSelected;

        public PerfAllMethodsControl() : base("FullyQualifiedName", "Time", "TimeWithChildren", "HitCount") { }

        public void LoadResults(IProfilerResults results)
        {
            Show(ListOf(((PerformanceResults)results).ProfiledMethods));
        }

        public void SetFocusedObject(object focusedObject)
        {
            PerformanceResults results = ProfilerState.GetInstance().Results.Current as PerformanceResults;
            if (results != null)
                Focus(results.ProfiledMethods[(string)focusedObject]);
        }

        protected override void OnRowFocused(object row)
        {
            ProfiledMethod method = row as ProfiledMethod;
            if (method != null && MethodSelected != null)
                MethodSelected(this, new KeyedLineEventArgs(method.UniqueKey));
        }
    }

    /// <summary>The callers and the callees of the method shown.</summary>
    public sealed class PerfHierarchyControl : ResultsGridControl, IHierarchyControl
    {
        public event EventHandler MethodSelected;

        public PerfHierarchyControl() : base("Relation", "Method", "Time", "HitCount") { }

        public void Display(object content)
        {
            PerformanceResults results = ProfilerState.GetInstance().Results.Current as PerformanceResults;
            ProfiledMethod method = results == null ? null : results.ProfiledMethods[(string)content];
            ArrayList rows = new ArrayList();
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
            Link link = row as Link;
            if (link != null && MethodSelected != null)
                MethodSelected(this, new KeyedLineEventArgs(link.Key));
        }

        private sealed class Link
        {
            private readonly ProfiledMethod mMethod;
            public Link(string relation, ProfiledMethod method) { Relation = relation; mMethod = method; }
            public string Relation { get; private set; }
            public string Method { get { return mMethod.FullyQualifiedName; } }
            public float Time { get { return mMethod.Time; } }
            public int HitCount { get { return mMethod.HitCount; } }
            public string Key { get { return mMethod.UniqueKey; } }
        }
    }

    /// <summary>The source file of the method selected, a line a row.</summary>
    public sealed class SourceCodeControl : ResultsGridControl, IEditorControl
    {
        public event EventHandler MethodSelected;

        public SourceCodeControl() : base("Line", "Text") { }

        public Guid SessionGuid { get; set; }

        public void SetVisibility(bool visible)
        {
            Visible = visible;
        }

        public void LoadSource(string fileName, ProfiledSourceFile sourceFile, SourceMethodInfos methods, string methodName, string methodId, string key)
        {
            ArrayList rows = new ArrayList();
            if (File.Exists(fileName))
            {
                string[] lines = File.ReadAllLines(fileName);
                for (int i = 0; i < lines.Length; i++)
                    rows.Add(new SourceLine(i + 1, lines[i]));
            }
            Show(rows);
        }

        private sealed class SourceLine
        {
            public SourceLine(int line, string text) { Line = line; Text = text; }
            public int Line { get; private set; }
            public string Text { get; private set; }
        }
    }

    /// <summary>The classes of the snapshot with their live instances.</summary>
    public sealed class MemorySummaryControl : ResultsGridControl, ISummaryControl
    {
        public event EventHandler ObjectSelected;

        public MemorySummaryControl() : base("Description", "Size", "SizeWC") { }

        public void LoadResults(IProfilerResults results)
        {
            ArrayList largest = ListOf(((MemoryResults)results).Objects);
            largest.Sort(new SizeComparer());
            Show(largest.GetRange(0, Math.Min(20, largest.Count)));
        }

        public void ShowFirstEntry()
        {
            OnRowFocused(GridView.GetRow(GridView.FocusedRowHandle));
        }

        protected override void OnRowFocused(object row)
        {
            ObjectInfo info = row as ObjectInfo;
            if (info != null && ObjectSelected != null)
                ObjectSelected(this, new ObjectInfoEventArgs(new ObjectInfoUI(info)));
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
        private MemoryResults mResults;

        public MemoryObjectsControl() : base("Description", "Size", "SizeWC", "Age") { }

        public void AddSelectionChanged(EventHandler handler) { mSelectionChanged += handler; }

        public void RemoveSelectionChanged(EventHandler handler) { mSelectionChanged -= handler; }

        public void LoadResults(IProfilerResults results)
        {
            mResults = (MemoryResults)results;
            Show(ListOf(mResults.Objects));
        }

        public void SetFocusedObject(ulong uniqueID)
        {
            if (mResults != null)
                Focus(mResults.Objects.GetFromUniqueID(uniqueID));
        }

        protected override void OnRowFocused(object row)
        {
            ObjectInfo info = row as ObjectInfo;
            if (info == null || mSelectionChanged == null)
                return;
            ObjectInfoEventArgs args = new ObjectInfoEventArgs(new ObjectInfoUI(info));
            // The grid already shows the selection.
            args.HasChanged = true;
            mSelectionChanged(this, args);
        }
    }

    /// <summary>Every class of the snapshot with its instance count.</summary>
    public sealed class MemoryClassesControl : ResultsGridControl, IAllClassesControl
    {
        public MemoryClassesControl() : base("ClassName", "HistoryInstancesCount") { }

        public void LoadResults(IProfilerResults results)
        {
            Show(ListOf(((MemoryResults)results).Classes));
        }
    }

    /// <summary>The objects that refer to the object shown.</summary>
    public sealed class MemoryHierarchyControl : ResultsGridControl, IHierarchyControl
    {
        private readonly Version mRuntimeVersion;
        private EventHandler mNavigated;

        public MemoryHierarchyControl(Version runtimeVersion) : base("Description", "Size")
        {
            mRuntimeVersion = runtimeVersion;
        }

        public void AddNavigated(EventHandler handler) { mNavigated += handler; }

        public void RemoveNavigated(EventHandler handler) { mNavigated -= handler; }

        public void Display(object content)
        {
            ObjectInfoUI shown = (ObjectInfoUI)content;
            MemoryResults results = ProfilerState.GetInstance().Results.Current as MemoryResults;
            ObjectInfo info = results == null ? null : results.Objects.GetFromUniqueID(shown.UniqueID);
            Show(info == null ? new ArrayList() : ListOf(info.Parents));
        }

        protected override void OnRowFocused(object row)
        {
            ObjectInfo info = row as ObjectInfo;
            if (info != null && mNavigated != null)
                mNavigated(this, new ObjectInfoEventArgs(new ObjectInfoUI(info)));
        }
    }

    /// <summary>The call stack that allocated the object shown.</summary>
    public sealed class MemoryCallStackControl : ResultsGridControl, ICallStackControl
    {
        public MemoryCallStackControl() : base("AllocationMethod") { }

        public void Display(object content)
        {
            Show(new ArrayList { content });
        }
    }
}
