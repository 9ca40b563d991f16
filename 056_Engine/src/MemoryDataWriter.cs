/*
 * Flattens memory-snapshot objects into the shared ArrayList through DataWriterBase, replacing
 * each reference with an id. Strings become ThreadNameMappings ids, classes become their typeId,
 * functions their id, and objects their uniqueId. SetSymbolTable must be called first, because
 * every method that writes a string id looks it up in that snapshot. Several fields may hold
 * either raw id arrays or resolved object arrays, and the methods writing them accept both.
 * WriteObjectValue emits a tag byte and a payload for an object's boxed primitive or marker value.
 */
using System.Collections;
using ZalriLio.Profiler.Engine.Memory;

internal class MemoryDataWriter : DataWriterBase
{
    /// <summary>
    /// Source of string ids; it is null until SetSymbolTable is called.
    /// </summary>
    private MemorySnapshot symbolTable;

    public MemoryDataWriter(ArrayList arrayList) : base(arrayList)
    {
    }

    public void SetSymbolTable(MemorySnapshot snapshot)
    {
        symbolTable = snapshot;
    }

    /// <summary>
    /// Ids and line numbers are written variable-length, and class ids as fixed 16-bit values. The
    /// arguments become three arrays of equal length (class ids, attribute ids, name ids), followed
    /// by the type arguments and the return attribute's string id.
    /// </summary>
    public void WriteFunctionInfo(FunctionInfo stFnItem)
    {
        WriteVarUInt32(stFnItem.id);
        uint id = symbolTable.ThreadNameMappings.GetId(stFnItem.fullName);
        WriteVarUInt32(id);
        ushort sid = stFnItem.owningClass.typeId;
        WriteUInt16(sid);
        sid = stFnItem.returnClass.typeId;
        WriteUInt16(sid);
        id = symbolTable.ThreadNameMappings.GetId(stFnItem.filePath);
        WriteVarUInt32(id);
        WriteVarUInt32(stFnItem.firstLine);
        WriteVarUInt32(stFnItem.lastLine);
        WriteByte(stFnItem.flags);
        ushort[] argumentClassIds = new ushort[stFnItem.arguments.Length];
        for (int i = 0; i < stFnItem.arguments.Length; i++)
        {
            argumentClassIds[i] = stFnItem.arguments[i].classInfo.typeId;
        }
        WriteUInt16Array(argumentClassIds);

        uint[] argumentStrIds = new uint[stFnItem.arguments.Length];
        for (int i = 0; i < stFnItem.arguments.Length; i++)
        {
            argumentStrIds[i] = symbolTable.ThreadNameMappings.GetId(stFnItem.arguments[i].attribute);
        }
        WriteVarUInt32Array(argumentStrIds);

        argumentStrIds = new uint[stFnItem.arguments.Length];
        for (int i = 0; i < stFnItem.arguments.Length; i++)
        {
            argumentStrIds[i] = symbolTable.ThreadNameMappings.GetId(stFnItem.arguments[i].name);
        }
        WriteVarUInt32Array(argumentStrIds);

        // typeArgs holds either raw class ids, as MemoryDataReader sets it, or ClassInfo objects.
        // Both are written as typeId arrays, and any other non-null type makes the cast throw
        // InvalidCastException.
        if (stFnItem.typeArgs is ushort[])
        {
            WriteUInt16Array((ushort[])stFnItem.typeArgs);
        }
        else
        {
            int len = ((ClassInfo[])stFnItem.typeArgs).Length;
            ushort[] typeArgRefs = new ushort[len];
            for (int h = 0; h < len; h++)
            {
                typeArgRefs[h] = ((ClassInfo[])stFnItem.typeArgs)[h].typeId;
            }
            WriteUInt16Array(typeArgRefs);
        }
        id = symbolTable.ThreadNameMappings.GetId(stFnItem.returnAttribute);
        WriteVarUInt32(id);
    }

    /// <summary>
    /// Counts use the 5-bit-header 32-bit encoding and sizes the 4-bit-header 64-bit one. For
    /// example, an aliveSize of 0x0234 adds 0x12, then 0x34.
    /// </summary>
    public void WriteClassInfo(ClassInfo stClassItem)
    {
        WriteUInt16(stClassItem.typeId);
        WriteByte(stClassItem.flags);
        uint id = symbolTable.ThreadNameMappings.GetId(stClassItem.className);
        WriteVarUInt32(id);
        id = symbolTable.ThreadNameMappings.GetId(stClassItem.assemblyName);
        WriteVarUInt32(id);
        id = symbolTable.ThreadNameMappings.GetId(stClassItem.moduleName);
        WriteVarUInt32(id);
        WriteVarUInt32(stClassItem.historyCount);
        WriteVarUInt64(stClassItem.historySize);
        WriteVarUInt32(stClassItem.aliveCount);
        WriteVarUInt64(stClassItem.aliveSize);
        WriteVarUInt32(stClassItem.newCount);
        WriteVarUInt64(stClassItem.newSize);
        WriteVarUInt32(stClassItem.removedCount);
        WriteVarUInt64(stClassItem.removedSize);

        // Same dual representation as typeArgs in WriteFunctionInfo.
        if (stClassItem.typeArguments is ushort[])
        {
            WriteUInt16Array((ushort[])stClassItem.typeArguments);
        }
        else
        {
            int len = ((ClassInfo[])stClassItem.typeArguments).Length;
            ushort[] typeArgRefs = new ushort[len];
            for (int h = 0; h < len; h++)
            {
                typeArgRefs[h] = ((ClassInfo[])stClassItem.typeArguments)[h].typeId;
            }
            WriteUInt16Array(typeArgRefs);
        }

        // The field count precedes the fields, so the number of WriteFieldInfo blocks that follow
        // is known up front. fields must be non-null.
        WriteVarUInt32((uint)stClassItem.fields.Length);

        foreach (FieldInfo stField in stClassItem.fields)
        {
            WriteFieldInfo(stField);
        }
        WriteVarUInt32(stClassItem.arrayRank);
    }

    public void WriteFieldInfo(FieldInfo stFieldItem)
    {
        WriteVarUInt32(stFieldItem.offset);
        uint fieldStrId = symbolTable.ThreadNameMappings.GetId(stFieldItem.name);
        WriteVarUInt32(fieldStrId);
        fieldStrId = symbolTable.ThreadNameMappings.GetId(stFieldItem.ownerClassName);
        WriteVarUInt32(fieldStrId);
    }

    /// <summary>
    /// All scalar fields are fixed-width, and StartFunction and each stack entry are reduced to
    /// their function id, so those FunctionInfo objects must be non-null.
    /// </summary>
    public void WriteMemThreadInfo(MemThreadInfo stThreadItem)
    {
        WriteUInt32(stThreadItem.RawThreadId);
        WriteUInt32(stThreadItem.RawClrId);
        WriteUInt32(stThreadItem.RawOsId);
        WriteUInt32(stThreadItem.StartFunction.id);
        WriteByte(stThreadItem.StateFlags);

        int len = stThreadItem.CallStack.Length;
        uint[] callStack = new uint[len];
        for (int i = 0; i < len; i++)
        {
            callStack[i] = stThreadItem.CallStack[i].id;
        }
        WriteUInt32Array(callStack);
    }

    /// <summary>
    /// Order: unique id, size, class typeId, reference and root counts, owning thread id,
    /// generation, truncatedContent, description string id, referenced ids, referencer ids, then
    /// the tagged value. The class and thread come from the ClassInfo and ThreadInfo properties.
    /// </summary>
    public void WriteObjectInfo(ObjectInfo stObjectInfoItem)
    {
        WriteUInt64(stObjectInfoItem.uniqueId);
        WriteVarUInt64(stObjectInfoItem.size);
        WriteUInt16(stObjectInfoItem.ClassInfo.typeId);
        WriteVarUInt32(stObjectInfoItem.refCount);
        WriteVarUInt32(stObjectInfoItem.rootList);
        WriteVarUInt32(stObjectInfoItem.rootStatic);
        WriteVarUInt32(stObjectInfoItem.ThreadInfo.RawThreadId);
        WriteByte(stObjectInfoItem.generation);
        WriteByte(stObjectInfoItem.truncatedContent);
        WriteVarUInt32(symbolTable.ThreadNameMappings.GetId(stObjectInfoItem.description));

        int len;
        ulong[] idArray;
        // Each list may be a raw uniqueId array or an ObjectInfo array; the latter is reduced to
        // each object's uniqueId. For example, two referenced objects with ids 0x10 and 0x20 give
        // a count of 2, then 0x10, 0x20.
        if (stObjectInfoItem.referenced is ulong[])
        {
            WriteUInt64Array((ulong[])stObjectInfoItem.referenced);
        }
        else
        {
            len = ((ObjectInfo[])stObjectInfoItem.referenced).Length;
            idArray = new ulong[len];
            for (int i = 0; i < len; i++)
            {
                idArray[i] = ((ObjectInfo[])stObjectInfoItem.referenced)[i].uniqueId;
            }
            WriteUInt64Array(idArray);
        }
        if (stObjectInfoItem.referencers is ulong[])
        {
            WriteUInt64Array((ulong[])stObjectInfoItem.referencers);
        }
        else
        {
            len = ((ObjectInfo[])stObjectInfoItem.referencers).Length;
            idArray = new ulong[len];
            for (int i = 0; i < len; i++)
            {
                idArray[i] = ((ObjectInfo[])stObjectInfoItem.referencers)[i].uniqueId;
            }
            WriteUInt64Array(idArray);
        }
        WriteObjectValue(stObjectInfoItem.value);
    }

    /// <summary>
    /// Type checks run in a fixed order and the first match wins. Each branch adds the tag byte
    /// followed by the payload, using the same tag numbers MemoryDataReader.ReadByte switches on. A
    /// value matching none of these types, null included, adds nothing, not even a tag.
    /// </summary>
    public void WriteObjectValue(object o)
    {
        if (o is ObjectInfo.ObjectValueNone)
        {
            WriteByte((byte)0);
        }
        else if (o is ObjectInfo.ObjectValueReference)
        {
            WriteByte((byte)1);
            WriteByteArray(((ObjectInfo.ObjectValueReference)o).UniqueId);
        }
        else if (o is string)
        {
            WriteByte((byte)2);
            WriteStringEntry((string)o);
        }
        else if (o is sbyte)
        {
            WriteByte((byte)3);
            // Signed values are written as their bit pattern: sbyte -1 becomes byte 0xFF, and
            // short -2 becomes 0xFFFE.
            WriteByte((byte)(sbyte)o);
        }
        else if (o is byte)
        {
            WriteByte((byte)4);
            WriteByte((byte)o);
        }
        else if (o is short)
        {
            WriteByte((byte)5);
            WriteUInt16((ushort)(short)o);
        }
        else if (o is ushort)
        {
            WriteByte((byte)6);
            WriteUInt16((ushort)o);
        }
        else if (o is int)
        {
            WriteByte((byte)7);
            WriteUInt32((uint)(int)o);
        }
        else if (o is uint)
        {
            WriteByte((byte)8);
            WriteUInt32((uint)o);
        }
        else if (o is long)
        {
            WriteByte((byte)9);
            WriteUInt64((ulong)(long)o);
        }
        else if (o is ulong)
        {
            WriteByte((byte)10);
            WriteUInt64((ulong)o);
        }
        else if (o is bool)
        {
            WriteByte((byte)11);
            if ((bool)o)
            {
                WriteByte((byte)1);
            }
            else
            {
                WriteByte((byte)0);
            }
        }
        else if (o is char)
        {
            WriteByte((byte)12);
            WriteUInt16((ushort)(char)o);
        }
        else if (o is float)
        {
            WriteByte((byte)13);
            WriteSingle((float)o);
        }
        else if (o is double)
        {
            WriteByte((byte)14);
            WriteDouble((double)o);
        }
        else if (o is System.IntPtr)
        {
            WriteByte((byte)15);
            // The pointer is narrowed to 32 bits; in a 64-bit process, the (int) conversion throws
            // OverflowException for values outside the Int32 range.
            WriteUInt32((uint)(int)(System.IntPtr)o);
        }
        else if (o is System.UIntPtr)
        {
            WriteByte((byte)16);
            WriteUInt32((uint)(System.UIntPtr)o);
        }
        else if (o is ObjectInfo.ObjectValueArray)
        {
            WriteByte((byte)17);
            WriteUInt32(((ObjectInfo.ObjectValueArray)o).Dimensions);
            WriteUInt32(((ObjectInfo.ObjectValueArray)o).Length);
        }
        else if (o is IntPtr64)
        {
            WriteByte((byte)18);
            // IntPtr64 and UIntPtr64 convert implicitly to their 64-bit value, so the cast just
            // unwraps it.
            WriteInt64((long)(IntPtr64)o);
        }
        else if (o is UIntPtr64)
        {
            WriteByte((byte)19);
            WriteUInt64((ulong)(UIntPtr64)o);
        }
    }

    /// <summary>
    /// The function id and instance counts are fixed 32-bit values, and the sizes are
    /// variable-length. Children and Parents are each reduced to their function ids and written as
    /// a count followed by the ids.
    /// </summary>
    public void WriteFunctionFlowInfo(FunctionFlowInfo stFnFlowItem)
    {
        WriteUInt32(stFnFlowItem.function.id);
        WriteUInt32(stFnFlowItem.instancesCount);
        WriteUInt32(stFnFlowItem.instancesWcCount);
        WriteVarUInt64(stFnFlowItem.size);
        WriteVarUInt64(stFnFlowItem.sizeWc);
        uint[] idArray;
        int i;
        int len = stFnFlowItem.Children.Length;
        idArray = new uint[len];
        for (i = 0; i < len; i++)
        {
            idArray[i] = stFnFlowItem.Children[i].function.id;
        }
        WriteUInt32Array(idArray);
        len = stFnFlowItem.Parents.Length;
        idArray = new uint[len];
        for (i = 0; i < len; i++)
        {
            idArray[i] = stFnFlowItem.Parents[i].function.id;
        }
        WriteUInt32Array(idArray);
    }
}
