using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using ZalriLio.Profiler.Transfer;

namespace ZalriLio.Profiler.Engine.Performance
{
    /// <summary>
    /// The recorded data of one performance profiling run, as the pipe sends it and as a results
    /// file holds it: the architecture, the assemblies with their modules, the methods and, per
    /// thread, the call chain and the method timings.
    /// </summary>
    internal sealed class PerformanceData
    {
        internal const float CurrentVersion = 2.1f;

        internal Architecture Architecture;
        internal AssemblyMap Assemblies;
        internal MethodMap Methods;
        internal ThreadInfos Threads;

        internal static PerformanceData UnpackResults(byte[] raw)
        {
            using (PerformanceReader reader = new PerformanceReader(raw))
            {
                return Read(reader);
            }
        }

        internal static PerformanceData Read(PerformanceReader reader)
        {
            PerformanceData data = new PerformanceData();
            reader.scratchSingle = reader.ReadSingle();
            data.Architecture = (Architecture)reader.ReadByte();
            data.Assemblies = reader.ReadAssemblies();
            data.Methods = reader.ReadMethods();
            data.Threads = reader.ReadThreadInfos();
            return data;
        }

        internal void WriteTo(PerformanceWriter writer)
        {
            writer.WriteSingle(CurrentVersion);
            writer.WriteByte((byte)Architecture);
            writer.WriteAssemblies(Assemblies);
            writer.WriteMethods(Methods);
            writer.WriteThreadInfos(Threads);
        }
    }

    /// <summary>
    /// Performance profiling results: the methods with their timings summed over the threads (or
    /// over the one thread the results are filtered to), their callers and callees, and the line
    /// timings per source file.
    /// </summary>
    public sealed class PerformanceResults : IProfilerResults, IFilterable, INameResolver, IDisposable
    {
        private readonly PerformanceData data;
        private readonly bool fastMode;
        private ProfiledMethods profiledMethods;
        private ulong filteredThreadID = UInt64.MaxValue;
        private float version;
        private Guid guid = Guid.NewGuid();
        private Guid sessionGuid;
        private string fileName = string.Empty;
        private bool saved;

        public event EventHandler FileNameChanged;
        public event EventHandler FilterChanged;

        internal PerformanceResults(PerformanceData data, bool fastMode)
        {
            this.data = data;
            this.fastMode = fastMode;
            foreach (MethodRecord method in data.Methods.Values)
            {
                method.nameResolver = this;
            }
            RuntimeVersion = new Version();
        }

        /// <summary>Raw timer ticks in nanoseconds.</summary>
        internal static ulong Timing(ulong ticks)
        {
            return (ulong)(ticks * (1000000000.0 / Stopwatch.Frequency));
        }

        public static void CreateHtmlReportFromXmlReport(string xmlFile, string htmlFile)
        {
            Utilities.CreateHtmlReportFromXmlReport(xmlFile, htmlFile);
        }

        internal void SetVersion(float value)
        {
            version = value;
        }

        internal void SetSessionGuid(Guid value)
        {
            sessionGuid = value;
        }

        public ProfilerResultsType Type => ProfilerResultsType.Performance;
        public string FileName => fileName;
        public Guid Guid => guid;
        public Guid SessionGuid => sessionGuid;
        public bool Saved => saved;
        public string MachineName => Environment.MachineName;
        public string ProcessName => Project == null ? string.Empty : Project.Description;
        public Project Project { get; set; }
        public DateTime ProfilingStartTime { get; set; }
        public DateTime CreatedTime { get; set; }
        public Version RuntimeVersion { get; set; }
        public Architecture Architecture => data.Architecture;
        public bool FastMode => fastMode;
        public ThreadInfos Threads => data.Threads;

        /// <summary>UInt64.MaxValue: all threads; otherwise the id of the one thread summed.</summary>
        public ulong FilteredThreadID
        {
            get { return filteredThreadID; }
            set
            {
                if (filteredThreadID != value)
                {
                    filteredThreadID = value;
                    profiledMethods = null;
                    FilterChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public ProfiledMethods ProfiledMethods
        {
            get
            {
                if (profiledMethods == null)
                {
                    profiledMethods = BuildProfiledMethods();
                }
                return profiledMethods;
            }
        }

        private IEnumerable<ThreadInfo> FilteredThreads()
        {
            foreach (ThreadInfo thread in data.Threads.Values)
            {
                if (filteredThreadID == UInt64.MaxValue || thread.ID == filteredThreadID)
                {
                    yield return thread;
                }
            }
        }

        private ProfiledMethods BuildProfiledMethods()
        {
            ProfiledMethods methods = new ProfiledMethods();
            Dictionary<ulong, ProfiledMethod> byId = new Dictionary<ulong, ProfiledMethod>();
            foreach (ThreadInfo thread in FilteredThreads())
            {
                foreach (ProfiledMethodInfo info in thread.ProfiledMethodInfos.Values)
                {
                    ProfiledMethod method = GetMethod(info.MethodID, byId, methods);
                    if (method != null)
                    {
                        method.Timings.Accumulate(new MethodTimings(info.MinimumTime, info.MaximumTime, info.TotalTime, info.ChildTime, info.Hits));
                    }
                }
                foreach (CallChainItem link in thread.CallChain)
                {
                    ProfiledMethod caller = GetMethod(link.CallingMethodID, byId, methods);
                    ProfiledMethod called = GetMethod(link.CalledMethodID, byId, methods);
                    if (caller == null || called == null)
                    {
                        continue;
                    }
                    if (link.Inlined)
                    {
                        if (!caller.InlinedChildren.Contains(called)) caller.InlinedChildren.Add(called);
                        if (!called.InlinedParents.Contains(caller)) called.InlinedParents.Add(caller);
                    }
                    else
                    {
                        caller.Children.AddIfAbsent(called);
                        called.Parents.AddIfAbsent(caller);
                    }
                }
            }
            return methods;
        }

        private ProfiledMethod GetMethod(ulong id, Dictionary<ulong, ProfiledMethod> byId, ProfiledMethods methods)
        {
            ProfiledMethod method;
            if (!byId.TryGetValue(id, out method))
            {
                MethodRecord record;
                if (!data.Methods.TryGetValue(id, out record))
                {
                    return null;
                }
                method = new ProfiledMethod(record);
                byId.Add(id, method);
                methods.AddIfAbsent(method);
            }
            return method;
        }

        /// <summary>The source files of the instrumented methods, each once.</summary>
        public string[] FileNames
        {
            get
            {
                List<string> files = new List<string>();
                foreach (MethodRecord method in data.Methods.Values)
                {
                    foreach (string file in method.GetFileNames())
                    {
                        if (!files.Contains(file)) files.Add(file);
                    }
                }
                return files.ToArray();
            }
        }

        /// <summary>The instrumented methods written in one source file (the source view's method list).</summary>
        public SourceMethodInfos GetMethodsFromSourceFile(string file)
        {
            SourceMethodInfos infos = new SourceMethodInfos(file);
            foreach (MethodRecord method in data.Methods.Values)
            {
                if (method.FindFileInfo(file) != null)
                {
                    infos.Add(new SourceMethodInfo(method));
                }
            }
            return infos;
        }

        /// <summary>The line timings recorded in one source file, summed over the filtered threads.</summary>
        public ProfiledSourceFile GetSourceCode(string file)
        {
            byte[] hash = null;
            Dictionary<int, ulong> ticksByLine = new Dictionary<int, ulong>();
            Dictionary<int, string> keyByLine = new Dictionary<int, string>();
            foreach (ThreadInfo thread in FilteredThreads())
            {
                foreach (ProfiledMethodInfo info in thread.ProfiledMethodInfos.Values)
                {
                    MethodRecord method;
                    if (info.LineTimings == null || !data.Methods.TryGetValue(info.MethodID, out method))
                    {
                        continue;
                    }
                    FileInfo fileInfo = method.FindFileInfo(file);
                    if (fileInfo == null)
                    {
                        continue;
                    }
                    hash = fileInfo.FileHash;
                    foreach (LineTiming line in info.LineTimings)
                    {
                        ulong ticks;
                        ticksByLine.TryGetValue(line.Line, out ticks);
                        ticksByLine[line.Line] = ticks + line.TotalCycles;
                        keyByLine[line.Line] = method.GetUniqueKey();
                    }
                }
            }
            ProfiledSourceFile source = ProfiledSourceFile.Create(file, hash);
            foreach (KeyValuePair<int, ulong> line in ticksByLine)
            {
                ulong nanoseconds = Timing(line.Value);
                source.LineProfiles.Add(new LineProfile(line.Key, keyByLine[line.Key], line.Value, nanoseconds / 1000000000.0F));
            }
            return source;
        }

        /// <summary>
        /// The list order is the file format: Load reads the same entries back in the same order.
        /// </summary>
        public void SaveToDisk(string fileName)
        {
            ArrayList values = new ArrayList();
            using (PerformanceWriter writer = new PerformanceWriter(values))
            {
                data.WriteTo(writer);
            }
            values.Add(fastMode);
            values.Add(CreatedTime);
            values.Add(ProfilingStartTime);
            values.Add(RuntimeVersion.ToString());
            values.Add(sessionGuid.ToString());
            values.Add(Project.ConvertToByteArray());
            ResultsFile file = new ResultsFile();
            file.Values = values;
            file.ResultsType = ProfilerResultsType.Performance;
            file.Save(fileName);
            saved = true;
            SetFileName(fileName);
        }

        internal static PerformanceResults Load(ResultsFile file)
        {
            ArrayList values = file.Values;
            PerformanceData data;
            int index;
            using (PerformanceReader reader = new PerformanceReader(values))
            {
                data = PerformanceData.Read(reader);
                index = reader.ArrayListIndex();
            }
            PerformanceResults results = new PerformanceResults(data, (bool)values[index++]);
            results.CreatedTime = (DateTime)values[index++];
            results.ProfilingStartTime = (DateTime)values[index++];
            results.RuntimeVersion = new Version((string)values[index++]);
            results.sessionGuid = new Guid((string)values[index++]);
            results.Project = Project.CreateFromByteToArray((byte[])values[index++]);
            results.version = file.Version;
            results.saved = true;
            results.SetFileName(file.FileName);
            return results;
        }

        private void SetFileName(string value)
        {
            if (fileName != value)
            {
                fileName = value;
                FileNameChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
        }

        string INameResolver.GetAppDomainName(ulong appDomainID)
        {
            foreach (AssemblyRecord assembly in data.Assemblies.Values)
            {
                if (assembly.GetId() == appDomainID) return assembly.GetAppDomainName();
            }
            return string.Empty;
        }

        string INameResolver.GetAssemblyName(ulong assemblyID)
        {
            AssemblyRecord assembly;
            return data.Assemblies.TryGetValue(assemblyID, out assembly) ? assembly.GetName() : string.Empty;
        }

        string INameResolver.GetModuleName(ulong assemblyID, ulong moduleID)
        {
            ModuleRecord module = FindModule(assemblyID, moduleID);
            return module == null ? string.Empty : module.GetName();
        }

        string INameResolver.GetModuleMVID(ulong assemblyID, ulong moduleID)
        {
            ModuleRecord module = FindModule(assemblyID, moduleID);
            return module == null ? string.Empty : module.GetMvid().ToString();
        }

        private ModuleRecord FindModule(ulong assemblyID, ulong moduleID)
        {
            AssemblyRecord assembly;
            ModuleRecord module;
            if (data.Assemblies.TryGetValue(assemblyID, out assembly) && assembly.GetModules() != null
                && assembly.GetModules().TryGetValue(moduleID, out module))
            {
                return module;
            }
            return null;
        }
    }
}
