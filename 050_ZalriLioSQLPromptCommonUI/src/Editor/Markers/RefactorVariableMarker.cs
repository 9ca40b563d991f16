/*
 * Wraps an unused-variable finding as a warning marker. It takes its area from the finding and
 * turns the finding's kind into a tooltip message. Edits never delete it automatically.
 */
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Engine.Refactor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    // 027 also has an older CommonUI.Editor.Selection, which this namespace would find first.
    using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

    internal class RefactorVariableMarker : ITextMarker
    {
        private readonly UnusedVariableMarker _marker;

        /// <summary>
        /// Read from the wrapped finding on each access rather than copied at construction.
        /// </summary>
        public Selection Area => _marker.Area;

        public string Tooltip { get; private set; }

        public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.NoAutoDelete;

        public MarkerType MarkerType => MarkerType.Warning;

        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        public RefactorVariableMarker(UnusedVariableMarker marker)
        {
            _marker = marker;
            // Worked out once here, so the message is always non-empty and
            // ShouldSuppressObjectDefinition is always true.
            Tooltip = CalculateMessage(marker.Type);
        }

        private static string CalculateMessage(UnusedVariableMarker.UnusedType type)
        {
            // Kinds not listed fall back to the same text as NeverRead.
            return type switch
                   {
                       UnusedVariableMarker.UnusedType.ParameterNeverRead     => "The value passed into this parameter is never used",
                       UnusedVariableMarker.UnusedType.AssignmentNeverRead    => "The value assigned here is never used",
                       UnusedVariableMarker.UnusedType.AssignedBeforeValueSet => "The variable declared here is used before it has a value assigned to it",
                       UnusedVariableMarker.UnusedType.AllAssignmentsNeverRead => "This variable is assigned to, but none of the assigned values are ever used",
                       UnusedVariableMarker.UnusedType.NeverRead              => "This variable is declared, but never used",
                       _                                                      => "This variable is declared, but never used"
                   };
        }
    }
}
