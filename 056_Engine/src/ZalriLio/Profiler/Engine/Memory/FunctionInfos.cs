/*
 * Holds FunctionInfo objects keyed by uint id in Items, plus an index from a normalised signature
 * to the first function added with it. ConvertSignatureNameIntoIds turns each word of a signature
 * into its id from the snapshot's ThreadNameMappings, and both insertion and lookup by text use
 * it, so they meet on the same key. FormatSignature builds the display text of a function from its
 * attributes, return type, name and arguments.
 */
using System.Collections;
using System.Text;

namespace ZalriLio.Profiler.Engine.Memory
{
	/// <summary>
	/// This class represents a collection of <see cref="FunctionInfo"/> objects.
	/// </summary>
	/// <remarks>
	/// This class and its children have members that can not be listed here. Please refer to the "Members of the 
	/// ZalriLio.Profiler.Engine.Memory Namespace" page for more documentation about the available methods and 
	/// properties of this class.
	/// </remarks>
    public sealed class FunctionInfos : BaseInfos
	{
		#region Private fields
		private MemorySnapshot memoryState;
        private Hashtable functionsBySignature = new Hashtable();
		#endregion

		#region Constructor
		internal FunctionInfos(MemorySnapshot memoryState)
		{
			this.memoryState = memoryState;
		}
		#endregion

		internal void InitializeCapacity(int size)
		{
			Items = new Hashtable(size);
			// Both tables are replaced, dropping any entries added before, so this belongs before
			// the first AddFunctionInfo.
			functionsBySignature = new Hashtable(size);
		}

		#region Internal properties/methods

		/// Indexer
		internal FunctionInfo this[uint functionID]
		{
			get
			{
				FunctionInfo functionInfo = (FunctionInfo) Items[functionID];
				if (functionInfo == null)
				{
					// An unknown id yields a new FunctionInfo from CreateWithId that is not added
					// to Items, so each later lookup of that id creates another one.
					functionInfo = FunctionInfo.CreateWithId(functionID);
				}
				return functionInfo;
			}
		}

		#endregion

		#region Public properties/methods

		/// Indexer by string name
		public FunctionInfo this[string functionSignature]
		{
			get
			{
                string signature = this.ConvertSignatureNameIntoIds(functionSignature);
                // Null when no added function converted to this same key.
                return (FunctionInfo)functionsBySignature[signature];
			}
		}

		internal void AddFunctionInfo(FunctionInfo functionInfo)
		{
			if (! this.Items.ContainsKey(functionInfo.GetId()))
			{
				this.Items.Add(functionInfo.GetId(), functionInfo);
                string signature = this.ConvertSignatureNameIntoIds(functionInfo.Signature);
                // An empty converted signature is not indexed, and when two functions share a
                // signature only the first one added keeps the entry.
                if (signature.Length > 0 && ! this.functionsBySignature.ContainsKey(signature))
                {
                    this.functionsBySignature.Add(signature, functionInfo);
                }
			}
		}

		internal void RemoveFunctionInfo(FunctionInfo functionInfo)
		{
			if (this.Items.ContainsKey(functionInfo.GetId()))
			{
				this.Items.Remove(functionInfo.GetId());
                string signature = this.ConvertSignatureNameIntoIds(functionInfo.Signature);
                // The entry is dropped only when it belongs to this function, since only the
                // first one with a given signature was indexed.
                if (this.functionsBySignature[signature] == (object)functionInfo)
                {
                    this.functionsBySignature.Remove(signature);
                }
            }
		}

        internal static string FormatSignature(FunctionInfo functionInfo, bool useFormattedTypes)
        {
            StringBuilder signature = new StringBuilder(100);
            string returnAttribute = functionInfo.ReturnAttribute;
            // The attribute and its trailing space are written only when present, so an empty
            // attribute leaves no leading blank.
            if (returnAttribute.Length > 0)
            {
                signature.Append(returnAttribute);
                signature.Append(" ");
            }

            // useFormattedTypes picks FormattedName over ClassName, for the return type here and
            // for every argument type below.
            if (useFormattedTypes)
            {
                signature.Append(functionInfo.ReturnType.FormattedName);
            }
            else
            {
                signature.Append(functionInfo.ReturnType.ClassName);
            }

            signature.Append(" ");
            signature.Append(functionInfo.FunctionName);
            signature.Append("(");

            // Arguments are joined by a comma and a space, each written as type, space, name, e.g.
            // "Void Run(String name, Int32 count)" when no attributes are set.
            int argsCount = functionInfo.Arguments.Length;
            for (int i = 0; i < argsCount; i++)
            {
                if (i > 0)
                {
                    signature.Append(", ");
                }
                string argAttribute = functionInfo.Arguments[i].Attribute;
                if (argAttribute.Length > 0)
                {
                    signature.Append(argAttribute);
                    signature.Append(" ");
                }
                string className;
                if (useFormattedTypes)
                {
                    className = functionInfo.Arguments[i].Type.FormattedName;
                }
                else
                {
                    className = functionInfo.Arguments[i].Type.ClassName;
                }
                signature.Append(className);
                signature.Append(" ");
                string argName = functionInfo.Arguments[i].Name;
                signature.Append(argName);
            }

            signature.Append(")");

            return signature.ToString();
        }

        private string ConvertSignatureNameIntoIds(string fullname)
        {
            StringBuilder signature = new StringBuilder(100);
            // Return types and arguments types are always separated by one space
            // First split the return type from the argument types
            string fullname2 = fullname.Replace("(", " ");
            fullname2 = fullname2.Replace(")", " ");
            fullname2 = fullname2.Replace(", ", " ");
            // Example: "Void Run(String a, Int32 b)" becomes "Void Run String a Int32 b " and
            // splits into Void, Run, String, a, Int32, b and an empty last part, which the loop
            // skips.
            string[] parts = fullname2.Split(new char[]{' '});

            foreach (string part in parts)
            {
                if (part.Length > 0)
                {
                    if (signature.Length > 0)
                    {
                        signature.Append(' ');
                    }
                    // Each word becomes its decimal id, joined by single spaces, e.g. "12 40 7 3 9
                    // 5".
                    signature.Append(memoryState.ThreadNameMappings.GetId(part).ToString());
                }
            }

            return signature.ToString();
        }
		#endregion
	}
}
