/*
 * Carries out a command-line data comparison: the executor applies command-line include rules to
 * the table selection, filters keys and columns, compares, and writes the synchronization script.
 * TableDifferenceItem formats one table's row counts for the summary. PrepareComparison must run
 * before ContainsViewName or RuleSet are used, because it builds the view set and the rules.
 * Command-line selection decisions are appended as select or deselect events to the project's
 * table actions and then replayed together with the stored ones. A run stops with an exit code and
 * a NothingToCompareException when nothing is selected or no visible differences remain, unless it
 * is suppressed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.IO;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLDataCompare.CommandLine;
using ZalriLio.SQLDataCompare.Engine;
using static ZalriLio.SQLDataCompare.Engine.ResultsStore.Row;
using ZalriLio.SQLToolsCommandLine;
using CommandProcessor = ZalriLio.SQLDataCompare.CommandLine.CommandProcessor;
using SynchronizationDirection = ZalriLio.Compare.CommonUI.Shared.Model.SynchronizationDirection;
using MappingOptions = ZalriLio.SQLDataCompare.Engine.MappingOptions;
using SelectTableEvent = ZalriLio.SQLDataCompare.Engine.SelectTableEvent;
using SelectTableEventAction = ZalriLio.SQLDataCompare.Engine.SelectTableEventAction;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;
using Project = ZalriLio.DalbeBex.Engine.Project;

// Holds a single table difference for the summary output
internal sealed class TableDifferenceItem : IDifference
{
    private readonly TableDifference Difference_;
    private readonly IColumnWidths ColumnWidths;
    private readonly CommandProcessor Parent;

    public TableDifferenceItem(CommandProcessor parent, TableDifference diff, IColumnWidths columnWidths)
    {
        Parent = parent;
        Difference_ = diff;
        ColumnWidths = columnWidths;
    }

    public TableDifference Difference
    {
        get { return Difference_; }
    }

    public string ObjectTypeName
    {
        get 
        {
            // ObjectTypeName is "View" when the parent reports the difference's name as selected,
            // and "Table" otherwise.
            if (Parent.IsObjectSelected(Difference_.Name))
            {
                return "View";
            }
            else
            {
                return "Table";
            }
        }
    }

    public string DifferenceName
    {
        get { return Difference_.Name; }
    }

    public IDatabaseObject Obj1
    {
        get
        {
            // A difference without a table mapping yields null for both sides.
            if (Difference_.TableMapping != null)
            {
                return Difference_.TableMapping.Obj1;
            }
            return null;
        }
    }

    public IDatabaseObject Obj2
    {
        get
        {
            if (Difference_.TableMapping != null)
            {
                return Difference_.TableMapping.Obj2;
            }
            return null;
        }
    }

    public String[] DifferenceSummaryLines
    {
        get
        {
            List<String> lines = new List<string>(4);
            // Each row kind adds a line only when its count is positive and all bits of its
            // session setting are set, so the result holds zero to four lines.
            if (Difference_.DifferencesSummary.DifferenceCount(RowType.Same) > 0 && Supported(SessionSettings.IncludeIdenticalRecords))
            {
                String arrows = "==  ";
                String before = arrows;
                // With RecordsCount 10 and 42 identical rows, "42" is padded to width 8 and
                // followed by two spaces and the marker pair, giving six spaces, "42", then "  ==
                // ==  ". RecordsCount must be at least 2, or PadLeft receives a negative width.
                lines.Add((Difference_.DifferencesSummary.DifferenceCount(RowType.Same).ToString().PadLeft(ColumnWidths.RecordsCount - 2, ' ') + "  ") + arrows + before);
            }
            if (Difference_.DifferencesSummary.DifferenceCount(RowType.Different) > 0 && Supported(SessionSettings.IncludeDifferentRecords))
            {
                String arrows = "<>  ";
                String before = arrows;
                lines.Add((Difference_.DifferencesSummary.DifferenceCount(RowType.Different).ToString().PadLeft(ColumnWidths.RecordsCount - 2, ' ') + "  ") + arrows + before);
            }
            if (Difference_.DifferencesSummary.DifferenceCount(RowType.In1) > 0 && Supported(SessionSettings.IncludeRecordsInOne))
            {
                // Rows only in the first source put the marker in the first column and blanks in
                // the second; rows only in the second source do the reverse.
                String arrows = ">>  ";
                String before = "    ";
                lines.Add((Difference_.DifferencesSummary.DifferenceCount(RowType.In1).ToString().PadLeft(ColumnWidths.RecordsCount - 2, ' ') + "  ") + arrows + before);
            }
            if (Difference_.DifferencesSummary.DifferenceCount(RowType.In2) > 0 && Supported(SessionSettings.IncludeRecordsInTwo))
            {
                String arrows = "    ";
                String before = "<<  ";
                lines.Add((Difference_.DifferencesSummary.DifferenceCount(RowType.In2).ToString().PadLeft(ColumnWidths.RecordsCount - 2, ' ') + "  ") + arrows + before);
            }
            return lines.ToArray();
        }
    }

    private Boolean Supported(SessionSettings settings)
    {
        // Every bit of the given flag must be set in the project's session settings.
        return (Parent.Project.SessionSettings & settings) == settings;
    }
}

internal class DataCompareExecutor : DataCompareController
{
    /// <summary>
    /// Holds the names of mapped objects whose chosen side is not a Table. DetermineNamesOfViews
    /// fills it, so PrepareComparison must run before ContainsViewName is called.
    /// </summary>
    private Set<string> views;
    RuleSet rules;
    private Parameters _commandSwitches;

    /// <summary>
    /// Backs IsSuppressed, which CommandProcessor2 exposes as Forced; when it is true, the
    /// nothing-to-compare and identical-database stops are skipped.
    /// </summary>
    private bool _showProject;

    /// <summary>
    /// One saver serves the whole run: WriteExecutionBlockToFile sets its block, file name and
    /// encoding before saving, and CommandProcessor2 uses it to cancel the save task.
    /// </summary>
    private readonly BlockSaver blockSaver = new BlockSaver();

    public DataCompareExecutor(ControllerBase parent) : base(parent)
    {
    }

    private CommandProcessor2 Controller
    {
        get { return (CommandProcessor2)projectContext; }
    }

    public RuleSet RuleSet
    {
        get { return rules; }
        private set { rules = value; }
    }

    public Parameters Parameters
    {
        get { return _commandSwitches; }
    }

    public void SetParameters(Parameters parameters)
    {
        _commandSwitches = parameters;
    }

    public bool IsSuppressed
    {
        get { return _showProject; }
        set { _showProject = value; }
    }

    internal BlockSaver BlockSaver
    {
        get { return blockSaver; }
    }

    internal bool ContainsViewName(string tableName)
    {
        return views.Contains(tableName);
    }

    private static bool HasAnyNonIgnoredTables(IEnumerable<Mapping<ViewTableSuperClass>> schemaMappings)
    {
        // A mapping counts only if it is included and has at least one field mapping.
        return schemaMappings.Any(IncludedViaCommandLine);
    }

    private void DetermineNamesOfViews()
    {
        views = new Set<string>();
        // Only TableMapping entries are examined; any other mapping never enters the set.
        foreach (Mapping<ViewTableSuperClass> thisMapping in TableMappings)
        {
            TableMapping mapping = thisMapping as TableMapping;
            if (mapping != null)
            {
                // The side picked by the synchronization direction decides whether a mapping
                // counts as a view (the older Right2Left names the comparison's first side: Forwards).
                ViewTableSuperClass superClass =
                    (projectContext.Project.Direction == SynchronizationDirection.Forwards) ? mapping.Obj1 : mapping.Obj2;
                if (superClass != null)
                {
                    // Anything on the chosen side that is not a Table is recorded as a view, while
                    // a missing side is skipped.
                    Table table = superClass as Table;
                    if (table == null)
                    {
                        views.AddIfNotExists(superClass.FullyQualifiedName);
                        Logger.Debug(string.Format("{0} is a view.", superClass.FullyQualifiedName));
                    }
                    else
                    {
                        Logger.Debug(string.Format("{0} is  a Table.", superClass.FullyQualifiedName));
                    }

                }
            }
        }
    }

    public void PrepareComparison()
    {
        // Views are found first, so the set is ready for any later ContainsViewName call.
        DetermineNamesOfViews();

        // This is true only when the TablesToViews bit is set in the project's mapping options.
        // The same flag goes to the rule matcher factory and to both filters.
        bool mapTablesToViews = ((Project.DCOptions.MappingOptions & MappingOptions.TablesToViews) == MappingOptions.TablesToViews);
        IRuleFactory rcf = new DifferenceTypeRuleFactory();
        IRuleMatcherFactory rmf = new DBObjectTypeRuleMatcherFactory(mapTablesToViews);
        Parameters.InitRules(rcf, rmf);

        // Rules is read only after InitRules has been given the two factories.
        RuleSet = Parameters.Rules;

        ComparisonKeysFilter.ApplyComparisonKeys(this, mapTablesToViews);
        ColumnFilterTask.Run(this, mapTablesToViews);
    }

    public void EnsureSomethingToCompare()
    {
        if (!(HasAnyNonIgnoredTables(TableMappings)) &&
            !(_showProject))
        {
            // The exit code is set before the throw, so the failure reports NothingToCompare.
            ExitCode.Value = ExitCodes.NothingToCompare;
            throw new NothingToCompareException(ZalriLio.SQLDataCompare.CommandLine.Strings.NothingToCompareWarning);
        }
    }

    private static bool IncludedViaCommandLine(Mapping<ViewTableSuperClass> mapping)
    {
        // The cast assumes every mapping passed in is a TableMapping, and a mapping with no field
        // mappings is treated as ignored.
        return mapping.Include && ((TableMapping) mapping).FieldMappings.Count > 0;
    }

    public override void ApplyUserActions()
    {
        // Command-line decisions are appended to DataSelectTableActions first, so the replay below
        // sees them along with the stored actions.
        ApplyServerLevelIgnoreRules(); 
        // Mappings is copied to a local because a property cannot be passed by ref; the replayed
        // result is assigned back afterwards.
        SchemaMappings schemaMappings = this.Mappings; 

        this.UserActionWarnings = DataCompareUserActions.ReplayUserActions(projectContext.Project.DataSelectTableActions, projectContext.Project.DataSource1, projectContext.Project.DataSource2, ref schemaMappings);
        this.Mappings = schemaMappings;
    }

    /// <summary>
    /// applies the command line include rules to the table selection
    /// </summary>
    void ApplyServerLevelIgnoreRules()
    {
        // calculate the selected / unselected tables by replaying the gui session in this session
        List<string> selectedTables = GetSelectedTableNames();

        foreach (Mapping<ViewTableSuperClass> tableMapping in TableMappings)
        {
            // The object type comes from whichever side exists, so at least one side must be
            // present.
            ViewTableSuperClass typeSource = tableMapping.Obj1 ?? tableMapping.Obj2;
            string dbObjectType = typeSource.ObjectType.ToString();

            string name = AsName(tableMapping);
            bool tableNameIsInSelection = selectedTables.Contains(name);

            // Only mappings that the earlier replay did not leave deselected get a new decision; a
            // name that is already deselected keeps that state.
            if (!tableNameIsInSelection)
            {
                // This defaults to true and changes only for an unsaved project whose source side,
                // picked by direction, is a Table with a script source. In that case it reflects
                // whether the table has a data file.
                bool sourceScriptExists = true;

                if (string.IsNullOrEmpty(Project.FileName))
                {
                    Database sourceDatabase = (Project.Direction == SynchronizationDirection.Forwards) ? FirstDatabase : SecondDatabase;
                    ViewTableSuperClass source = (Project.Direction == SynchronizationDirection.Forwards) ? tableMapping.Obj1 : tableMapping.Obj2;

                    // If the source database for this object is a folder datasource, and the scripts for this project have not been created..
                    if (sourceDatabase != null && source != null && ((source is Table) && source.ScriptSource != null))
                    {
                        // .. then check if the table has a data file, as that's the script that would normally be produced.
                        sourceScriptExists = sourceDatabase.DbInfo.TableHasDataFile((Table) source);
                    }
                }

                // An absent side counts as not included. Either side passing the object rule is
                // enough, but the type rule must also pass.
                bool leftObjectIsIncluded = tableMapping.Obj1 != null && Controller.ShouldInclude(sourceScriptExists, "object", dbObjectType, tableMapping.Obj1.FullyQualifiedName);
                bool rightObjectIsIncluded = tableMapping.Obj2 != null && Controller.ShouldInclude(sourceScriptExists, "object", dbObjectType, tableMapping.Obj2.FullyQualifiedName);
                // the object must be included and its type selected
                if ((leftObjectIsIncluded || rightObjectIsIncluded) && Controller.ShouldInclude("type", "type", dbObjectType))
                {
                    // Each decision is recorded as an event keyed by the "first:second" name from
                    // AsName.
                    Project.DataSelectTableActions.Add(new SelectTableEvent(SelectTableEventAction.SelectItem, name));
                }
                else
                {
                    Project.DataSelectTableActions.Add(new SelectTableEvent(SelectTableEventAction.DeselectItem, name));
                }
            }
        }
    }

    private string AsName(Mapping<ViewTableSuperClass> tableMapping)
    {
        // A missing side becomes the text "null", so a table found only in the first source with
        // name X gives "X:null".
        string name = ((tableMapping.Obj1 == null) ? "null" : (tableMapping.Obj1).FullyQualifiedName) + ":" +
                      ((tableMapping.Obj2 == null) ? "null" : (tableMapping.Obj2).FullyQualifiedName);
        return name;
    }

    private List<string> GetSelectedTableNames()
    {
        // The list collects the names that the replayed actions leave deselected; with no project
        // or no actions it stays empty.
        List<string> selectedTables = new List<string>();
        if (Project == null || Project.DataSelectTableActions == null) return selectedTables;

        // replay table selection
        foreach (var action in Project.DataSelectTableActions) {
            string selectedTable = action.data as string;
            // DeselectItem adds a name, SelectItem removes its first occurrence and SelectAll
            // empties the list; any other action is ignored.
            switch (action.action)
            {
                case SelectTableEventAction.DeselectItem:
                    if (selectedTable != null)
                        selectedTables.Add(selectedTable);
                    break;
                case SelectTableEventAction.SelectItem:
                    if (selectedTable != null)
                        selectedTables.Remove(selectedTable);
                    break;
                case SelectTableEventAction.SelectAll:
                    selectedTables.Clear();
                    break;
                // DeselectAll rebuilds the selection from every current mapping.
                case SelectTableEventAction.DeselectAll:
                    selectedTables.Clear();
                    foreach (Mapping<ViewTableSuperClass> tableMapping in TableMappings)
                    {
                        string name = AsName(tableMapping);
                        selectedTables.Add(name);
                    }
                    break;
            }
        }
        return selectedTables;
    }

    private void WriteExecutionBlockToFile(string fileName, ExecutionBlock block)
    {
        if (fileName != null)
        {
            try
            {
                // The name "stdout", in any letter case and with surrounding spaces, prints the
                // block to the console instead of a file.
                if (fileName.Trim().ToLower() == "stdout")
                {
                    ExecutionBlockPrinter.PrintExecutionBlock(block);
                }
                else
                {
                    // An existing file or directory at the path is rejected with OutputFileExists,
                    // unless file writes are forced on the command line.
                    if ((File.Exists(fileName) || Directory.Exists(fileName)) && !ZalriLio.Shared.Utils.CommandLine.CommandLine.IsFileWriteForced)
                    {
                        FatalExecutionExceptionHelper.Throw(ExitCodes.OutputFileExists, ZalriLio.SQLToolsCommandLine.Strings.ERR_SCRIPTFILEEXISTS, fileName);
                    }
                    else
                    {
                        BlockSaver.ExecutionBlock = block;
                        BlockSaver.FileName = fileName;
                        // The encoding comes from the optional "syncScriptEncoding" parameter,
                        // read as a string.
                        BlockSaver.EncodingType = EncodingTypeResolver.ResolveEncodingType(
                            Parameters["syncScriptEncoding"] as string);
                        BlockSaver.SaveToFile();
                    }
                }
            }
            catch (UnauthorizedAccessException unauth)
            {
                // Access errors report the "scriptfile" value and the system message. Other IO
                // errors map to OutputFileExists, and unsupported path formats map to
                // InvalidPathSyntax.
                FatalExecutionExceptionHelper.Throw(ExitCodes.OutputFileDenied, unauth, ZalriLio.SQLToolsCommandLine.Strings.ERR_ACCESSDENIED, Parameters["scriptfile"], unauth.Message);
            }
            catch (IOException io)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.OutputFileExists, io);
            }
            catch (NotSupportedException notSupported)
            {
                FatalExecutionExceptionHelper.Throw(ExitCodes.InvalidPathSyntax, notSupported);
            }
        }
    }

    // Write the synchronization script to the script file, or to the console for "stdout"
    public void ActiveMessages()
    {
        // Without a string "scriptfile" parameter, nothing is written.
        String fileName = Parameters["scriptfile"] as String;
        if (fileName != null)
        {
            WriteExecutionBlockToFile(fileName, Controller.SynchronizationScript);
        }
    }

    protected override void DoRegisterDatabaseForDataCompare(Database database, IDataSource dataSource)
    {
        base.DoRegisterDatabaseForDataCompare(database, dataSource);

        // Only folder data sources have their parser messages checked, using the folder path and
        // the command-line parameters.
        FolderDataSource fds = dataSource as FolderDataSource;
        if (fds != null)
        {
            ZalriLio.SQLToolsCommandLine.CommandProcessor.CheckParserMessages(Parameters, fds.Path, database.ParserMessages);
        }
    }

    public override void DoCompareDatabases()
    {
        base.DoCompareDatabases();

        // A table needs synching when its mapping is included and the session flags count at least
        // one different, first-only or second-only row. Identical rows never count, so a run with
        // only identical rows ends as IdenticalDatabases.
        bool anythingChanged = Session.TableDifferences.Any(TableDifferenceNeedsSynching);
        // Stops with IdenticalDatabases when no included table has a visible difference, unless the
        // run is forced.
        if (anythingChanged == false && _showProject == false)
        {
            ExitCode.Value = (ExitCodes)CustomExitCodes.IdenticalDatabases;
            throw new NothingToCompareException(ZalriLio.SQLDataCompare.CommandLine.Strings.DatabasesIdenticalLog);
        }
    }

    private int CountVisibleDifferencesInDifference(TableDifference diff)
    {
        int count = 0;
        // Each row kind is counted only when its session flag is set. For example, with only
        // IncludeRecordsInOne set and counts of 3 different, 2 first-only and 5 second-only rows,
        // the result is 2.
        if ((Controller.Project.SessionSettings & SessionSettings.IncludeDifferentRecords) > 0)
        {
            count += diff.DifferencesSummary.DifferenceCount(RowType.Different);
        }
        if ((Controller.Project.SessionSettings & SessionSettings.IncludeRecordsInOne) > 0)
        {
            count += diff.DifferencesSummary.DifferenceCount(RowType.In1);
        }
        if ((Controller.Project.SessionSettings & SessionSettings.IncludeRecordsInTwo) > 0)
        {
            count += diff.DifferencesSummary.DifferenceCount(RowType.In2);
        }
        return count;
    }

    // Determines whether a TableDifference is included and has differences that should be synched
    private bool TableDifferenceNeedsSynching(TableDifference diff)
    {
        return diff.TableMapping.Include && CountVisibleDifferencesInDifference(diff) > 0;
    }

    internal void SetMaxTransactionBytes(int value)
    {
        // Passes the limit on to the SQL provider's MaxByteSizeOfTransactions.
        sqlProvider.MaxByteSizeOfTransactions = value;
    }
}
