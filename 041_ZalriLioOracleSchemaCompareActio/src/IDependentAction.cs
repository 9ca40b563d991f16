/*
 * Flags an action as dependent and maps each ObjectReference it depends on to its
 * DependencyActionInfo.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Actions
{
	internal interface IDependentAction
	{
		bool IsDependent
		{
			get;
		}

		Dictionary<ObjectReference, DependencyActionInfo> DependentOn
		{
			get;
		}
	}
}
