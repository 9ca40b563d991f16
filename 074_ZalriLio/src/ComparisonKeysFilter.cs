/*
 * Handles pattern and index-name pairs from the parameters. The base RegexTableFilter finds each
 * table mapping whose name matches a pattern and calls SetTableSettings. SetTableSettings looks
 * for the index mapping whose index, on the side chosen by the project direction, has the given
 * name, and passes it to UseIndexForMapping. A name that matches no index stops the run with a
 * fatal processing error naming the table and the index.
 */
using System;
using System.Linq;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.SQLToolsCommandLine;
using SCE = ZalriLio.DalbeBex.Engine;
using SDC = ZalriLio.SQLDataCompare.Engine;

/// <summary>
/// Handles the custom table index assignments - the -comparisonkeys option
/// </summary>
internal sealed class ComparisonKeysFilter : RegexTableFilter
{
	/// <summary>
	/// Resolve comparison key options.
	/// </summary>
	public static void ApplyComparisonKeys(DataCompareExecutor executor, bool caseSensitive)
	{
		new ComparisonKeysFilter(executor).ApplySettings(caseSensitive);
	}

	private ComparisonKeysFilter(DataCompareExecutor executor) : base(executor) { }

	protected override string Argument
	{
		get { return "comparisonkeys"; }
	}

	protected override void SetTableSettings(bool caseSensitive, SDC.TableMapping tm, string indexName)
	{
		// Index names use the same case rule as the table patterns: with caseSensitive false,
		// "PK_Orders" matches "pk_orders".
		StringComparer comparer = caseSensitive ? StringComparer.InvariantCulture : StringComparer.InvariantCultureIgnoreCase;
		SDC.IndexMapping indexMapping = (SDC.IndexMapping)tm.IndexMappings.FirstOrDefault(delegate(SCE.Mapping<SCE.RelationalIndex> im) 
			{
				SCE.RelationalIndex obj = Executor.Project.Direction == ZalriLio.Compare.CommonUI.Shared.Model.SynchronizationDirection.Forwards ? im.Obj1 : im.Obj2;
				return comparer.Equals(obj.Name, indexName);
			}
		);
		if (indexMapping != null)
		{
			tm.UseIndexForMapping(indexMapping);
		}
		else
		{
			FatalExecutionExceptionHelper.Throw(ExitCodes.FatalProcessingError, ZalriLio.SQLDataCompare.CommandLine.Strings.InvalidComparisonKeysError,
				Executor.Project.Direction == ZalriLio.Compare.CommonUI.Shared.Model.SynchronizationDirection.Forwards
					? tm.Obj1.FullyQualifiedName
					: tm.Obj2.FullyQualifiedName, indexName);
		}
	}
}
