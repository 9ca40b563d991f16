/*
 * Warning marker built from an execution warning statement: it covers the statement's selection,
 * and its tooltip says what the statement will do.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers;

// 027 also has an older CommonUI.Editor.Selection, which this namespace would find first.
using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

public class ExecutionWarningMarker : ITextMarker
{
    public Selection Area { get; }
    public string Tooltip { get; }
    public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.DeleteOnCaretChange;

    public MarkerType MarkerType => MarkerType.Warning;

    /// <summary>
    /// Always true here, because the constructor always builds a non-empty tooltip.
    /// </summary>
    public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

    public ExecutionWarningMarker(IExecutionWarningStatement statement)
    {
        Area = statement.StatementSelection;
        // If StatementType prints as Delete and TableName is Orders, the text becomes "This
        // statement will delete all rows in Orders"; with no table name it ends in "data" instead.
        string tooltip = $"This statement will {statement.StatementType.ToString().ToLower()} ";
        if (string.IsNullOrEmpty(statement.TableName))
            tooltip += "data";
        else
            tooltip += $"all rows in {statement.TableName}";
        Tooltip = tooltip;
    }
}
