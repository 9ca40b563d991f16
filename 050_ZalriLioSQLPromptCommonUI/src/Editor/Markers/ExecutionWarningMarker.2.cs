/*
 * Builds a warning marker from an execution-warning statement, using the statement's selection as
 * its area and a sentence describing the statement's effect as its tooltip; the marker is removed
 * when the caret changes.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    public class ExecutionWarningMarker : ITextMarker
    {
        public Selection Area { get; }

        public string Tooltip { get; }

        public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.DeleteOnCaretChange;
        public MarkerType MarkerType => MarkerType.Warning;
        /// <summary>
        /// The constructor always produces a non-empty tooltip, so this is always true.
        /// </summary>
        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        public ExecutionWarningMarker(IExecutionWarningStatement statement)
        {
            Area = statement.StatementSelection;
            string toolTip;
            // The statement type's name is lower-cased into the sentence; for example, a type
            // printing as Delete on table Orders gives "This statement will delete all rows in
            // Orders", and with no table name it gives "This statement will delete data".
            toolTip = "This statement will " + statement.StatementType.ToString().ToLower() + " ";
            if (string.IsNullOrEmpty(statement.TableName))
            {
                toolTip += "data";
            }
            else
            {
                toolTip += "all rows in " + statement.TableName;
            }
            Tooltip = toolTip;

        }
    }
}
