/*
 * Describes a script fragment to insert, plus caret positions for the insertion's start and end,
 * the resulting caret and the selection start.
 */
namespace ZalriLio.SqlPrompt.Metadata.CompletionFragment
{
    public interface ICompletionFragment
    {
       
        string ScriptFragment { get;}
        CaretPosition InsertionStartPosition { get; }
        CaretPosition InsertionEndPosition { get; }
        CaretPosition CaretPosition { get; }
        CaretPosition SelectionStart { get; }


    }
}
