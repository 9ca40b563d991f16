/*
 * Base for actions built from exactly one difference, which is set at construction and exposed as
 * Difference.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.Comparison;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	public abstract class SingleDifferenceAction<T> : Action where T : IDifference
	{
		internal SingleDifferenceAction(T diff, SyncScriptInformation scriptInfo) : base(scriptInfo)
		{
			this.Difference = diff;
		}

		internal T Difference { get; }
	}
}
