/*
 * Serializes profiling data through the inherited Write helpers: assemblies with their modules,
 * methods, and threads with their call chains and per-method timings. Every collection is written
 * as an Int32 count followed by its entries, and field order mirrors PerformanceReader. The output
 * always has the layout the reader expects when scratchSingle is at least 2.1: module and assembly
 * ids on each method, names on threads, and no byte offset on line timings.
 */
using System.Collections;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Performance;

internal class PerformanceWriter : DataWriterBase
{
    public PerformanceWriter(ArrayList arrayList)
        : base(arrayList)
    {
    }

    public void WriteAssemblies(AssemblyMap valueToWrite)
    {
        // The assembly count is written unconditionally, while PerformanceReader reads this
        // section only for streams at 2.1 or above.
        this.WriteInt32(valueToWrite.Count);
        foreach (AssemblyRecord infos in valueToWrite.Values)
        {
            this.WriteAssembly(infos);
        }
    }

    private void WriteAssembly(AssemblyRecord valueToWrite)
    {
        this.WriteUInt64(valueToWrite.GetId());
        this.WriteStringEntry(valueToWrite.GetName());
        this.WriteStringEntry(valueToWrite.GetMvid());
        this.WriteStringEntry(valueToWrite.GetAppDomainName());
        this.WriteBool(valueToWrite.HasAssemblyName());

        // The name bytes follow only when the flag just written is true, which keeps reader and
        // writer aligned.
        if (valueToWrite.HasAssemblyName())
        {
            this.WriteByteArray(valueToWrite.GetAssemblyName());
        }

        this.WriteModules(valueToWrite.GetModules());
    }

    private void WriteModules(ModuleMap valueToWrite)
    {
        this.WriteInt32(valueToWrite.Count);
        foreach (ModuleRecord info in valueToWrite.Values)
        {
            this.WriteModule(info);
        }
    }

    private void WriteModule(ModuleRecord valueToWrite)
    {
        this.WriteUInt64(valueToWrite.GetModuleId());
        this.WriteStringEntry(valueToWrite.GetName());
        this.WriteStringEntry(valueToWrite.GetFileName());
        this.WriteGuid(valueToWrite.GetMvid());
    }

    public void WriteMethods(MethodMap methodInfoTable)
    {
        this.WriteInt32(methodInfoTable.Count);
        // Methods are written in the map's enumeration order; the reader re-keys each record by
        // its id, so the order carries no meaning.
        foreach (MethodRecord methodInfo in methodInfoTable.Values)
        {
            this.WriteMethod(methodInfo);
        }
    }

    public void WriteMethod(MethodRecord valueToWrite)
    {
        this.WriteUInt64(valueToWrite.GetId());
        this.WriteStringEntry(valueToWrite.rawName);
        // Module and assembly ids are always written, even when they are still ulong.MaxValue from
        // an older stream.
        this.WriteUInt64(valueToWrite.moduleId);
        this.WriteUInt64(valueToWrite.assemblyId);
        this.WriteBool(valueToWrite.IsInstrumented());

        // Line infos and then file infos are written only for instrumented methods, matching the
        // reader.
        if (valueToWrite.IsInstrumented())
        {
            this.WriteLineInfos(valueToWrite.GetLineInfos());
            this.WriteFileInfos(valueToWrite.GetFiles());
        }
    }

    public void WriteFileInfos(FileInfos fileInfo)
    {
        this.WriteInt32(fileInfo.Count);
        for (int i = 0; i < fileInfo.Count; i++)
        {
            FileInfo fValue = fileInfo[i];
            this.WriteStringEntry(fValue.FileName);
            this.WriteBool(fValue.HasFileHash);
            // Hash bytes follow only when HasFileHash is true, matching ReadFileInfo.
            if (fValue.HasFileHash)
            {
                this.WriteByteArray(fValue.FileHash);
            }
        }
    }

    public void WriteThreadInfos(ThreadInfos infos)
    {
        this.WriteInt32(infos.Count);
        foreach (ThreadInfo info in infos.Values)
        {
            this.WriteThreadInfo(info);
        }
    }

    public void WriteThreadInfo(ThreadInfo info)
    {
        this.WriteUInt64(info.ID);
        // The name is always written, but PerformanceReader skips it for streams below 2.1.
        this.WriteStringEntry(info.Name);
        this.WriteCallChain(info.CallChain);
        this.WriteProfiledMethodInfos(info.ProfiledMethodInfos);
    }

    public void WriteCallChain(CallChain callChain)
    {
        this.WriteInt32(callChain.Count);
        for (int k = 0; k < callChain.Count; k++)
        {
            CallChainItem link = callChain[k];
            this.WriteUInt64(link.CallingMethodID);
            this.WriteUInt64(link.CalledMethodID);
            // The inlined flag is stored as an Int32, 1 or 0, and the reader compares it against
            // 1.
            this.WriteInt32(link.Inlined ? 1 : 0);
        }
    }

    public void WriteProfiledMethodInfos(ProfiledMethodInfos summary)
    {
        this.WriteInt32(summary.Count);
        foreach (ProfiledMethodInfo info in summary.Values)
        {
            this.WriteProfiledMethodInfo(info);
        }
    }

    public void WriteProfiledMethodInfo(ProfiledMethodInfo info)
    {
        this.WriteInt32(info.Hits);
        this.WriteUInt64(info.MethodID);
        this.WriteUInt64(info.TotalTime);
        this.WriteUInt64(info.MinimumTime);
        this.WriteUInt64(info.MaximumTime);
        this.WriteUInt64(info.ChildTime);
        this.WriteLineTimings(info.LineTimings);
    }

    public void WriteLineTimings(LineTimings lineTimings)
    {
        // A null list is written as count 0 and the reader returns null for 0, so null survives
        // the round trip while an empty list turns into null.
        if (lineTimings == null)
        {
            this.WriteInt32(0);
            return;
        }

        this.WriteInt32(lineTimings.Count);
        for (int i = 0; i < lineTimings.Count; i++)
        {
            this.WriteLineTiming(lineTimings[i]);
        }
    }

    public void WriteLineTiming(LineTiming lineTiming)
    {
        // ByteOffset is not written, so line timings read back from this output have ByteOffset
        // -1.
        this.WriteInt32(lineTiming.Line);
        this.WriteUInt32(lineTiming.Hits);
        this.WriteUInt64(lineTiming.TotalCycles);
    }

    public void WriteLineInfos(LineInfos lineCodeInformation)
    {
        this.WriteInt32(lineCodeInformation.Count);
        for (int i = 0; i < lineCodeInformation.Count; i++)
        {
            LineInfo lineInfo = lineCodeInformation[i];
            // Each entry is six Int32 values in this order.
            this.WriteInt32(lineInfo.FileIndex);
            this.WriteInt32(lineInfo.SequencePoint);
            this.WriteInt32(lineInfo.StartCodeLine);
            this.WriteInt32(lineInfo.StartCodeColumn);
            this.WriteInt32(lineInfo.EndCodeLine);
            this.WriteInt32(lineInfo.EndCodeColumn);
        }
    }

}
