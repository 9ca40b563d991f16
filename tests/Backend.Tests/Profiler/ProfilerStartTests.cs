using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Memory;
using ZalriLio.Profiler.Engine.Performance;
using ZalriLio.Profiler.UI;

namespace Backend.Tests.Profiler
{
    /// <summary>
    /// The one main window (AppSettings.MainWindow) of the program's start after its splash
    /// (ProjectLoader.Main, which programs/Profiler calls): its start page and title;
    /// saved results opened through the main controller, a method's source shown with its line
    /// timings, the methods filtered by namespace, and a saved object's allocating source; the about box from the Help command. The window is closed once, after them.
    /// </summary>
    public class ProfilerStartTests : IClassFixture<ProfilerStartTests.MainThread>, IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "profiler-window-" + Guid.NewGuid().ToString("N"));

        private readonly MainThread _mainThread;

        public ProfilerStartTests(MainThread mainThread)
        {
            _mainThread = mainThread;
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public void MainWindowOpensWithItsStartPage()
        {
            string title = null;
            bool hasStartPage = false;
            _mainThread.Run(() =>
            {
                MainForm window = AppSettings.MainWindow;
                ProfilerState.GetInstance().ChangeProject(ProfilerState.GetInstance().CreateEmptyProject());
                window.Show();
                Application.DoEvents();
                title = window.Text;
                hasStartPage = Descendants(window).OfType<StartPageControl>().Any();
            });
            Assert.Equal(ProfilerState.GetInstance().TitleText, title);
            Assert.True(hasStartPage);
        }

        [Fact]
        public void MethodChosenInSavedResultsShowsItsSourceWithLineTimings()
        {
            string source = WriteSource();
            string file = Path.Combine(_dir, "sample.profilerresults");
            SavePerformanceResults(source, file);
            string signatureLine = null, entryLine = null, bodyLine = null, shownText = null;

            _mainThread.Run(() =>
            {
                AppSettings.MainWindow.Show();
                PerformanceResults opened = (PerformanceResults)MainController.Instance.LoadResults(file, false);
                var views = (ResultsControls)((System.Collections.Hashtable)typeof(MainForm).GetField("m_ResultsControlsByGuid", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(AppSettings.MainWindow))[opened.Guid];
                SourceCodeControl editor = (SourceCodeControl)views.IEditorControl;
                ((PerfAllMethodsControl)views.IAllMethodsControl).SetFocusedObject(opened.ProfiledMethods[1].UniqueKey);
                shownText = Descendants(editor).OfType<CodeTextBox>().Single().Text;
                signatureLine = editor.LineTiming(5);
                entryLine = editor.LineTiming(6);
                bodyLine = editor.LineTiming(7);
            });

            Assert.Equal(File.ReadAllText(source), shownText.Replace("\r\n", "\n"));
            // The entry's time moves from the opening brace to the signature (SourceLineAdjuster).
            Assert.Equal(2.0F.ToString("f4"), signatureLine);
            Assert.Equal(string.Empty, entryLine);
            Assert.Equal(1.0F.ToString("f4"), bodyLine);
        }

        [Fact]
        public void NamespacesChosenInTheCustomFilterLeaveOnlyTheirMethods()
        {
            string source = WriteSource();
            string file = Path.Combine(_dir, "filter.profilerresults");
            SavePerformanceResults(source, file);
            string[] offered = null;
            List<string> shown = new List<string>();

            _mainThread.Run(() =>
            {
                AppSettings.MainWindow.Show();
                PerformanceResults opened = (PerformanceResults)MainController.Instance.LoadResults(file, false);
                var views = (ResultsControls)((System.Collections.Hashtable)typeof(MainForm).GetField("m_ResultsControlsByGuid", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(AppSettings.MainWindow))[opened.Guid];
                var methods = (PerfAllMethodsControl)views.IAllMethodsControl;
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += delegate
                {
                    CustomFilterDialog dialog = Application.OpenForms.OfType<CustomFilterDialog>().FirstOrDefault();
                    if (dialog == null)
                        return;
                    timer.Stop();
                    var list = (DevExpress.XtraEditors.CheckedListBoxControl)typeof(CustomFilterDialog).GetField("checkedListBoxControl1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                    offered = list.Items.Cast<DevExpress.XtraEditors.Controls.CheckedListBoxItem>().Select(i => (string)i.Value).ToArray();
                    // None clears every tick (the item's CheckState), then Sample alone is ticked.
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "&None").PerformClick();
                    list.SetItemChecked(Array.IndexOf(offered, "Sample"), true);
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                };
                timer.Start();
                methods.ShowCustomFilter(methods.GridView.Columns["Namespace"]);
                timer.Dispose();
                for (int i = 0; i < methods.GridView.DataRowCount; i++)
                    shown.Add((string)methods.GridView.GetRowCellValue(i, "MethodName"));
            });

            Assert.Equal(new[] { "Launcher", "Sample" }, offered);
            Assert.Equal(new[] { "Program.Work(int)" }, shown);
        }

        [Fact]
        public void ObjectInSavedMemoryResultsShowsItsAllocatingSource()
        {
            string source = WriteSource();
            string file = Path.Combine(_dir, "memory.profilerresults");
            SaveMemoryResults(source, file);
            string[] shownObjects = null, labels = null, referrers = null;
            string shownText = null;

            _mainThread.Run(() =>
            {
                AppSettings.MainWindow.Show();
                MemoryResults opened = (MemoryResults)MainController.Instance.LoadResults(file, false);
                var views = (ResultsControls)((System.Collections.Hashtable)typeof(MainForm).GetField("m_ResultsControlsByGuid", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(AppSettings.MainWindow))[opened.Guid];
                var objects = (MemoryObjectsControl)views.IAllObjectsControl;
                shownObjects = Enumerable.Range(0, objects.GridView.DataRowCount).Select(i => (string)objects.GridView.GetRowCellValue(i, "Description")).ToArray();
                var viewer = (Control)views.IEditorControl;
                shownText = Descendants(viewer).OfType<CodeTextBox>().Single().Text;
                labels = Descendants(viewer).OfType<EllipsisLabel>().Select(l => l.Text).ToArray();
                var hierarchy = (MemoryHierarchyControl)views.IHierarchyControl;
                referrers = Enumerable.Range(0, hierarchy.GridView.DataRowCount).Select(i => (string)hierarchy.GridView.GetRowCellValue(i, "Description")).ToArray();
            });

            // The whole 64-bit id comes back from the file; the Hierarchy shows the object's referrer.
            Assert.Equal(new[] { "Order ID " + 0x7f0012345678, "Program ID " + 0x7f0012345680 }, shownObjects);
            Assert.Equal(new[] { "Program ID " + 0x7f0012345680 }, referrers);
            Assert.Contains(" File name:   " + source, labels);
            Assert.Equal(File.ReadAllText(source), shownText.Replace("\r\n", "\n"));
        }

        [Fact]
        public void NonLatinSourceTextShowsWholeInTheSourceCodePane()
        {
            string source = Path.Combine(_dir, "Program.cs");
            File.WriteAllText(source, "namespace Sample\n{\n    class Program\n    {\n        static int Work(int n)\n        {\n            return n * 2; // \u6570\u636e ok\n        }\n    }\n}\n");
            string file = Path.Combine(_dir, "unicode.profilerresults");
            SaveMemoryResults(source, file);
            string shownText = null;

            _mainThread.Run(() =>
            {
                AppSettings.MainWindow.Show();
                MemoryResults opened = (MemoryResults)MainController.Instance.LoadResults(file, false);
                var views = (ResultsControls)((System.Collections.Hashtable)typeof(MainForm).GetField("m_ResultsControlsByGuid", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(AppSettings.MainWindow))[opened.Guid];
                shownText = Descendants((Control)views.IEditorControl).OfType<CodeTextBox>().Single().Text;
            });

            // The source view's RTF (RtfWriter) keeps every character after a run of non-Latin ones.
            Assert.Equal(File.ReadAllText(source), shownText.Replace("\r\n", "\n"));
        }

        [Fact]
        public void OpenedResultsAreListedInTheResultsPaneUntilClosed()
        {
            string file = Path.Combine(_dir, "listed.profilerresults");
            SavePerformanceResults(WriteSource(), file);
            string[] listed = null, afterClose = null, afterCloseAll = null;
            _mainThread.Run(() =>
            {
                AppSettings.MainWindow.Show();
                var explorer = (ExplorerControl)typeof(MainForm).GetField("myExplorerControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AppSettings.MainWindow);
                var tree = Descendants(explorer).OfType<DevExpress.XtraTreeList.TreeList>().Single();
                Func<string[]> shown = () => tree.Nodes.Select(n => (string)n.GetValue(0)).ToArray();
                IProfilerResults opened = MainController.Instance.LoadResults(file, false);
                listed = shown();
                MainController.Instance.CloseResults(opened);
                afterClose = shown();
                MainController.Instance.LoadResults(file, false);
                MainController.Instance.CloseAllResults();
                afterCloseAll = shown();
            });
            Assert.Contains(listed, text => text.EndsWith(" listed"));
            Assert.DoesNotContain(afterClose, text => text.EndsWith(" listed"));
            Assert.Empty(afterCloseAll);
        }

        [Fact]
        public void HelpAboutShowsTheAboutBox()
        {
            string shown = null;
            _mainThread.Run(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += delegate
                {
                    AboutForm about = Application.OpenForms.OfType<AboutForm>().FirstOrDefault();
                    if (about == null)
                        return;
                    timer.Stop();
                    shown = about.Text;
                    about.Close();
                };
                timer.Start();
                MainController.Instance.ExecuteCommand("About", null);
                timer.Dispose();
            });
            Assert.StartsWith("About ", shown);
        }

        private string WriteSource()
        {
            string source = Path.Combine(_dir, "Program.cs");
            File.WriteAllText(source, "namespace Sample\n{\n    class Program\n    {\n        static int Work(int n)\n        {\n            return n * 2;\n        }\n    }\n}\n");
            return source;
        }

        /// <summary>Launcher.Entry.Main (1) called Sample.Program.Work (2), whose lines 6 and 7 of the source took 2 s and 1 s.</summary>
        private static void SavePerformanceResults(string source, string file)
        {
            PerformanceData data = new PerformanceData();
            data.Assemblies = new AssemblyMap();
            data.Methods = new MethodMap();
            data.Methods.AddMethod(MethodRecord.CreateMethod(1, "void Launcher.Entry.Main()", false));
            MethodRecord work = MethodRecord.CreateMethod(2, "int Sample.Program.Work(int)", true);
            work.SetLineInfos(new LineInfos { LineInfo.Create(0, 0, 6, 9, 6, 10), LineInfo.Create(0, 1, 7, 13, 7, 26) });
            work.AddFile(source, new FileHash());
            data.Methods.AddMethod(work);
            ThreadInfo thread = new ThreadInfo(10, "Main thread");
            thread.CallChain.Add(new CallChainItem(2, 1, false));
            thread.ProfiledMethodInfos.Register(new ProfiledMethodInfo { MethodID = 1, Hits = 1, TotalTime = 100, MinimumTime = 100, MaximumTime = 100, ChildTime = 60 });
            ulong second = (ulong)Stopwatch.Frequency;
            thread.ProfiledMethodInfos.Register(new ProfiledMethodInfo
            {
                MethodID = 2, Hits = 1, TotalTime = 60, MinimumTime = 60, MaximumTime = 60,
                LineTimings = new LineTimings { LineTiming.Create(6, 1, 2 * second), LineTiming.Create(7, 1, second) },
            });
            data.Threads = new ThreadInfos();
            data.Threads.Add(thread);
            PerformanceResults results = new PerformanceResults(data, false);
            Project project = new Project();
            project.ApplicationDefinition = new Win32ApplicationDefinition(Path.Combine(Path.GetDirectoryName(source), "Sample.exe"), "", Path.GetDirectoryName(source));
            results.Project = project;
            results.SaveToDisk(file);
        }

        /// <summary>Sample.Program.Work (lines 5 to 8 of the source) allocated one Sample.Order, which a Sample.Program refers to, saved as the results' own save does.</summary>
        internal static void SaveMemoryResults(string source, string file)
        {
            MemorySnapshot snapshot = new MemorySnapshot(false);
            foreach (string text in new[] { "Sample.Order", "Sample.Program", "Sample", "Sample.exe", "Work", source })
                snapshot.ThreadNameMappings.GetOrAddId(text);
            ClassInfo order = new ClassInfo { typeId = 7, className = "Sample.Order", assemblyName = "Sample", moduleName = "Sample.exe", aliveCount = 1, aliveSize = 24, historyCount = 1 };
            ClassInfo program = new ClassInfo { typeId = 8, className = "Sample.Program", assemblyName = "Sample", moduleName = "Sample.exe" };
            snapshot.ClassInfos.AddClassInfo(order);
            snapshot.ClassInfos.AddClassInfo(program);
            FunctionInfo work = FunctionInfo.CreateWithId(3);
            work.fullName = "Work";
            work.owningClass = program;
            work.filePath = source;
            work.firstLine = 5;
            work.lastLine = 8;
            snapshot.FunctionInfos.AddFunctionInfo(work);
            MemThreadInfo allocation = MemThreadInfo.Create(1);
            allocation.StartFunction = work;
            allocation.CallStack = new[] { work };
            snapshot.MemThreadInfos.Add(allocation);
            ObjectInfo instance = ObjectInfo.GetEmptyObjectInfo(0x7f0012345678);
            instance.size = 24;
            instance.classInfo = order;
            instance.threadInfo = allocation;
            instance.description = "Sample.Order";
            ObjectInfo holder = ObjectInfo.GetEmptyObjectInfo(0x7f0012345680);
            holder.size = 12;
            holder.classInfo = program;
            holder.referenced = new ulong[] { instance.uniqueId };
            instance.referencers = new ulong[] { holder.uniqueId };
            snapshot.ObjectInfos.InitializeCapacity(2);
            foreach (ObjectInfo info in new[] { instance, holder })
            {
                int i = info == instance ? 0 : 1;
                snapshot.ObjectInfos.UniqueIds[i] = snapshot.ObjectInfos.GetSortedUniqueIds()[i] = snapshot.ObjectInfos.GetAddressesByUniqueId()[i] = info.uniqueId;
                snapshot.ObjectInfos.GetObjects()[i] = info;
            }
            MemoryResults results = new MemoryResults(snapshot);
            results.SetVersion(3F);
            Project project = new Project();
            project.ApplicationDefinition = new Win32ApplicationDefinition(Path.Combine(Path.GetDirectoryName(source), "Sample.exe"), "", Path.GetDirectoryName(source));
            results.Project = project;
            results.SaveToDisk(file);
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// The program's UI thread (STA, with its name, by which MainForm hands work to it), running
        /// this class's tests one after another: the main window is one a process, made and shown
        /// on this thread. After the tests the window is closed there and the thread ends; it keeps
        /// no message loop of its own between the tests (the dialogs run theirs).
        /// </summary>
        public sealed class MainThread : IDisposable
        {
            private readonly System.Collections.Concurrent.BlockingCollection<Action> _work = new System.Collections.Concurrent.BlockingCollection<Action>();
            private readonly Thread _thread;

            public MainThread()
            {
                _thread = new Thread(() =>
                {
                    foreach (Action action in _work.GetConsumingEnumerable())
                        action();
                });
                _thread.Name = "MainThread";
                _thread.SetApartmentState(ApartmentState.STA);
                _thread.IsBackground = true;
                _thread.Start();
            }

            public void Run(Action action)
            {
                Exception failure = null;
                var done = new ManualResetEvent(false);
                _work.Add(() =>
                {
                    try { action(); Application.DoEvents(); }
                    catch (Exception e) { failure = e; }
                    finally { done.Set(); }
                });
                Assert.True(done.WaitOne(60000));
                Assert.Null(failure);
            }

            public void Dispose()
            {
                // Disposed on its own thread before that thread ends: its controls keep handles and
                // the explorer's subscription to the profiler state's results.
                Run(() => { AppSettings.MainWindow.Close(); AppSettings.MainWindow.Dispose(); });
                _work.CompleteAdding();
                Assert.True(_thread.Join(60000));
            }
        }
    }
}
