/*
 * Carries out the comparison side of a command-line run. It holds the parsed parameters and the
 * allow-nothing-to-compare flag, and marks each difference selected by command-line rules, a
 * filter file or the project's filter. It then saves or prints the generated SQL and prints the
 * results. Each selection method tracks whether any non-identical difference was selected and,
 * unless the flag allows otherwise, stops the run with NothingToCompareException. File and access
 * failures are turned into FatalExecutionException after ExitCode.Value is set. The parameters
 * must be set before these methods run, since they all read them.
 */
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;
using System;
using System.IO;
using System.Linq;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Filter;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLToolsCommandLine;
using ZalriLio.Shared.Utils.IO;
using Difference=ZalriLio.DalbeBex.Engine.Difference;

internal partial class CompareExecutor : CompareSession
{
    /// <summary>
    /// Rule matching follows the project's case sensitivity: the matcher factory is told whether
    /// the comparison options include this flag.
    /// </summary>
    private static readonly ZalriLio.DalbeBex.Engine.Options RuleMatchingOption = ZalriLio.DalbeBex.Engine.Options.CaseSensitiveObjectDefinition;

    /// <summary>
    /// Created once per executor and reused by each SaveScriptFile call; the controller also passes
    /// it as the save task's second argument.
    /// </summary>
    readonly BlockSaver _blockSaver;
    private Parameters _parameters;
    /// <summary>
    /// When true, a run whose selection holds nothing to synchronize is not an error, and
    /// SelectFilteredDifferences also selects identical differences.
    /// </summary>
    private bool _allowNothingToCompare;

    /// <summary>
	/// Initializes a new instance of the CompareExecutor class.
	/// </summary>
    public CompareExecutor(ProjectTaskRunner parent) 
        : base(parent)
    {
        _blockSaver = new BlockSaver();
    }

    public Parameters GetParameters()
    {
        return _parameters;
    }

    public void SetParameters(Parameters parameters)
    {
        _parameters = parameters;
    }

    public bool GetAllowNothingToCompare()
    {
        return _allowNothingToCompare;
    }

    public void IsRunning(bool value)
    {
        _allowNothingToCompare = value;
    }

    public BlockSaver BlockSaver
    {
        get{ return _blockSaver;}
    }

    /// <summary>
    /// Sets the filter property on the project to the
    /// filter loaded from the filter parameter.
    /// </summary>
    public void LoadFilterFile()
    {
        Project.Filter = ZalriLio.DalbeBex.CommandLine.CommandProcessor.LoadDifferenceFilter((String)GetParameters()["filter"]);
    }

    /// <summary>
    /// Selects the differences according to the
    /// command line rules.
    /// </summary>
    public void SelectByRules()
    {
        ProgressPercentageTracker progressHelper = new ProgressPercentageTracker(this);
        // The rules are built from the parameters on each call, so they use the comparison options
        // that are current at selection time.
        GetParameters().InitRules(
            new DifferenceRuleFactory(),
            new DifferenceRuleMatcherFactory((Project.ComparisonOptions & RuleMatchingOption) != ZalriLio.DalbeBex.Engine.Options.None));
        RuleSet rules = GetParameters().Rules;

        progressHelper.Message = "Initialized rules";
        bool hasSelectedSomethingToSync = false;
        foreach (Difference difference in differences)
        {
            // A difference is selected only if all three checks pass. They are tested in order
            // with short-circuiting: first the difference itself, then its object type name, then
            // its name within that type. An object of type T named N is therefore checked against
            // "difference", then type "T", then object "T"/"N".
            difference.Selected = rules.ShouldInclude("difference", "difference", difference)
                                  && rules.ShouldInclude("type", "type", difference.DatabaseObjectType.ToString())
                                  && rules.ShouldInclude("object", difference.DatabaseObjectType.ToString(), difference.Name);
            // Identical differences may be selected, but they never count as something to
            // synchronize.
            if (difference.Selected && difference.Type != DifferenceType.Identical)
                hasSelectedSomethingToSync = true;
        }

        // The older engine's GenerateAndAssignSyncDetails came here (and below): this engine's
        // differences carry no sync details, and nothing reads any.

        progressHelper.CurrentValue = 100;

        // This is checked only after every difference has been visited, so all selections are
        // assigned before the run stops.
        if (!hasSelectedSomethingToSync && !GetAllowNothingToCompare())
        {
            RaiseNothingToCompareError();
        }
    }

    /// <summary>
    /// Selects the differences that the filter
    /// given in the filter parameter includes.
    /// </summary>
    public void SelectByFilter()
    {
        // The filter is loaded here rather than taken from Project.Filter, so this path does not
        // depend on LoadFilterFile having run.
        DifferenceFilter filter = ZalriLio.DalbeBex.CommandLine.CommandProcessor.LoadDifferenceFilter((String)GetParameters()["filter"]);

        bool hasSelectedSomethingToSync = false;

        // This code replays filter actions onto the difference set, and keeps track of
        // whether we are still without differences to synchronize
        foreach (Difference difference in differences)
        {
            difference.Selected = filter.DifferenceIncluded(difference);
            if (difference.Selected && difference.Type != DifferenceType.Identical)
            {
                hasSelectedSomethingToSync = true;
            }
        }

        //Throw exception if there is nothing to sync
        //and comparing nothing is not allowed
        if (!hasSelectedSomethingToSync && !GetAllowNothingToCompare())
        {
            RaiseNothingToCompareError();
        }

    }

    /// <summary>
    /// Summarizes the selections made on the
    /// differences that the project filter includes.
    /// </summary>
    public void SelectFilteredDifferences()
    {
        bool hasSelectedSomethingToSync = false;
        // This code replays object selections onto the difference set, and keeps track of
        // whether we are still without differences to synchronize
        foreach (Difference difference in differences.Where(d => Project.Filter.DifferenceIncluded(d)))
        {
            // Non-identical differences keep the selection replayed from the project. Identical
            // ones are switched on only when identical objects were asked for, and they never make
            // the run count as having something to synchronize.
            if (GetAllowNothingToCompare() && difference.Type == DifferenceType.Identical)
            {
                difference.Selected = true;
            }
            else if (difference.Selected && difference.Type != DifferenceType.Identical)
            {
                hasSelectedSomethingToSync = true;
            }
        }

        //Throw exception if there is nothing to sync
        //and comparing nothing is not allowed
        if (!hasSelectedSomethingToSync && !GetAllowNothingToCompare())
        {
            RaiseNothingToCompareError();
        }
    }

    private static void RaiseNothingToCompareError()
    {
        // The exit code is recorded before the exception propagates.
        ExitCode.Value = ExitCodes.EXIT_CODE_TOO_MANY_INCLUDES;
        throw new NothingToCompareException(ZalriLio.DalbeBex.CommandLine.Strings.LogDbIdentical);
    }

    public override void CreateSQLFromDependencies()
	{
        // Included differences are counted against the project filter before the base class
        // generates the SQL.
        CompareHelpers.CountIncludedDifferences(Project.Filter, differences);
		base.CreateSQLFromDependencies();
	}

    public void SaveScriptFile()
    {
		try
        {
            string scriptname = GetParameters()["scriptfile"] as string;
            if (scriptname != null)
			{

                // Case and surrounding spaces are ignored, so " StdOut " prints the execution
                // block to the console instead of writing a file.
                if (String.Compare(scriptname.ToLower().Trim(), "stdout") == 0)
                {
                    ExecutionBlockPrinter.PrintExecutionBlock(CurrentExecutionBlock);
                }
				else
				{
                    // An existing file, or a directory with that name, stops the run with
                    // EXIT_CODE_FILE_EXISTS unless file writes are forced.
                    if (System.IO.File.Exists(scriptname) || System.IO.Directory.Exists(scriptname))
					{
                        if (!ZalriLio.Shared.Utils.CommandLine.CommandLine.IsFileWriteForced)
						{
							ExitCode.Value = ExitCodes.EXIT_CODE_FILE_EXISTS;
                            throw new FatalExecutionException(string.Format(ZalriLio.SQLToolsCommandLine.Strings.ERR_SCRIPTFILEEXISTS, scriptname));
						} 
					}
                    _blockSaver.FileName = scriptname;
                    // The encoding comes from the syncScriptEncoding parameter; the resolver
                    // receives null when that parameter is absent.
                    _blockSaver.EncodingType = EncodingTypeResolver.ResolveEncodingType(GetParameters()["syncScriptEncoding"] as string);
                    _blockSaver.ExecutionBlock = CurrentExecutionBlock;    
                    _blockSaver.SaveToFile();

				}
			}
		} 
        catch (UnauthorizedAccessException e)
        {
			// Each failure while checking or writing the file maps to its own exit code. Access
			// denied gives CANNOT_SYNCHRONIZE, other I/O gives FILE_EXISTS, and an unsupported
			// path format gives INVALID_PATH_OR_FILENAME.
			ExitCode.Value = ExitCodes.EXIT_CODE_CANNOT_SYNCHRONIZE;
            throw new FatalExecutionException(string.Format(ZalriLio.SQLToolsCommandLine.Strings.ERR_ACCESSDENIED, GetParameters()["scriptfile"] as string, e.Message), e);
        } 
        catch (IOException e)
        {
			ExitCode.Value = ExitCodes.EXIT_CODE_FILE_EXISTS;
            throw new FatalExecutionException(e.Message, e);
        } 
        catch (NotSupportedException e)
        {
            ExitCode.Value = ExitCodes.EXIT_CODE_INVALID_PATH_OR_FILENAME;
            throw new FatalExecutionException(e.Message, e);
        }
	}

	public void ExecuteComparison()
	{
		DifferencePrinter printer = new DifferencePrinter(Project.ComparisonOptions);
		printer.PrintDifferences(Database1, Database2, differences, GetAllowNothingToCompare());
        printer.PrintDetails(Database1, Database2, differences);
        WriteReport();
	}

    private ReportFormat GetReportType(string outputFile)
    {
        string extension = Path.GetExtension(outputFile);
        ReportFormat type;

        // The extension sets the default: .htm or .html give Html, .xls gives Excel, and anything
        // else, including no extension, gives Xml. So "diff.HTML" is Html and "diff.txt" is Xml.
        switch (extension.ToUpper())
        {
            default:
                type = ReportFormat.Xml;
                break;
            case ".HTM":
            case ".HTML":
                type = ReportFormat.Html;
                break;
            case ".XLS":
                type = ReportFormat.Excel;
                break;
        }

        // An exact reporttype value of XML, Simple, Excel or Interactive overrides the extension,
        // so "diff.htm" with reporttype Excel yields Excel. Any other value, or none, keeps the
        // extension's choice.
        switch (GetParameters()["reporttype"] as string)
        {
            case "XML":
                type = ReportFormat.Xml;
                break;        
            case "Simple":
                type = ReportFormat.Html;
                break;        
            case "Excel":
                type = ReportFormat.Excel;
                break;        
            case "Interactive":
                type = ReportFormat.Interactive;
                break;        
            default:
                break;
        }

        return type;
    }

    public override void CheckFolderSynchronization()
    {
        try
        {
            // Any exception from the check is ignored when force is given; without force the run
            // stops with the read-only scripts error.
            ScriptSynchronizationActions.Check();
        }
        catch
        {
            if (GetParameters()["force"] == null)
            {
                ExitCode.Value = ExitCodes.EXIT_CODE_CANNOT_SYNCHRONIZE;
                throw new FatalExecutionException(ZalriLio.DalbeBex.CommandLine.Strings.ErrReadOnlyScripts);
            }
        }
    }

	public override void SynchroniseScripts()
	{
		try
		{
			base.SynchroniseScripts();
		}
		catch (UnauthorizedAccessException e)
		{
			ExitCode.Value = ExitCodes.EXIT_CODE_CANNOT_SYNCHRONIZE;
            // The message names the member that was denied access, through TargetSite, together
            // with the exception text.
            throw new FatalExecutionException(String.Format(ZalriLio.SQLToolsCommandLine.Strings.ERR_ACCESSDENIED, e.TargetSite, e.Message), e);
        }
	}
    protected override internal void DoRegisterDatabaseForCompare(Database database, FolderDataSource dataSource)
    {
        try
        {
            base.DoRegisterDatabaseForCompare(database, dataSource);

            // Parser messages from reading the scripts folder are checked against the parameters
            // only after registration succeeds.
            ZalriLio.SQLToolsCommandLine.CommandProcessor.CheckParserMessages(GetParameters(), dataSource.Path, database.ParserMessages);
        }
        catch (UnauthorizedAccessException e)
        {
            ExitCode.Value = ExitCodes.EXIT_CODE_CANNOT_SYNCHRONIZE;
            throw new FatalExecutionException(String.Format(ZalriLio.SQLToolsCommandLine.Strings.ERR_ACCESSDENIED, e.TargetSite, e.Message), e);
        }

    }

    protected override internal void DoRegisterDatabaseForCompare(Database database, SnapshotSource dataSource)
    {
        try
        {
            base.DoRegisterDatabaseForCompare(database, dataSource);
        }
        catch (FileNotFoundException e)
        {
            // FileNotFoundException must be caught before IOException, which it derives from, or
            // the compiler rejects the later clause. A missing snapshot gets its own message.
            ExitCode.Value = ExitCodes.EXIT_CODE_FILE_EXISTS;
            throw new FatalExecutionException(String.Format(ZalriLio.DalbeBex.CommandLine.Strings.ErrSnapshotNotExist, dataSource.FileName, e.Message), e);
        }
        catch (IOException e)
        {
            ExitCode.Value = ExitCodes.EXIT_CODE_FILE_EXISTS;
            throw new FatalExecutionException(String.Format(ZalriLio.DalbeBex.CommandLine.Strings.ErrCannotLoadSnapshot, dataSource.FileName, e.Message), e);
        }
        catch (UnauthorizedAccessException e)
        {
            ExitCode.Value = ExitCodes.EXIT_CODE_CANNOT_SYNCHRONIZE;
            throw new FatalExecutionException(String.Format(ZalriLio.SQLToolsCommandLine.Strings.ERR_ACCESSDENIED, e.TargetSite, e.Message), e);
        }
    }
}
