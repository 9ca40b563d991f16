using System.Collections;


/// <summary>
/// Two-way map between signature ids and FunctionInfo arrays; the reverse lookup keys on the array
/// reference, not its contents.
/// </summary>
internal class FunctionArrayTable : ZalriLio.Profiler.Engine.Memory.BaseInfos
{
    #region Private fields
    private Hashtable signatureByArguments = new Hashtable();
    #endregion

    #region Constructor
    internal FunctionArrayTable()
    {
    }

    #endregion

    internal void InitializeCapacity(int size)
    {
        Items = new Hashtable(size);
        signatureByArguments = new Hashtable(size);
    }

	#region Internal properties/methods

	/// Indexer by int unique ID
	internal ZalriLio.Profiler.Engine.Memory.FunctionInfo[] this[uint signatureId]
    {
        get
        {
            ZalriLio.Profiler.Engine.Memory.FunctionInfo[] value = (ZalriLio.Profiler.Engine.Memory.FunctionInfo[]) Items[signatureId];
            if (value == null)
            {
                // A miss stores the shared empty array under this id; the reverse key for that
                // shared array is recorded only once, for the first missing id.
                value = EmptyArrays.EmptyFunctionInfos;
                Items.Add(signatureId, value);
                if (!signatureByArguments.ContainsKey(value))
                    signatureByArguments.Add(value, signatureId);
            }
            return value;
        }
    }

	/// Lookup of the ID by function array
	internal uint GetId(ZalriLio.Profiler.Engine.Memory.FunctionInfo[] arguments)
    {
        // Throws if the array was never added, since a null cannot be unboxed to uint.
        return (uint)signatureByArguments[arguments];
    }

    internal void AddFunctionArray(uint signatureId, ZalriLio.Profiler.Engine.Memory.FunctionInfo[] arguments)
    {
        Items.Add(signatureId, arguments);
        signatureByArguments.Add(arguments, signatureId);
    }
	#endregion
}
