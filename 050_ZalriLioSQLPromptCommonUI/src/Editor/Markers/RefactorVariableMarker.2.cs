/*
 * Turns an unused-variable analysis result into an editor warning. The area is read through from
 * the wrapped marker on each access, and the tooltip is fixed once at construction from the
 * wrapped marker's unused type. The marker is never deleted automatically.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Refactor;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    class RefactorVariableMarker : ITextMarker
    {
        readonly UnusedVariableMarker _marker;

        /// <summary>
        /// Reads the wrapped marker's Area on every access instead of storing its own, so it
        /// follows whatever that marker returns.
        /// </summary>
        public Selection Area => _marker.Area;
        public string Tooltip { get; private set; }
        public MarkerAutoDeleteMode AutoDeleteMode => MarkerAutoDeleteMode.NoAutoDelete;
        public MarkerType MarkerType => MarkerType.Warning;
        /// <summary>
        /// CalculateMessage returns a non-empty message for every type, so this is always true.
        /// </summary>
        public bool ShouldSuppressObjectDefinition => !string.IsNullOrEmpty(Tooltip);

        public RefactorVariableMarker(UnusedVariableMarker marker)
        {
            _marker = marker;
            Tooltip = CalculateMessage(marker.Type);
        }

        /// <summary>
        /// Maps each unused type to a fixed message; any value not listed shares the final message
        /// through default.
        /// </summary>
        static string CalculateMessage(UnusedVariableMarker.UnusedType type)
        {
            switch (type)
            {
                case UnusedVariableMarker.UnusedType.UnusedParameter:
                    return $"The value passed into this parameter is never used";

                case UnusedVariableMarker.UnusedType.UnusedDeclaration:
                    return $"The value assigned here is never used";

                case UnusedVariableMarker.UnusedType.UsedBeforeAssigned:
                    return $"The variable declared here is used before it has a value assigned to it";

                case UnusedVariableMarker.UnusedType.NeverUsed:
                    return $"This variable is assigned to, but none of the assigned values are ever used";

                // UsedButNeverAssigned has no message of its own and falls through to the same
                // text as default.
                case UnusedVariableMarker.UnusedType.UsedButNeverAssigned:
                default:
                    return $"This variable is declared, but never used";
            }
        }
    }
}
