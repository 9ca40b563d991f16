/*
 * Keeps one shared zero-length array per element type and hands the same instance out through
 * static getters. Callers such as ObjectLayout and FunctionArrayTable use these as empty defaults
 * instead of allocating a new array each time.
 */
using ZalriLio.Profiler.Engine.Memory;

internal class EmptyArrays
{
    /// <summary>
    /// The private constructor keeps the class from being instantiated; every member is static.
    /// </summary>
    private EmptyArrays() 
    {
    }

    public static byte[] EmptyRawBundle
    {
        get
        {
            return _emptyRawBundle;
        }
    }

    public static string[] EmptyStringArray
    {
        get
        {
            return _emptyStringArray;
        }
    }

    public static ObjectInfo[] EmptyObjectInfos
    {
        get
        {
            return _emptyObjectInfos;
        }
    }

    public static ClassInfo[] EmptyClassInfos
    {
        get
        {
            return _emptyClassInfos;
        }
    }

    /// <summary>
    /// Unlike its siblings this is a method rather than a property, but it likewise returns the
    /// same instance on every call.
    /// </summary>
    public static ArgumentInfo[] GetEmptyArgumentInfos()
    {
        return _emptyArgumentInfos;
    }

    public static FunctionInfo[] EmptyFunctionInfos
    {
        get
        {
            return _emptyFunctionInfos;
        }
    }

    public static FunctionFlowInfo[] EmptyFunctionFlowInfos
    {
        get
        {
            return _emptyFunctionFlowInfos;
        }
    }

    public static FieldInfo[] EmptyFieldInfos
    {
        get
        {
            return _emptyFieldInfos;
        }
    }

    public static NativeField[] EmptyNativeFields
    {
        get
        {
            return _emptyNativeFields;
        }
    }

    /// <summary>
    /// Each getter returns one fixed instance, so reference identity holds: FunctionArrayTable uses
    /// the empty function array as a Hashtable key, and all of its missing ids share that single
    /// key.
    /// </summary>
    private static byte[] _emptyRawBundle = 
        new byte[0];
    private static string[] _emptyStringArray = 
        new string[0];
    private static ObjectInfo[] _emptyObjectInfos = 
        new ObjectInfo[0];
    private static ClassInfo[] _emptyClassInfos = 
        new ClassInfo[0];
    private static ArgumentInfo[] _emptyArgumentInfos = 
        new ArgumentInfo[0];
    private static FunctionInfo[] _emptyFunctionInfos = 
        new FunctionInfo[0];
    private static FunctionFlowInfo[] _emptyFunctionFlowInfos = 
        new FunctionFlowInfo[0];
    private static FieldInfo[] _emptyFieldInfos = 
        new FieldInfo[0];
    private static NativeField[] _emptyNativeFields = 
        new NativeField[0];
}
