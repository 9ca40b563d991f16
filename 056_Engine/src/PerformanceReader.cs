/*
 * Decodes a profiling data stream into methods, threads with their call chains and per-method
 * timings, and assemblies with their modules. Fields are read in exactly the order
 * PerformanceWriter emits them. Each collection is a count followed by that many entries, and each
 * Read method consumes its fields in sequence through the inherited Read helpers, so callers must
 * invoke them in stream order. The inherited scratchSingle value selects the layout: at 2.1 or
 * above, methods carry module and assembly ids and threads carry names. Below 2.1, methods carry a
 * single file and line range, line timings carry a byte offset, and there is no assembly section.
 */
using System;
using System.Collections;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Performance;

internal class PerformanceReader : ProfileDataReader
{
    public PerformanceReader(string path)
        : base(path)
    {
    }

    public PerformanceReader(byte[] buffer)
        : base(buffer)
    {
    }

    public PerformanceReader(ArrayList arrayList)
        : base(arrayList)
    {
    }

    /// <summary>
    /// A duplicate method id makes MethodMap.AddMethod throw, because it uses Dictionary.Add; a
    /// count of zero or less yields an empty map.
    /// </summary>
    public MethodMap ReadMethods()
    {
        MethodMap methods = new MethodMap();
        int methodCount = this.ReadInt();

        for (int i = 0; i < methodCount; i++)
        {
            methods.AddMethod(this.ReadMethod());
        }

        return methods;
    }

    public ThreadInfos ReadThreadInfos()
    {
        ThreadInfos infos = new ThreadInfos();
        int threadCount = this.ReadInt();

        for (int i = 0; i < threadCount; i++)
        {
            infos.Add(this.ReadThreadInfo());
        }

        return infos;
    }

    public ThreadInfo ReadThreadInfo()
    {
        ulong id = this.ReadULong();

        string threadName = null;
        // Thread names exist only when scratchSingle is at least 2.1; older threads keep a null
        // name.
        if (this.scratchSingle >= 2.1f)
        {
            threadName = this.ReadString();
        }

        ThreadInfo threadInfo = new
            ThreadInfo(id, threadName);

        // The call chain is read before the method infos because that is the order WriteThreadInfo
        // writes them.
        threadInfo.CallChain = this.ReadCallChain();
        threadInfo.ProfiledMethodInfos = this.ReadProfiledMethodInfos();

        return threadInfo;
    }

    public CallChain ReadCallChain()
    {
        CallChain callChain = new CallChain();
        int callChainLinkCount = this.ReadInt();

        for (int i = 0; i < callChainLinkCount; i++)
        {
            // The writer puts the caller before the callee, while CallChainItem takes the callee
            // first.
            ulong caller = this.ReadULong();

            // Arguments evaluate left to right, so the callee id is read before the inlined flag;
            // any flag value other than 1 counts as not inlined.
            CallChainItem link = new CallChainItem(
                this.ReadULong(),
                caller,
                this.ReadInt() == 1);

            callChain.Add(link);
        }

        return callChain;
    }

    public ProfiledMethodInfos ReadProfiledMethodInfos()
    {
        ProfiledMethodInfos infos = new ProfiledMethodInfos();
        int fnCount = this.ReadInt();

        for (int i = 0; i < fnCount; i++)
        {
            infos.Register(this.ReadProfiledMethodInfo());
        }
        return infos;
    }

    public ProfiledMethodInfo ReadProfiledMethodInfo()
    {
        // Object initializer assignments run in written order, so this list fixes the wire order:
        // an int hit count, five ulongs, then the line timings, matching WriteProfiledMethodInfo.
        ProfiledMethodInfo info = new ProfiledMethodInfo
        {
            Hits = this.ReadInt(),
            MethodID = this.ReadULong(),
            TotalTime = this.ReadULong(),
            MinimumTime = this.ReadULong(),
            MaximumTime = this.ReadULong(),
            ChildTime = this.ReadULong(),
            LineTimings = this.ReadLineTimings(),
        };

        return info;
    }

    public LineTimings ReadLineTimings()
    {
        LineTimings lineTimings = null;

        int count = this.ReadInt();

        // A count of zero or less returns null rather than an empty list; since WriteLineTimings
        // writes 0 for null, an empty list written and read back comes out as null.
        if (count > 0)
        {
            lineTimings = new LineTimings();
            for (int i = 0; i < count; i++)
            {
                lineTimings.Add(this.ReadLineTiming());
            }
        }

        return lineTimings;
    }

    public LineTiming ReadLineTiming()
    {
        // Streams at 2.1 or above carry no byte offset, so ByteOffset stays -1 for them; below 2.1
        // the offset comes before the line number.
        int offset = -1;

        if (this.scratchSingle < 2.1f)
        {
            offset = this.ReadInt();
        }

        int line = this.ReadInt();
        uint hits = this.ReadUInt();
        ulong cycles = this.ReadULong();

        LineTiming lineTiming = LineTiming.Create(line, hits, cycles);
        lineTiming.ByteOffset = offset;

        return lineTiming;
    }

    /// <summary>
    /// Reads the id, the raw name, the module and assembly ids when present, and the instrumented
    /// flag, in that order; CreateMethod then splits the raw name into its parts.
    /// </summary>
    public MethodRecord ReadMethod()
    {
        ulong id = this.ReadULong();
        string rawName = this.ReadString();

        // Ids absent from older streams stay at ulong.MaxValue.
        ulong moduleId = ulong.MaxValue;
        ulong assemblyId = ulong.MaxValue;
        if (this.scratchSingle >= 2.1f)
        {
            moduleId = this.ReadULong();
            assemblyId = this.ReadULong();
        }

        bool isInstrumented = this.ReadBool();

        MethodRecord method = MethodRecord.CreateMethod(id, rawName, isInstrumented);

        method.moduleId = moduleId;
        method.assemblyId = assemblyId;

        if (this.scratchSingle >= 2.1f)
        {
            // Not all methods have line information.
            if (isInstrumented)
            {
                // Line infos come before file infos, and both replace the empty collections
                // created by the MethodRecord constructor and field initializer.
                LineInfos lineInfoList = this.ReadLineInfos();
                method.SetLineInfos(lineInfoList);

                FileInfos fileInfos = this.ReadFileInfos();
                method.SetFiles(fileInfos);
            }
        }
        else
        {
            if (isInstrumented)
            {
                byte[] fileHash = null;
                string fileName = this.ReadString();
                int startLine = this.ReadInt();
                int endLine = this.ReadInt();
                // Older streams give only a start and end line, so one LineInfo is built with file
                // index and sequence point 0 and both columns -1.
                LineInfo lineInfo = LineInfo.Create(0, 0, startLine, -1, endLine, -1);
                LineInfos lineInfoList = new LineInfos();
                lineInfoList.Add(lineInfo);
                method.SetLineInfos(lineInfoList);
                bool hash = this.ReadBool();
                if (hash)
                {
                    fileHash = this.ReadBytes();
                }

                // Build a hash structure and add it to the list of files for this
                // method (keyed by the fileName)
                FileHash fileHashInfo;
                // FileHash is a struct filled field by field; Hash stays null when the stream says
                // no hash follows.
                fileHashInfo.HasHash = hash;
                fileHashInfo.Hash = fileHash;
                // GetFiles returns the record's own list, so this adds to the collection created
                // in MethodRecord's field initializer.
                method.GetFiles().Add(new FileInfo(fileName, fileHashInfo));
            }
        }

        return method;
    }

    public FileInfos ReadFileInfos()
    {
        FileInfos infos = new FileInfos();
        int fileCount = this.ReadInt();
        for (int i = 0; i < fileCount; i++)
        {
            FileInfo fileInfo = this.ReadFileInfo();
            infos.Add(fileInfo);
        }

        return infos;
    }

    /// <summary>
    /// Each file is a name, a hash flag and, only when the flag is set, the hash bytes.
    /// </summary>
    public FileInfo ReadFileInfo()
    {
        string fileName = this.ReadString();
        bool hasFileHash = this.ReadBool();
        FileHash fileHashInfo;
        fileHashInfo.HasHash = hasFileHash;
        fileHashInfo.Hash = null;

        if (hasFileHash)
        {
            fileHashInfo.Hash = this.ReadBytes();
        }

        FileInfo info = new FileInfo(fileName, fileHashInfo);

        return info;
    }

    public AssemblyMap ReadAssemblies()
    {
        // here we store a map of appDomain names specific to 
        // the ID's of the module - as per the v2.1 protocol
        AssemblyMap moduleToDomainMapping = new AssemblyMap();

        // Older streams have no assembly section, so nothing is read and the map stays empty.
        if (this.scratchSingle >= 2.1f)
        {
            int moduleCount = this.ReadInt();

            for (int i = 0; i < moduleCount; i++)
            {
                moduleToDomainMapping.AddAssembly(this.ReadAssembly());
            }
        }

        return moduleToDomainMapping;
    }

    private AssemblyRecord ReadAssembly()
    {
        ulong moduleID = this.ReadULong();
        string moduleName = this.ReadString();
        string moduleMVID = this.ReadString();
        string appDomainName = this.ReadString();
        bool hasAssemblyName = this.ReadBool();
        byte[] assemblyName = null;
        if (hasAssemblyName)
        {
            assemblyName = this.ReadBytes();
        }

        // The fields above follow WriteAssembly's order: id, name, MVID string, app domain name,
        // and optional assembly name bytes, with the module map last.
        AssemblyRecord infos = new AssemblyRecord(moduleID, moduleName, moduleMVID, appDomainName, assemblyName);
        infos.SetModules(this.ReadModules());

        return infos;
    }

    private ModuleMap ReadModules()
    {
        ModuleMap methodToMethodInformation = new ModuleMap();

        // A duplicate module id makes AddModule throw, because it uses Dictionary.Add.
        int methodCount = this.ReadInt();
        for (int i = 0; i < methodCount; i++)
        {
            ModuleRecord methodInfo = this.ReadModule();
            methodToMethodInformation.AddModule(methodInfo);
        }

        return methodToMethodInformation;
    }

    private ModuleRecord ReadModule()
    {
        // Each module is an id, a name, a file name and a Guid, matching WriteModule.
        ulong methodID = this.ReadULong();
        string methodName = this.ReadString();
        string fileName = this.ReadString();
        Guid mvid = this.ReadGuid();
        ModuleRecord item = ModuleRecord.CreateModule(methodName, methodID, fileName, mvid);

        return item;
    }

    public LineInfos ReadLineInfos()
    {
        LineInfos lineInfoList = new LineInfos();
        int lineInfoCount = this.ReadInt();

        for (int i = 0; i < lineInfoCount; i++)
        {
            LineInfo lineInfo = this.ReadLineInfo();
            lineInfoList.Add(lineInfo);
        }

        return lineInfoList;
    }

    public LineInfo ReadLineInfo()
    {
        int sequencePoint = this.ReadInt();
        int fileIndex = this.ReadInt();
        int startCodeLine = this.ReadInt();
        int startCodeColumn = this.ReadInt();
        int endCodeLine = this.ReadInt();
        int endCodeColumn = this.ReadInt();

        return LineInfo.Create(fileIndex, sequencePoint, startCodeLine, startCodeColumn, endCodeLine, endCodeColumn);
    }
}
