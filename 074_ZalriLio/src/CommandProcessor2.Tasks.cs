using ZalriLio.Shared.Utils.ProgressTasks;

/// <summary>
/// The command line's own choices of CommandProcessor2's tasks, written from the switches they
/// read: the target is synchronized only when /synchronize asks (or /makescripts, whose new
/// folder takes the data), /export names the folder the exporter writes into, and the tables
/// the /include and /exclude rules select.
/// </summary>
internal partial class CommandProcessor2
{
    /// <summary>
    /// Whether the rules keep the object. The user's actions are first replayed with the mappings,
    /// before the comparison builds the rules (PrepareComparison): until then every table is kept.
    /// </summary>
    internal bool ShouldInclude(bool isIncludedInProject, string targetType, string target, params object[] targetValue)
    {
        return RuleSet == null || RuleSet.ShouldInclude(isIncludedInProject, targetType, target, targetValue);
    }

    internal bool ShouldInclude(string targetType, string target, params object[] targetValue)
    {
        return RuleSet == null || RuleSet.ShouldInclude(targetType, target, targetValue);
    }

    public override void AddTasks(int tasks)
    {
        if (Parameters["synchronize"] == null && Parameters["makescripts"] == null)
            tasks &= ~128;
        base.AddTasks(tasks);
    }

    protected override ProgressTask AddExportDataTask()
    {
        Exporter.SetOutputFolder(Parameters["export"] as string);
        Exporter.SetAllowOverwrite(ZalriLio.Shared.Utils.CommandLine.CommandLine.IsFileWriteForced);
        Exporter.SetSessionSettings(Project.SessionSettings);
        return base.AddExportDataTask();
    }
}
