using System;
using System.Collections;

namespace ZalriLio.Profiler.Engine.Memory
{
	/// <summary>
	/// This class represents a collection of <see cref="FunctionFlowInfo"/> objects.
	/// </summary>
	/// <remarks>
	/// This class and its children have members that can not be listed here. Please refer to the "Members of the 
	/// ZalriLio.Profiler.Engine.Memory Namespace" page for more documentation about the available methods and 
	/// properties of this class.
	/// </remarks>
    public sealed class FunctionFlowInfos : BaseInfos
	{
		#region Constructor
		internal FunctionFlowInfos()
		{
		}
		#endregion

		internal void InitializeSize(int size)
		{
			Items = new Hashtable(size);
		}

		#region Internal properties/methods

		/// Indexer
		internal FunctionFlowInfo this[uint functionID]
		{
			get
			{
				FunctionFlowInfo functionInfo = (FunctionFlowInfo) Items[functionID];
				if (functionInfo == null)
				{
					functionInfo = FunctionFlowInfo.FromFunctionId(functionID);
				}
				return functionInfo;
			}
		}

		internal void Add(FunctionFlowInfo functionFlowInfo)
		{
			// Keyed by the id of the function this node belongs to; duplicates are ignored.
			if (! this.Items.ContainsKey(functionFlowInfo.FunctionInfo.GetId()))
			{
				this.Items.Add(functionFlowInfo.FunctionInfo.GetId(), functionFlowInfo);
			}
		}

		internal void Remove(FunctionFlowInfo functionFlowInfo)
		{
			if (this.Items.ContainsKey(functionFlowInfo.FunctionInfo.GetId()))
			{
				this.Items.Remove(functionFlowInfo.FunctionInfo.GetId());
			}
		}

		/// <summary>
		/// Swaps each node's uint id arrays for node references. Ids missing from the table become
		/// null entries. Run it only once, because a second run fails the cast.
		/// </summary>
		internal void CompleteConstruction()
		{
			foreach(FunctionFlowInfo funcFlow in this.Items.Values)
			{
                uint[] ids = (uint[])funcFlow.children;
                FunctionFlowInfo[] tmpArray = new FunctionFlowInfo[ids.Length];
                for (int i = 0; i < ids.Length; i++)
                {
                    tmpArray[i] = (FunctionFlowInfo)this.Items[ids[i]];
                }
                funcFlow.children = tmpArray;

                ids = (uint[])funcFlow.parents;
                tmpArray = new FunctionFlowInfo[ids.Length];
                for (int i = 0; i < ids.Length; i++)
                {
                    tmpArray[i] = (FunctionFlowInfo)this.Items[ids[i]];
                }
                funcFlow.parents = tmpArray;
			}
		}
		#endregion
	}
}
