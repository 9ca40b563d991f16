/*
 * Decodes memory-profiler records back into FunctionInfo, ClassInfo, FieldInfo, MemThreadInfo,
 * ObjectInfo and FunctionFlowInfo objects. Primitives are read through ProfileDataReader, and
 * stored ids are turned into objects through the MemorySnapshot given to SetSymbolTable. That call
 * must come before any Read*Info method. The snapshot's tables must already hold whatever a record
 * points to: strings and classes before the records that name them, functions before threads and
 * flow records, and threads before objects. The snapshot's IsFromPipe and IsNewTimingFormat flags
 * change which fields a record contains, so they must describe the data being read.
 */
using System.Collections;
using System.Collections.Generic;
using ZalriLio.Profiler.Engine.Memory;
using ZalriLio.Profiler.Transfer;

internal class MemoryDataReader : ProfileDataReader
{
    /// <summary>
    /// Shared lookup source for every id in a record. It is null until SetSymbolTable is called,
    /// and every Read*Info method dereferences it.
    /// </summary>
    private MemorySnapshot symbolTable;

    public MemoryDataReader(string path) : base(path)  
    {
    }
    
    public MemoryDataReader(byte[] buffer) : base(buffer)  
    {
    }
    
    public MemoryDataReader(ArrayList arrayList) : base(arrayList)
    {
    }

    public void SetSymbolTable(MemorySnapshot snapshot)
    {
        symbolTable = snapshot;
    }

    /// <summary>
    /// Hides the base ReadByte and reads a tagged value: one tag byte picks the type and payload,
    /// using the same numbers MemoryDataWriter.WriteObjectValue writes. Tag 0 and any unknown tag
    /// give the none value without reading further. Code here that needs a raw byte calls
    /// base.ReadByte explicitly.
    /// </summary>
    public new object ReadByte()
    {
        object objectValue;
        byte b = base.ReadByte();
        switch (b)
        {
            case 1:
                objectValue = new ObjectInfo.ObjectValueReference(ReadBytes());
                break;

            case 2:
                objectValue = ReadString();
                break;

            case 3:
                // Signed types are stored as their unsigned bit pattern and cast back, so a stored
                // 0xFF comes back as sbyte -1.
                objectValue = (sbyte)base.ReadByte();
                break;

            case 4:
                objectValue = base.ReadByte();
                break;

            case 5:
                objectValue = (short)ReadUShort();
                break;

            case 6:
                objectValue = ReadUShort();
                break;

            case 7:
                objectValue = (int)ReadUInt();
                break;

            case 8:
                objectValue = ReadUInt();
                break;

            case 9:
                objectValue = (long)ReadULong();
                break;

            case 10:
                objectValue = ReadULong();
                break;

            case 11:
                // Any byte other than 1 reads as false.
                objectValue = (base.ReadByte() == 1);
                break;

            case 12:
                objectValue = (char)ReadUShort();
                break;

            case 13:
                objectValue = ReadSingle();
                break;

            case 14:
                objectValue = ReadDouble();
                break;

            case 15:
                uint reservedUInt32 = ReadUInt();
                // Values above int.MaxValue are clamped before widening, so 0x80000000 becomes an
                // IntPtr of 2147483647 rather than a negative pointer.
                reservedUInt32 = reservedUInt32 > int.MaxValue ? int.MaxValue : reservedUInt32;
                objectValue = (System.IntPtr)(long)reservedUInt32;
                break;

            case 16:
                objectValue = (System.UIntPtr)ReadUInt();
                break;

            case 17:
                uint dim = ReadUInt();
                uint length = ReadUInt();
                objectValue = new ObjectInfo.ObjectValueArray(dim, length);
                break;

            case 18:
                ulong longNum = ReadULong();
                // Same clamp at 64 bits: anything above long.MaxValue becomes long.MaxValue before
                // it is wrapped in IntPtr64.
                longNum = longNum > long.MaxValue ? long.MaxValue : longNum;
                objectValue = new IntPtr64((long)longNum);
                break;

            case 19:
                objectValue = new UIntPtr64(ReadULong());
                break;

            default:
                objectValue = ObjectInfo.GetNoneValue();
                break;
        }
        return objectValue;
    }

    /// <summary>
    /// Field order is fixed: function id, name string id, owning and return class ids, file path
    /// string id, line range and flags. Then come argument class ids, argument attribute ids and
    /// argument names, plus type arguments and the return attribute in the new timing format.
    /// </summary>
    public FunctionInfo ReadFunctionInfo()
    {
        uint uStrId;
        ushort usClassId;
        FunctionInfo stFn = new FunctionInfo();
        stFn.id = ReadCompressedUInt();
        uStrId = ReadCompressedUInt();
        stFn.fullName = symbolTable.ThreadNameMappings[uStrId];
        usClassId = ReadUShort();
        stFn.owningClass = symbolTable.ClassInfos.GetClassInfo(usClassId);
        usClassId = ReadUShort();
        stFn.returnClass = symbolTable.ClassInfos.GetClassInfo(usClassId);
        uStrId = ReadCompressedUInt();
        stFn.filePath = symbolTable.ThreadNameMappings[uStrId];
        stFn.firstLine = ReadCompressedUInt();
        stFn.lastLine = ReadCompressedUInt();
        stFn.flags = base.ReadByte();

        ushort[] argumentClassIds = ReadUShortArray();
        // The class-id array sets the argument count. The attribute and name arrays that follow
        // are indexed into it, so they must not be longer, or the assignment throws
        // IndexOutOfRangeException.
        stFn.arguments = new ArgumentInfo[argumentClassIds.Length];
        for (int i = 0; i < argumentClassIds.Length; i++)
        {
            stFn.arguments[i] = new ArgumentInfo();
            stFn.arguments[i].classInfo = symbolTable.ClassInfos.GetClassInfo(argumentClassIds[i]);
        }

        uint[] argumentStrIds = ReadCompressedUIntArray();
        for (int i = 0; i < argumentStrIds.Length; i++)
        {
            stFn.arguments[i].attribute = symbolTable.ThreadNameMappings[argumentStrIds[i]];
        }

        argumentStrIds = ReadCompressedUIntArray();
        for (int i = 0; i < argumentStrIds.Length; i++)
        {
            stFn.arguments[i].name = symbolTable.ThreadNameMappings[argumentStrIds[i]];
        }

        // The file path is mapped back to its string id, and fileHash records whether RawDataTable
        // holds an entry under that id.
        uint fileId = symbolTable.ThreadNameMappings.GetId(stFn.filePath);
        stFn.fileHash = symbolTable.RawDataTable.ContainsId(fileId);

        if (symbolTable.IsFromPipe)
        {
            // Names in pipe data are normalized by FormatTypeName. A changed name is also added to
            // the string table, so the table holds the new name as well.
            string newName = ClassInfo.FormatTypeName(stFn.fullName);
            if (newName != stFn.fullName)
            {
                stFn.fullName = newName;
                symbolTable.ThreadNameMappings.GetOrAddId(newName);
            }
        }

        if (symbolTable.IsNewTimingFormat)
        {
            argumentClassIds = ReadUShortArray();
            // Type arguments are kept as raw class ids here. MemoryDataWriter accepts either these
            // ids or resolved ClassInfo arrays.
            stFn.typeArgs = argumentClassIds;
            uStrId = ReadCompressedUInt();
            stFn.returnAttribute = symbolTable.ThreadNameMappings[uStrId];
        }

        return stFn;
    }

    public ClassInfo ReadClassInfo()
    {
        uint strId;
        ClassInfo stClassInfo = new ClassInfo();
        stClassInfo.typeArgumentSource = symbolTable;
        stClassInfo.typeId = ReadUShort();
        stClassInfo.flags = base.ReadByte();
        strId = ReadCompressedUInt();
        stClassInfo.className = symbolTable.ThreadNameMappings[strId];
        strId = ReadCompressedUInt();
        stClassInfo.assemblyName = symbolTable.ThreadNameMappings[strId];
        strId = ReadCompressedUInt();
        stClassInfo.moduleName = symbolTable.ThreadNameMappings[strId];
        // Each count is a compressed 32-bit value and each size a compressed 64-bit value,
        // alternating for history, alive, new and removed.
        stClassInfo.historyCount = ReadCompressedUInt();
        stClassInfo.historySize = ReadCompressedULong();
        stClassInfo.aliveCount = ReadCompressedUInt();
        stClassInfo.aliveSize = ReadCompressedULong();
        stClassInfo.newCount = ReadCompressedUInt();
        stClassInfo.newSize = ReadCompressedULong();
        stClassInfo.removedCount = ReadCompressedUInt();
        stClassInfo.removedSize = ReadCompressedULong();

        if (symbolTable.IsFromPipe)
        {
            string newName = ClassInfo.FormatTypeName(stClassInfo.className);
            if (newName != stClassInfo.className)
            {
                stClassInfo.className = newName;
                symbolTable.ThreadNameMappings.GetOrAddId(newName);
            }
        }

        if (symbolTable.IsNewTimingFormat)
        {
            uint i;
            ushort[] typeArguments = ReadUShortArray();
            stClassInfo.typeArguments = typeArguments;
            uint numFields = ReadCompressedUInt();
            FieldInfo stField;
            ArrayList fieldList = new ArrayList();
            for (i = 0; i < numFields; i++)
            {
                stField = ReadFieldInfo();
                fieldList.Add(stField);
            }
            // ArrayList.Sort orders the fields by FieldInfo's own comparison, which must exist, or
            // Sort throws InvalidOperationException. The array is built after sorting, so the
            // fields keep that order.
            fieldList.Sort();
            stClassInfo.fields = (FieldInfo[])fieldList.ToArray(typeof(FieldInfo));
            stClassInfo.arrayRank = ReadCompressedUInt();
        }

        return stClassInfo;
    }

    public FieldInfo ReadFieldInfo()
    {
        FieldInfo stField = new FieldInfo();
        stField.offset = ReadCompressedUInt();
        uint nameStrId = ReadCompressedUInt();
        stField.name = symbolTable.ThreadNameMappings[nameStrId];
        uint ownerStrId = ReadCompressedUInt();
        stField.ownerClassName = symbolTable.ThreadNameMappings[ownerStrId];
        return stField;
    }

    public MemThreadInfo ReadMemThreadInfo()
    {
        MemThreadInfo stThread = new MemThreadInfo();
        // Thread ids are read with ReadUInt here, unlike the compressed ids elsewhere. The start
        // function and stack entries are function ids looked up in FunctionInfos.
        stThread.RawThreadId = ReadUInt();
        stThread.RawClrId = ReadUInt();
        stThread.RawOsId = ReadUInt();
        uint strFunction = ReadUInt();
        stThread.StartFunction = symbolTable.FunctionInfos[strFunction];
        stThread.StateFlags = base.ReadByte();
        uint[] callStack = ReadUIntArray();
        FunctionInfo[] thdStack = new FunctionInfo[callStack.Length];
        for (int j = 0; j < callStack.Length; j++)
        {
            thdStack[j] = symbolTable.FunctionInfos[callStack[j]];
        }
        stThread.CallStack = thdStack;
        return stThread;
    }

    /// <summary>
    /// IA32 addresses are read with ReadUInt and every other architecture with ReadULong; either
    /// way the result is widened to ulong.
    /// </summary>
    public ulong ReadAddress(Architecture architecture)
    {
        if (architecture == Architecture.IA32)
        {
            return ReadUInt();
        }
        else
        {
            return ReadULong();
        }
    }

    public ulong[] ReadAddressArray(Architecture architecture)
    {
        // The element count is always read with ReadUInt; only the element reader follows the
        // architecture. For example, a count of 3 on IA32 reads three more ReadUInt values.
        uint len = ReadUInt();
        List<ulong> rv = new List<ulong>();
        if (architecture == Architecture.IA32)
        {
            for (uint i = 0; i < len; i++)
            {
                rv.Add(ReadUInt());
            }
        }
        else
        {
            for (uint i = 0; i < len; i++)
            {
                rv.Add(ReadULong());
            }
        }
        return rv.ToArray();
    }

    public ObjectInfo ReadObjectInfo(Architecture architecture)
    {
        ObjectInfo objInfo = new ObjectInfo();
        objInfo.uniqueId = ReadAddress(architecture);
        objInfo.size = ReadCompressedULong();
        ushort classId = ReadUShort();
        objInfo.classInfo = symbolTable.ClassInfos.GetClassInfo(classId);
        objInfo.refCount = ReadCompressedUInt();
        objInfo.rootList = ReadCompressedUInt();
        objInfo.rootStatic = ReadCompressedUInt();

        uint threadId = ReadCompressedUInt();
        objInfo.threadInfo = symbolTable.MemThreadInfos.GetThreadInfo(threadId);
        objInfo.generation = base.ReadByte();
        // Pipe data has no truncatedContent byte, so the field keeps its default.
        if (!symbolTable.IsFromPipe)
        {
            objInfo.truncatedContent = base.ReadByte();
        }
        uint descriptionStrId = ReadCompressedUInt();
        objInfo.description = symbolTable.ThreadNameMappings[descriptionStrId];
        ulong[] uniqueIds = ReadAddressArray(architecture);
        objInfo.referenced = uniqueIds;
        uniqueIds = ReadAddressArray(architecture);
        objInfo.referencers = uniqueIds;

        // Only the new timing format carries a tagged value. This calls the hiding ReadByte above,
        // not the raw base one.
        if (symbolTable.IsNewTimingFormat)
        {
            objInfo.value = ReadByte();
        }
        else
        {
            objInfo.value = ObjectInfo.GetNoneValue();
        }

        objInfo.cachedMemoryInfo = null;

        return objInfo;
    }

    public FunctionFlowInfo ReadFunctionFlowInfo()
    {
        FunctionFlowInfo stFnFlow = new FunctionFlowInfo();
        // Children and parents stay as raw function ids, not resolved FunctionInfo objects.
        uint nFunctionId = ReadUInt();
        stFnFlow.function = symbolTable.FunctionInfos[nFunctionId];
        stFnFlow.instancesCount = ReadUInt();
        stFnFlow.instancesWcCount = ReadUInt();
        stFnFlow.size = ReadCompressedULong();
        stFnFlow.sizeWc = ReadCompressedULong();
        uint[] children = ReadUIntArray();
        stFnFlow.children = children;
        uint[] parents = ReadUIntArray();
        stFnFlow.parents = parents;
        return stFnFlow;
    }
}
