/*
 * Holds one decoded memory-profiler snapshot and moves it to and from a binary stream: header
 * values, thread names, classes, functions, allocation call arrays, threads, heap objects and
 * entry/exit/throw flow records. FromBytes builds a pipe-sourced snapshot from a byte array and
 * FromList builds a list-sourced one from an ArrayList, both through ReadFrom. ReadFrom consumes
 * sections in the same order WriteTo emits them, and for pipe data it also merges class records
 * that share a name. The export methods walk objects in unique-id order. ComputeDifferences marks
 * the objects of two snapshots as created, deleted, equal, or directly or indirectly modified,
 * which ExportDifferences then prints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Memory;
using ZalriLio.Profiler.Transfer;

internal class MemorySnapshot : IDisposable
{
    public string SymbolFilename => symbolFilename;
    public uint ProfilingCompleteHResult => profilingCompleteHResult;

    public string ApplicationPath => applicationPath;

    public uint StartTicks => startTicks;
    public uint EndTicks => endTicks;
    public uint SampleCount => sampleCount;
    public uint LoadedModuleCount => loadedModuleCount;

    /// <summary>
    /// Flag bits: 1 is server mode, 2 string profiling, 4 GC operations, 8 timings and 16 binary
    /// timing data; for example, flags = 6 makes ProfileStrings and ProfileGcOperations true and
    /// the rest false.
    /// </summary>
    public bool ServerMode => (flags & 1) != 0;
    public bool ProfileStrings => (flags & 2) != 0;
    public bool ProfileGcOperations => (flags & 4) != 0;
    public bool ProfileTimings => (flags & 8) != 0;
    internal bool ProfileTimingsBinaryData => (flags & 16) != 0;

    /// <summary>
    /// Called at the start of every write, so each written stream carries bit 16 and therefore a
    /// format version field; for example, flags 5 becomes 21 and formatVersion becomes 1.
    /// </summary>
    private void SetTimingFormatVersion()
    {
        flags |= 16;
        formatVersion = 1;
    }

    /// <summary>
    /// True once a version of 1 or more was read from the stream, or after WriteTo has stamped
    /// version 1; it stays false for streams whose flags lack bit 16, since formatVersion is then
    /// left at 0.
    /// </summary>
    internal bool IsNewTimingFormat => formatVersion >= 1;
    public FunctionInfos FunctionInfos => functionInfos;
    public ClassInfos ClassInfos => classInfos;
    public ObjectInfos ObjectInfos => objectInfos;

    public FunctionFlowInfos EntryFlow => entryFlow;
    public FunctionFlowInfos ExitFlow => exitFlow;
    public FunctionFlowInfos ThrowFlow => throwFlow;

    internal StringTable ThreadNameMappings => threadNames;
    internal FunctionArrayTable FunctionAllocations => functionAllocations;
    internal MemThreadInfos MemThreadInfos => memThreadInfos;
    internal RawDataTable RawDataTable => rawData;
    internal bool IsFromPipe => dataFromPipe;
    internal uint FormatVersion => formatVersion;
    public Architecture TargetArchitecture => targetArchitecture;

    // Read by MemoryResults and not carried by the snapshot stream: the snapshot is taken on this
    // machine; the GC, overflow and peak counters are not in the stream this version reads.
    internal string MachineName => Environment.MachineName;
    /// <summary>
    /// These have no setter and no initializer, and the constructor never assigns them, so they
    /// stay at 0 or false on every instance.
    /// </summary>
    internal uint CurrentGC { get; }
    internal bool IsSoftOverflowed { get; }
    internal bool IsHardOverflowed { get; }
    internal bool IsRuntimeVersion2 { get; }
    internal uint Snapshot { get; }
    internal uint MemoryPeakSize { get; }
    internal uint MemoryPeakGC { get; }

    private uint startTicks;
    private uint endTicks;
    private uint flags;
    private uint formatVersion;

    private ObjectInfos objectInfos;
    private FunctionInfos functionInfos;
    private ClassInfos classInfos;
    private StringTable threadNames;
    private MemThreadInfos memThreadInfos;
    private FunctionArrayTable functionAllocations;
    private string symbolFilename;
    private uint profilingCompleteHResult;
    private string applicationPath;
    private RawDataTable rawData;
    private bool dataFromPipe;
    private FunctionFlowInfos entryFlow;
    private FunctionFlowInfos exitFlow;
    private FunctionFlowInfos throwFlow;
    private uint sampleCount;
    private uint loadedModuleCount;
    private Architecture targetArchitecture;

    /// <summary>
    /// Starts every header value at zero or empty and creates empty tables; FunctionInfos,
    /// ClassInfos and RawDataTable receive this snapshot so they can refer back to it. dataFromPipe
    /// later decides which sections ReadFrom expects and whether class records are merged.
    /// </summary>
    internal MemorySnapshot(bool dataFromPipe)
    {
        this.dataFromPipe = dataFromPipe;
        symbolFilename = string.Empty;
        profilingCompleteHResult = 0;
        applicationPath = string.Empty;
        startTicks = 0;
        endTicks = 0;
        sampleCount = 0;
        loadedModuleCount = 0;
        flags = 0;
        formatVersion = 0;
        objectInfos = new ObjectInfos();
        functionInfos = new FunctionInfos(this);
        classInfos = new ClassInfos(this);
        threadNames = new StringTable();
        functionAllocations = new FunctionArrayTable();
        memThreadInfos = new MemThreadInfos();
        rawData = new RawDataTable(this);
        entryFlow = new FunctionFlowInfos();
        exitFlow = new FunctionFlowInfos();
        throwFlow = new FunctionFlowInfos();
    }

    /// <summary>
    /// Always treated as pipe data: the stream carries the target architecture directly, has no
    /// raw-data section, and class records are merged after reading. The reader is disposed before
    /// the snapshot is returned.
    /// </summary>
    internal static MemorySnapshot FromBytes(byte[] b)
    {
        MemorySnapshot inst = new MemorySnapshot(true);
        using (MemoryDataReader fr = new MemoryDataReader(b))
        {
            inst.ReadFrom(fr);
        }
        return inst;
    }

    /// <summary>
    /// Merges class records that share the same className + assemblyName text into the one with the
    /// highest typeId, then repoints each reference to a dropped record. Example: ids 3 and 7 for
    /// the same name keep 7, accumulate 3 into it, remove 3 and map 3 to 7.
    /// </summary>
    private void GetCompleteClasses()
    {
        Hashtable trailsByName = new Hashtable();
        foreach (ClassInfo clh in classInfos)
        {
            // The key is a plain concatenation of class name and assembly name; each key collects
            // every record that shares it.
            List<ClassInfo> trail = (List<ClassInfo>)trailsByName[clh.className + clh.assemblyName];
            if (trail == null)
            {
                trail = new List<ClassInfo>();
                trailsByName.Add((clh.className + clh.assemblyName), trail);
            }
            trail.Add(clh);
        }

        Hashtable htChangedClassIDs = new Hashtable();
        foreach (List<ClassInfo> singleTrail in trailsByName.Values)
        {
            ClassInfo fullClass = null;
            foreach (ClassInfo clh in singleTrail)
            {
                // The highest typeId wins, so a trail with a single member keeps its only record
                // and adds nothing to the remapping table.
                if ((fullClass == null) || (clh.typeId > fullClass.typeId))
                {
                    fullClass = clh;
                }
            }
            foreach (ClassInfo clh in singleTrail)
            {
                if (clh != fullClass)
                {
                    fullClass.Accumulate(clh);
                    classInfos.RemoveClassInfo(clh);
                    // Maps each removed typeId to its survivor; the loops below need this table
                    // because objects, functions and arguments still hold references to the
                    // removed records.
                    htChangedClassIDs.Add(clh.typeId, fullClass.typeId);
                }
            }
        }

        foreach (ObjectInfo ojt in objectInfos)
        {
            if (htChangedClassIDs.ContainsKey(ojt.ClassInfo.typeId))
            {
                // Looks up the surviving record by its id, since the removed one is no longer in
                // classInfos.
                ushort uId = (ushort)htChangedClassIDs[ojt.ClassInfo.typeId];
                ojt.classInfo = classInfos.GetClassInfo(uId);
            }
        }

        foreach (FunctionInfo fncf in functionInfos)
        {
            if (htChangedClassIDs.ContainsKey(fncf.ClassInfo.typeId))
            {
                ushort uId = (ushort)htChangedClassIDs[fncf.ClassInfo.typeId];
                fncf.owningClass = classInfos.GetClassInfo(uId);
            }

            // Return types and argument types are remapped separately because each can point at a
            // different merged class.
            if (htChangedClassIDs.ContainsKey(fncf.ReturnType.typeId))
            {
                ushort uId = (ushort)htChangedClassIDs[fncf.ReturnType.typeId];
                fncf.returnClass = classInfos.GetClassInfo(uId);
            }

            foreach (ArgumentInfo fnca in fncf.arguments)
            {
                if (htChangedClassIDs.ContainsKey(fnca.classInfo.typeId))
                {
                    ushort uId = (ushort)htChangedClassIDs[fnca.classInfo.typeId];
                    fnca.classInfo = classInfos.GetClassInfo(uId);
                }
            }
        }
    }

    /// <summary>
    /// Builds a list-sourced snapshot, the form that WriteTo(ArrayList) produces. c receives the
    /// reader's list index after the snapshot has been consumed, so the caller can tell where this
    /// snapshot's entries end.
    /// </summary>
    internal static MemorySnapshot FromList(ArrayList b, out int c)
    {
        MemorySnapshot inst = new MemorySnapshot(false);
        using (MemoryDataReader bin = new MemoryDataReader(b))
        {
            inst.ReadFrom(bin);
            c = bin.ArrayListIndex();
        }
        return inst;
    }

    /// <summary>
    /// Reads sections in this order: header, architecture, raw data (list source only), thread
    /// names, classes, functions, function allocation arrays, threads, objects, the unique-id
    /// index, then the three flow tables. A count precedes each section, and cross-references are
    /// resolved only after everything has been read.
    /// </summary>
    private void ReadFrom(MemoryDataReader b)
    {
        // Registered first so the reader can resolve string and symbol entries against this
        // snapshot while the sections are decoded.
        b.SetSymbolTable(this);

        // The first value is the expected end position; it is checked against the final file or
        // byte position below.
        uint ofalgi = b.ReadUInt();
        symbolFilename = b.ReadString();
        profilingCompleteHResult = b.ReadUInt();
        // TrimStart removes every leading backslash or question mark, so "\\?\C:\app.exe" becomes
        // "C:\app.exe".
        applicationPath = b.ReadString().TrimStart(new[] { '\\', '\\', '?', '\\' });
        startTicks = b.ReadUInt();
        endTicks = b.ReadUInt();
        sampleCount = b.ReadUInt();
        loadedModuleCount = b.ReadUInt();
        flags = b.ReadUInt();

        // The version field is present only when bit 16 is set; otherwise formatVersion stays 0.
        if (ProfileTimingsBinaryData)
        {
            formatVersion = b.ReadUInt();
        }

        // For list sources, the stream's architecture is held in t_Architecture and
        // targetArchitecture stays x86 while objects and addresses are read; the stored value is
        // applied only at the very end.
        Architecture t_Architecture;
        if (IsFromPipe)
        {
            targetArchitecture = (Architecture)((ProfileDataReader)b).ReadByte();
            t_Architecture = targetArchitecture;
        } else
        {
            t_Architecture = (Architecture)((ProfileDataReader)b).ReadByte();
            targetArchitecture = Architecture.x86;
        }

        // Raw-data blobs keyed by a uint appear only in list-sourced streams; WriteTo always emits
        // this section, which matches FromList.
        if (!IsFromPipe)
        {
            uint uallc = b.ReadUInt();
            for (uint ui = 0; ui < uallc; ui++)
            {
                uint ullc = b.ReadUInt();
                byte[] sallc = b.ReadBytes();
                rawData.AddHash(ullc, sallc);
            }
        }

        uint uala = b.ReadUInt();
        threadNames.InitializeCapacity((int)uala);
        for (uint ui = 0; ui < uala; ui++)
        {
            // Thread ids are compressed uints, while the section count above is a fixed-width
            // uint.
            uint thid = b.ReadCompressedUInt();
            string thnm = b.ReadString();
            threadNames.AddString(thid, thnm);
        }

        uint uandm = b.ReadUInt();
        classInfos.InitializeCapacity((int)uandm);
        for (uint ui = 0; ui < uandm; ui++)
        {
            ClassInfo clh = b.ReadClassInfo();
            classInfos.AddClassInfo(clh);
        }

        // Functions are read after classes, and allocation arrays after functions, because the
        // arrays below look up functions by id through the FunctionInfos indexer.
        uint uandfnc = b.ReadUInt();
        functionInfos.InitializeCapacity((int)uandfnc);
        for (uint ui = 0; ui < uandfnc; ui++)
        {
            FunctionInfo fi = b.ReadFunctionInfo();
            functionInfos.AddFunctionInfo(fi);
        }

        uint uatmif = b.ReadUInt();
        functionAllocations.InitializeCapacity((int)uatmif);
        for (uint ui = 0; ui < uatmif; ui++)
        {
            // Each entry is a key followed by a compressed array of function ids, which are turned
            // back into FunctionInfo references; WriteTo writes the same ids using GetId.
            uint ulamf = b.ReadCompressedUInt();
            uint[] uarfAllc = b.ReadCompressedUIntArray();
            FunctionInfo[] fiaalc = new FunctionInfo[uarfAllc.Length];
            for (int mi = 0; mi < uarfAllc.Length; mi++)
            {
                fiaalc[mi] = FunctionInfos[uarfAllc[mi]];
            }
            functionAllocations.AddFunctionArray(ulamf, fiaalc);
        }

        uint uanmti = b.ReadUInt();
        memThreadInfos.InitializeSize((int)uanmti);
        for (uint ui = 0; ui < uanmti; ui++)
        {
            MemThreadInfo miti = b.ReadMemThreadInfo();
            memThreadInfos.Add(miti);
        }

        // Objects are stored by read position: UniqueIds gets each object's address at that index,
        // and GetObjects holds the object itself.
        uint uanobj = b.ReadUInt();

        objectInfos.InitializeCapacity((int)uanobj);
        for (uint ui = 0; ui < uanobj; ui++)
        {
            ObjectInfo ocf = b.ReadObjectInfo(TargetArchitecture);
            objectInfos.UniqueIds[ui] = ocf.address;
            objectInfos.GetObjects()[ui] = ocf;
        }

        // The second section holds parallel arrays of sorted unique ids and the address for each
        // id, indexed by position; its length is read separately from the object count.
        uanobj = b.ReadUInt();
        for (uint ui = 0; ui < uanobj; ui++)
        {
            ulong u2_64 = b.ReadCompressedULong();
            objectInfos.GetSortedUniqueIds()[ui] = u2_64;
            // The address width comes from TargetArchitecture, which for list sources is still x86
            // at this point.
            ulong u2_64B = b.ReadAddress(TargetArchitecture);
            objectInfos.GetAddressesByUniqueId()[ui] = u2_64B;

        }

        uint uanFunctionFlow = b.ReadUInt();
        entryFlow.InitializeSize((int)uanFunctionFlow);
        for (uint ui = 0; ui < uanFunctionFlow; ui++)
        {
            FunctionFlowInfo fi = b.ReadFunctionFlowInfo();
            entryFlow.Add(fi);
        }

        uanFunctionFlow = b.ReadUInt();
        exitFlow.InitializeSize((int)uanFunctionFlow);
        for (uint ui = 0; ui < uanFunctionFlow; ui++)
        {
            FunctionFlowInfo fi = b.ReadFunctionFlowInfo();
            exitFlow.Add(fi);
        }

        uanFunctionFlow = b.ReadUInt();
        throwFlow.InitializeSize((int)uanFunctionFlow);
        for (uint ui = 0; ui < uanFunctionFlow; ui++)
        {
            FunctionFlowInfo fi = b.ReadFunctionFlowInfo();
            throwFlow.Add(fi);
        }

        // Position checks run only for the source kinds the reader reports; a mismatch with the
        // header's end value throws ApplicationException after all sections have been read.
        if (b.HasFileSource())
        {
            uint ofend = b.FilePosition();
            if (ofend != ofalgi)
            {
                throw new ApplicationException("The file was not completely read");
            }
        }

        if (b.HasByteSource())
        {
            uint ofend = b.BytePosition();
            if (ofend != ofalgi)
            {
                throw new ApplicationException("The buffer was not completely read");
            }
        }

        // Flow tables and object references are finalised only after every section has been
        // loaded.
        this.EntryFlow.CompleteConstruction();
        this.ExitFlow.CompleteConstruction();
        this.ThrowFlow.CompleteConstruction();
        objectInfos.ResolveAllReferences();

        // Merging comes before classInfos.CompleteConstruction so that the class table is
        // completed without the removed duplicates.
        if (this.IsFromPipe)
        {
            GetCompleteClasses();
        }
        classInfos.CompleteConstruction();
        // Applies the architecture read from a list stream only now, after objects and addresses
        // were parsed as x86.
        if (!this.IsFromPipe)
        {
            targetArchitecture = t_Architecture;
        }
    }

    /// <summary>
    /// Serialises into the list through a MemoryDataWriter that is disposed once writing is done;
    /// FromList reads the result back.
    /// </summary>
    internal void WriteTo(ArrayList b)
    {
        using (MemoryDataWriter bin = new MemoryDataWriter(b))
        {
            this.WriteTo(bin);
        }
    }

    private void WriteTo(MemoryDataWriter b)
    {
        // Stamping the timing format first means the flags written below always include bit 16,
        // and the version field follows them.
        SetTimingFormatVersion();

        b.SetSymbolTable(this);

        // Writes 0 in the slot that ReadFrom takes as the expected end position.
        b.WriteUInt32((uint)0);
        b.WriteStringEntry(symbolFilename);
        b.WriteUInt32(profilingCompleteHResult);
        b.WriteStringEntry(applicationPath);
        b.WriteUInt32(startTicks);
        b.WriteUInt32(endTicks);
        b.WriteUInt32(sampleCount);
        b.WriteUInt32(loadedModuleCount);
        b.WriteUInt32(flags);

        if (ProfileTimingsBinaryData)
        {
            b.WriteUInt32(formatVersion);
        }

        // Writes the stored architecture; a list reader keeps it aside and applies it after
        // parsing.
        b.WriteByte((byte)targetArchitecture);

        // Raw data is written unconditionally, matching the list-source reader, which expects this
        // section.
        b.WriteUInt32((uint)rawData.Table.Count);
        foreach (DictionaryEntry dec in rawData.Table)
        {
            b.WriteUInt32((uint)dec.Key);
            b.WriteByteArray((byte[])dec.Value);
        }

        b.WriteUInt32((uint)threadNames.Table.Count);
        foreach (DictionaryEntry dec in threadNames.Table)
        {
            b.WriteVarUInt32((uint)dec.Key);
            b.WriteStringEntry((string)dec.Value);
        }

        b.WriteUInt32((uint)classInfos.Count);
        foreach (ClassInfo clh in classInfos)
        {
            b.WriteClassInfo(clh);
        }

        b.WriteUInt32((uint)functionInfos.Count);
        foreach (FunctionInfo fi in functionInfos)
        {
            b.WriteFunctionInfo(fi);
        }

        // Function arrays are written as ids via GetId, and the reader resolves them back to
        // FunctionInfo through its indexer lookup.
        b.WriteUInt32((uint)functionAllocations.Table.Count);
        foreach (DictionaryEntry dec in functionAllocations.Table)
        {
            b.WriteVarUInt32((uint)dec.Key);
            FunctionInfo[] fiar = (FunctionInfo[])dec.Value;
            uint[] uintar = new uint[fiar.Length];
            for (uint i = 0; i < fiar.Length; i++)
            {
                uintar[i] = fiar[i].GetId();
            }
            b.WriteVarUInt32Array(uintar);
        }

        b.WriteUInt32((uint)memThreadInfos.Count);
        foreach (MemThreadInfo mti in memThreadInfos)
        {
            b.WriteMemThreadInfo(mti);
        }

        uint uanobj = (uint)objectInfos.Count;

        b.WriteUInt32(uanobj);
        for (uint ui = 0; ui < uanobj; ui++)
        {
            ObjectInfo ocf = objectInfos.GetObjects()[ui];
            b.WriteObjectInfo(ocf);
        }

        // Both object sections use objectInfos.Count as their length, so the sorted-id arrays are
        // written with one entry per object.
        uanobj = (uint)objectInfos.Count;
        b.WriteUInt32(uanobj);
        for (uint ui = 0; ui < uanobj; ui++)
        {
            ulong u2_64 = objectInfos.GetSortedUniqueIds()[ui];
            b.WriteVarUInt64(u2_64);
            ulong u2_64B = objectInfos.GetAddressesByUniqueId()[ui];
            b.WriteUInt64(u2_64B);
        }

        b.WriteUInt32((uint)entryFlow.Count);
        foreach (FunctionFlowInfo fi in entryFlow)
        {
            b.WriteFunctionFlowInfo(fi);
        }

        b.WriteUInt32((uint)exitFlow.Count);
        foreach (FunctionFlowInfo fi in exitFlow)
        {
            b.WriteFunctionFlowInfo(fi);
        }

        b.WriteUInt32((uint)throwFlow.Count);
        foreach (FunctionFlowInfo fi in throwFlow)
        {
            b.WriteFunctionFlowInfo(fi);
        }
    }

    /// <summary>
    /// Writes a fixed-width text table: a header, a row of '=' as long as the header, a blank line,
    /// then one row per object in sorted unique-id order, giving size, CLR thread id, root flag,
    /// class and allocating function. The writer is closed in finally even if a row throws.
    /// </summary>
    public void ExportObjectList(string outputFilename)
    {
        StreamWriter sw = File.CreateText(outputFilename);
        try
        {
        TextBuffer reportLine = new TextBuffer();
        reportLine.Clear();
        reportLine.AppendPadded(11, "ObjectID");
        reportLine.AppendPadded(9, "Size");
        reportLine.AppendPadded(10, "ThreadID");
        reportLine.AppendPadded(5, "Root");
        reportLine.AppendPadded(70, "Class");
        reportLine.Append("Allocation function");

        sw.WriteLine(reportLine.ToText());
        sw.WriteLine(new string('=', reportLine.Length));
        sw.WriteLine();

        foreach (ulong id in this.objectInfos.GetSortedUniqueIds())
        {
            ObjectInfo ocf = this.objectInfos.GetFromUniqueID(id);
            reportLine.Clear();
            reportLine.AppendPadded(11, ocf.UniqueId.ToString());
            reportLine.AppendPadded(9, ocf.Size.ToString());
            reportLine.AppendPadded(10, ocf.ThreadInfo.CLRId.ToString());
            reportLine.AppendPadded(5, ocf.IsRoot ? "Yes" : "No");
            reportLine.AppendPadded(70, ocf.ClassInfo.FormattedName);
            reportLine.Append(ocf.AllocationFunctionName);
            sw.WriteLine(reportLine.ToText());
        }
        }
        finally
        {
            sw.Close();
        }
    }

    /// <summary>
    /// Uses the same layout as ExportObjectList but lists name, formatted value and embedded
    /// fields; any value that fails the XML text check is replaced by a fixed marker text.
    /// </summary>
    public void ExportObjectValues(string outputFilename)
    {
        StreamWriter sw = File.CreateText(outputFilename);
        try
        {
        TextBuffer reportLine = new TextBuffer();
        reportLine.Clear();
        reportLine.AppendPadded(35, "ObjectName");
        reportLine.AppendPadded(40, "ObjectValue");
        reportLine.Append("EmbeddedFields");
        sw.WriteLine(reportLine.ToText());
        sw.WriteLine(new string('=', reportLine.Length));
        sw.WriteLine();

        foreach (ulong id in this.objectInfos.GetSortedUniqueIds())
        {
            ObjectInfo ocf = this.objectInfos.GetFromUniqueID(id);
            string shiCurrentValue = ocf.FormattedValue;

            if (!XmlReport.IsValidXmlText(shiCurrentValue))
            {
                shiCurrentValue = "-- Invalid unicode string --";
            }

            reportLine.Clear();
            reportLine.AppendPadded(35, ocf.ObjectName);
            reportLine.AppendPadded(40, shiCurrentValue);
            reportLine.Append(ocf.FormattedEmbeddedFields);
            sw.WriteLine(reportLine.ToText());
        }
        }
        finally
        {
            sw.Close();
        }
    }

    /// <summary>
    /// Prints the state left by ComputeDifferences, listing only objects that changed on at least
    /// one side: a row is skipped when both its previous and next differences are Equals or
    /// NotCalculated.
    /// </summary>
    public void ExportDifferences(string outputFilename)
    {
        StreamWriter sw = File.CreateText(outputFilename);
        try
        {
        TextBuffer reportLine = new TextBuffer();
        reportLine.Clear();
        reportLine.AppendPadded(21, "Difference (Prev)");
        reportLine.AppendPadded(21, "Difference (Next)");
        reportLine.AppendPadded(11, "ObjectID");
        reportLine.AppendPadded(8, "Size");
        reportLine.AppendPadded(70, "Class");
        reportLine.Append("Allocation function");
        sw.WriteLine(reportLine.ToText());
        sw.WriteLine(new string('=', reportLine.Length));
        sw.WriteLine();

        foreach (ulong id in this.objectInfos.GetSortedUniqueIds())
        {
            ObjectInfo ocf = this.objectInfos.GetFromUniqueID(id);
            ObjectDifferenceType difPrev = ocf.DifferenceWithPreviousSnapshot;
            ObjectDifferenceType difNext = ocf.DifferenceWithNextSnapshot;

            if (((difPrev == ObjectDifferenceType.Equals) || (difPrev == ObjectDifferenceType.NotCalculated)) &&
                ((difNext == ObjectDifferenceType.Equals) || (difNext == ObjectDifferenceType.NotCalculated)))
            {
                continue;
            }
            reportLine.Clear();
            reportLine.AppendPadded(21, difPrev.ToString());
            reportLine.AppendPadded(21, difNext.ToString());
            reportLine.AppendPadded(11, ocf.UniqueId.ToString());
            reportLine.AppendPadded(8, ocf.Size.ToString());
            reportLine.AppendPadded(70, ocf.ClassInfo.FormattedName);
            reportLine.Append(ocf.AllocationFunctionName);
            sw.WriteLine(reportLine.ToText());
        }
        }
        finally
        {
            sw.Close();
        }
    }

    /// <summary>
    /// objectsThisEnumerable is treated as the later snapshot and objectsOtherEnumerable as the
    /// earlier one: this side gets previous-difference marks and the other side gets
    /// next-difference marks. Objects are paired by uniqueId and compared by value hash, and
    /// changes then spread along object links.
    /// </summary>
    public static void ComputeDifferences(ObjectInfos objectsThisEnumerable, ObjectInfos objectsOtherEnumerable)
    {
        // Phase 1 clears the propagation flag on every object and on its neighbours: its parents
        // when it has no child ids, otherwise its children, looked up by id.
        foreach (ObjectInfo ocf in objectsThisEnumerable)
        {
            ocf.ChildrenModificationStatusProcessed = false;
            ulong[] childrenOcf = ocf.GetChildIds();
            if (childrenOcf == null)
            {
                foreach (ObjectInfo ocfParent in ocf.Parents)
                {
                    ocfParent.ChildrenModificationStatusProcessed = false;
                }
            } else
            {
                foreach (ulong id in childrenOcf)
                {
                    ObjectInfo ocfChild = objectsThisEnumerable.GetObjectAt(id);
                    ocfChild.ChildrenModificationStatusProcessed = false;
                }
            }
        }


        // Phase 2: no match in the other snapshot gives Created; equal value hashes give Equals on
        // both sides; differing hashes give ModifiedDirectly on both sides and set the flag to
        // seed propagation.
        foreach (ObjectInfo oci in objectsThisEnumerable)
        {
            ObjectInfo ocjPrevNextSnap = objectsOtherEnumerable.GetFromUniqueID(oci.uniqueId);
            if (ocjPrevNextSnap == null)
            {
                oci.SetDifferenceWithPrevious(ObjectDifferenceType.Created);
            } else
            {
                if (oci.GetValueHash() == ocjPrevNextSnap.GetValueHash())
                {
                    oci.SetDifferenceWithPrevious(ObjectDifferenceType.Equals);
                    ocjPrevNextSnap.SetDifferenceWithNext(ObjectDifferenceType.Equals);
                } else
                {
                    oci.SetDifferenceWithPrevious(ObjectDifferenceType.ModifiedDirectly);
                    ocjPrevNextSnap.SetDifferenceWithNext(ObjectDifferenceType.ModifiedDirectly);
                    oci.ChildrenModificationStatusProcessed = true;
                }
            }
        }

        // Phase 3: each seed clears its own flag so that PropagateModification will enter it, and
        // the flag then marks every object reached. Example: if A is modified and has children
        // [B], B is flagged here even though its hash matched.
        foreach (ObjectInfo oci in objectsThisEnumerable)
        {
            if (oci.ChildrenModificationStatusProcessed)
            {
                oci.ChildrenModificationStatusProcessed = false;
                PropagateModification(oci, objectsThisEnumerable);
            }
        }

        // Phase 4: only objects that are still Equals but were reached by propagation become
        // ModifiedIndirectly; directly modified objects keep their mark. Continuing the example, B
        // becomes ModifiedIndirectly on both sides.
        foreach (ObjectInfo oci in objectsThisEnumerable)
        {
            if ((oci.DifferenceWithPreviousSnapshot == ObjectDifferenceType.Equals) && oci.ChildrenModificationStatusProcessed)
            {
                oci.SetDifferenceWithPrevious(ObjectDifferenceType.ModifiedIndirectly);
                ObjectInfo ocjPrevNextSnap = objectsOtherEnumerable.GetFromUniqueID(oci.uniqueId);
                if (ocjPrevNextSnap != null)
                {
                    ocjPrevNextSnap.SetDifferenceWithNext(ObjectDifferenceType.ModifiedIndirectly);
                }
            }
        }

        // Phase 5: objects of the earlier snapshot with no match in the later one are marked
        // Deleted.
        foreach (ObjectInfo oci in objectsOtherEnumerable)
        {
            ObjectInfo ocjPrevNextSnap = objectsThisEnumerable.GetFromUniqueID(oci.uniqueId);
            if (ocjPrevNextSnap == null)
            {
                oci.SetDifferenceWithNext(ObjectDifferenceType.Deleted);
            }
        }
    }

    /// <summary>
    /// Depth-first walk that sets the flag on entry, so an object that is already flagged is not
    /// visited again and cycles end. From an object with child ids it moves to those children; when
    /// the child ids are null it moves to the object's parents instead.
    /// </summary>
    private static void PropagateModification(ObjectInfo ocf, ObjectInfos ocfs)
    {
        if (ocf.ChildrenModificationStatusProcessed == false)
        {
            ocf.ChildrenModificationStatusProcessed = true;
            ulong[] childrenOcf = ocf.GetChildIds();
            if (childrenOcf == null)
            {
                foreach (ObjectInfo ocfParent in ocf.Parents)
                {
                    PropagateModification(ocfParent, ocfs);
                }
            } else
            {
                foreach (ulong id in childrenOcf)
                {
                    ObjectInfo ocfChild = ocfs.GetObjectAt(id);
                    PropagateModification(ocfChild, ocfs);
                }
            }
        }
    }

    /// <summary>
    /// Only clears typeArgumentSource on each class record; the tables themselves remain in place.
    /// </summary>
    public void Dispose()
    {
        foreach (ClassInfo classInfo in classInfos)
        {
            classInfo.typeArgumentSource = null;
        }
    }
}
