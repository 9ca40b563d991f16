/*
 * Base for options given as pattern and value pairs. ApplySettings reads the list stored under the
 * subclass's Argument. ApplySetting compiles each pattern and calls the subclass's
 * SetTableSettings with the value for every table mapping whose full name matches, on the side
 * chosen by the project direction. Subclasses supply only Argument and SetTableSettings.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataCompare.Engine;
using ZalriLio.SQLToolsCommandLine;

/// <summary>
/// Applies a setting to every table whose name matches a regular expression given on the command line
/// </summary>
internal abstract class RegexTableFilter
{
	private readonly DataCompareExecutor executor;

	protected abstract string Argument
	{
		get;
	}

	protected abstract void SetTableSettings(bool caseSensitive, TableMapping tm, string itemNames);

	protected RegexTableFilter(DataCompareExecutor executor)
	{
		this.executor = executor;
	}

	protected DataCompareExecutor Executor
	{
		get { return executor; }
	}

	/// <summary>
	/// A pair with a null pattern or value is skipped. IsMatch is unanchored, so the pattern
	/// "Order" matches any name that contains it, such as one ending in "Orders".
	/// </summary>
	private void ApplySetting(bool caseSensitive, string pattern, string value)
	{
		if (value != null && pattern != null)
		{
			Regex regex = null;
			try
			{
				regex = new Regex(pattern, caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
			}
			catch (ArgumentException e)
			{
				FatalExecutionExceptionHelper.Throw(ExitCodes.FatalProcessingError, e);
			}
			foreach (TableMapping tm in executor.TableMappings)
			{
				ViewTableSuperClass obj = executor.Project.Direction == ZalriLio.Compare.CommonUI.Shared.Model.SynchronizationDirection.Forwards ? tm.Obj1 : tm.Obj2;
				if (obj != null && regex.IsMatch(obj.FullyQualifiedName))
				{
					SetTableSettings(caseSensitive, tm, value);
				}
			}
		}
	}

	protected void ApplySettings(bool caseSensitive)
	{
		IList settings = executor.Parameters[Argument] as IList;
		if (settings != null)
		{
			foreach (IList setting in settings)
			{
				// Any entry without exactly two items is a command-line usage error naming the
				// argument.
				if (setting.Count == 2)
				{
					ApplySetting(caseSensitive, setting[0] as string, setting[1] as string);
				}
				else
				{
					FatalExecutionExceptionHelper.Throw(ExitCodes.CommandLineUsageError, ZalriLio.SQLDataCompare.CommandLine.Strings.InvalidSettingError, Argument);
				}
			}
		}
	}
}
