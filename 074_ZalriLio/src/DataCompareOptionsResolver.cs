using System;
using System.Collections.Generic;
using System.Security.Permissions;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsCommandLine;
using ZalriLio.Shared.Utils;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;
using ZalriLio.SQLDataCompare.Engine;
using MappingOptions = ZalriLio.SQLDataCompare.Engine.MappingOptions;

/// <summary>
/// Resolves command line options and parameters into EngineCompareOptions instances
/// </summary>
[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = ZalriLio.SQLDataCompare.CommandLine.CommandProcessor.ZalriLioPublicKey)]
internal sealed class DataCompareOptionsResolver : OptionsResolver<EngineDataCompareOptions>
{
	/// <summary>
	/// Dictionary of names of string synonyms, to respective <see cref="SqlOptions"/> enum constants.
	/// Some of the options have two names (one for SQL Compare and one for SQL Data Compare), 
	/// they are uniformed during the process.
	/// </summary>
	private static readonly Dictionary<string, SqlOptions> SqlOptionNames = new Dictionary<string, SqlOptions>(StringComparer.InvariantCultureIgnoreCase)
		{
			{"DisableAndReenableDDLTriggers", SqlOptions.DDLTriggerDisable}, // uniform with SQL Compare
			{"DisableAndReenableDMLTriggers", SqlOptions.DisableTriggers} // add the SQLC version
		};

	/// <summary>
	/// Fallback used when no existing options are given: no mapping or comparison options, but
	/// comment output is on.
	/// </summary>
	private static EngineDataCompareOptions InitialCompareOptions()
	{
		return new EngineDataCompareOptions(MappingOptions.None,
			ComparisonOptions.None, SqlOptions.OutputComments);
	}

	/// <summary>
	/// These flags are set as a side effect of ResolveOption during base.ResolveOptions, so they
	/// are only meaningful once that call has returned.
	/// </summary>
	private bool ignoreCase = false;
	private bool caseSensitiveObjectNames = false;

	public EngineDataCompareOptions ResolveCompareOptions(Parameters parms, EngineDataCompareOptions options)
	{
		// The base resolver calls ResolveOption for each named option, so by the next line the
		// case flags have been set.
		EngineDataCompareOptions options1 = base.ResolveOptions(parms, () => (EngineDataCompareOptions)options.Clone(), InitialCompareOptions);

		//Case sensitivity
		//  if object name case sensitivity has not been specified as false, we enable it because we've been asked for case sensitivity
		//  unless explicity told not to because we've set --ignorecase
		bool hasExplicitCaseSensitivitySetting = (parms["casesensitive"] != null);
		// Object-name case sensitivity is on when CaseSensitiveObjectDefinition was given, or when
		// "casesensitive" was passed and IgnoreCase was not.
		bool needCaseSensitiveObjectNames = caseSensitiveObjectNames || (hasExplicitCaseSensitivitySetting && !ignoreCase);

		if (needCaseSensitiveObjectNames)
		{
			// The options are cloned before the mapping flag is set so the instance returned by
			// the base resolver is not changed.
			options1 = (EngineDataCompareOptions)options1.Clone();
			options1.MappingOptions |= MappingOptions.CaseSensitiveObjectName;
		}
		return options1;
	}

	protected override void ResolveOption(string name, ref EngineDataCompareOptions options)
	{
		if (name == "IgnoreCase")
		{
			ignoreCase = true;
		}
		else if (name == "CaseSensitiveObjectDefinition")
		{
			caseSensitiveObjectNames = true;
		}
		else if (name == "DoNotOutputCommentHeader") // uniform with DalbeBex
		{
			// Clears the OutputComments flag that the initial options and new projects turn on.
			options.SqlOptions &= ~SqlOptions.OutputComments;
		}
		else
		{
			SqlOptions sqlOption;
			// The synonym table is checked before the enum names, so the alternative names map
			// onto existing SqlOptions values. Lookups are case-insensitive.
			if (SqlOptionNames.TryGetValue(name, out sqlOption) || TryParse(name, out sqlOption))
			{
				options.SqlOptions |= sqlOption;
				Logger.Verbose(string.Format(ZalriLio.SQLDataCompare.CommandLine.Strings.UseSqlOptionLog, name));
				return;
			}
			// Option names are tried as SQL, then mapping, then comparison options; the first enum
			// that parses wins, so a name valid in two enums only sets the first.
			MappingOptions mappingOption;
			if (TryParse(name, out mappingOption))
			{
				options.MappingOptions |= mappingOption;
				Logger.Verbose(string.Format(ZalriLio.SQLDataCompare.CommandLine.Strings.UseMappingOptionLog, name));
				return;
			}
			ComparisonOptions comparisonOption;
			if (TryParse(name, out comparisonOption))
			{
				options.ComparisonOptions |= comparisonOption;
				Logger.Verbose(string.Format(ZalriLio.SQLDataCompare.CommandLine.Strings.UseComparisonOptionLog, name));
				return;
			}
			// An unrecognised option is only logged at debug level and does not stop the run.
			Logger.Debug(string.Format(ZalriLio.SQLDataCompare.CommandLine.Strings.UnrecognisedWarning, name));
		}
	}

}
