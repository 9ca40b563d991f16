/*
 * When, if ever, a text marker is removed automatically.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers {
    public enum MarkerAutoDeleteMode {
        DeleteOnAnyEdit,
        DeleteOnMarkedSpanEdit,
        DeleteOnCaretChange,
        NoAutoDelete
    }
}
