/*
 * Groups on/off switches for format actions as settable bools. The one non-bool setting is
 * ColumnAliasBehaviour, of type NormaliseColumnAliasBehaviour.
 */
namespace ZalriLio.SqlPrompt.Metadata.Options
{
    public interface IFormatActions
    {
        bool FormatActionLayout { get; set; }
        bool FormatActionApplyCasing { get; set; }
        bool FormatActionInsertSemicolons { get; set; }
        bool FormatActionExpandWildCards { get; set; }
        bool FormatActionNUnicodeStrings { get; set; }
        bool FormatActionQualifyObjectNames { get; set; }
        bool FormatActionRemoveSquareBrackets { get; set; }
        bool FormatActionAddRemoveAsFromTableAlias { get; set; }
        bool FormatActionNormaliseColumnAlias { get; set; }
        NormaliseColumnAliasBehaviour ColumnAliasBehaviour { get; set; }
    }
}
