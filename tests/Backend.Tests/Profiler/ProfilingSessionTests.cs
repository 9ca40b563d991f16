using System;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Performance;
using ZalriLio.Profiler.Transfer;

namespace Backend.Tests.Profiler
{
    /// <summary>
    /// Profiling a desktop exe goes through the session's licence check (no licence here,
    /// so it is refused before the pipe opens); the session's own commands and the pipe stand-in
    /// behind it; performance results saved and opened again through the session's loader.
    /// </summary>
    public class ProfilingSessionTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "profiler-session-" + Guid.NewGuid().ToString("N"));

        public ProfilingSessionTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public void StartingADesktopExeIsRefusedByTheLicenceAndNothingIsInSession()
        {
            Project project = new Project();
            project.ApplicationDefinition = new Win32ApplicationDefinition(Path.Combine(_dir, "Sample.exe"), "", _dir);
            project.ProfilerType = ZalriLio.Profiler.Engine.ProfilerType.Performance;
            ProfilingSession session = new ProfilingSession(project);

            Assert.Throws<ZalriLio.Profiler.Engine.LicensingException>(() => session.StartProfiler());

            Assert.False(session.InSession);
            session.ResetProfiler();
            Assert.Null(session.GetProfilerResultsFromAPI());
            session.Close();
        }

        [Fact]
        public void SavedPerformanceResultsOpenWithMethodsCallersAndThreads()
        {
            PerformanceData data = new PerformanceData();
            data.Assemblies = new AssemblyMap();
            data.Methods = new MethodMap();
            data.Methods.AddMethod(MethodRecord.CreateMethod(1, "void Sample.Program.Main()", false));
            data.Methods.AddMethod(MethodRecord.CreateMethod(2, "int Sample.Program.Work(int)", false));
            data.Threads = new ThreadInfos();
            data.Threads.Add(Thread(10, "Main thread", 3));
            data.Threads.Add(Thread(11, "Worker", 4));
            Project project = new Project();
            project.ApplicationDefinition = new Win32ApplicationDefinition(Path.Combine(_dir, "Sample.exe"), "", _dir);
            PerformanceResults results = new PerformanceResults(data, false);
            results.Project = project;
            string file = Path.Combine(_dir, "sample.results");

            results.SaveToDisk(file);
            PerformanceResults opened = Assert.IsType<PerformanceResults>(ProfilingSession.LoadProfilerResultsFromDisk(file));

            Assert.True(opened.Saved);
            Assert.Equal(file, opened.FileName);
            Assert.Equal(2, opened.Threads.Count);
            ProfiledMethod work = opened.ProfiledMethods[1];
            Assert.Equal("Program.Work(int)", work.MethodName);
            Assert.Equal(7, work.HitCount);
            Assert.Equal("Program.Main()", work.Parents[0].MethodName);

            opened.FilteredThreadID = 11;
            Assert.Equal(4, opened.ProfiledMethods[1].HitCount);
        }

        [Fact]
        public void AMethodOutsideAnyClassIsNamedByItself()
        {
            PerformanceData data = new PerformanceData();
            data.Assemblies = new AssemblyMap();
            data.Methods = new MethodMap();
            data.Methods.AddMethod(MethodRecord.CreateMethod(1, "void Sample.Program.Main()", false));
            data.Methods.AddMethod(MethodRecord.CreateMethod(2, "int Work(int)", false));
            data.Threads = new ThreadInfos();
            data.Threads.Add(Thread(10, "Main thread", 3));

            PerformanceResults results = new PerformanceResults(data, false);

            ProfiledMethod work = results.ProfiledMethods.Cast<ProfiledMethod>().Single(m => m.FullyQualifiedName == "int Work(int)");
            Assert.Equal("Work(int)", work.MethodName);
        }

        [Fact]
        public void ThreadsNamedLikeARenamedDuplicateKeepDistinctNames()
        {
            ThreadInfos threads = new ThreadInfos();
            threads.Add(new ThreadInfo(10, "Worker"));
            threads.Add(new ThreadInfo(11, "Worker"));
            threads.Add(new ThreadInfo(12, "Worker (2)"));

            Assert.Equal("Worker (2)", threads[11].Description);
            Assert.NotEqual(threads[11].Description, threads[12].Description);
        }

        /// <summary>A thread on which Main (1) called Work (2) the given number of times.</summary>
        private static ThreadInfo Thread(ulong id, string name, int hitsOfWork)
        {
            ThreadInfo thread = new ThreadInfo(id, name);
            thread.CallChain.Add(new CallChainItem(2, 1, false));
            thread.ProfiledMethodInfos.Register(new ProfiledMethodInfo { MethodID = 1, Hits = 1, TotalTime = 100, MinimumTime = 100, MaximumTime = 100, ChildTime = 60 });
            thread.ProfiledMethodInfos.Register(new ProfiledMethodInfo { MethodID = 2, Hits = hitsOfWork, TotalTime = 60, MinimumTime = 10, MaximumTime = 30 });
            return thread;
        }
    }
}
