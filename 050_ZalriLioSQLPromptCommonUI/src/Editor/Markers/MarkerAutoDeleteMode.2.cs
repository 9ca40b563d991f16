/*
 * Automatic marker deletion triggers, with NoAutoDelete last at value 3.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    public enum MarkerAutoDeleteMode
    {
        DeleteOnAnyEdit,
        DeleteOnMarkedSpanEdit,
        DeleteOnCaretChange,
        NoAutoDelete
    }
}
