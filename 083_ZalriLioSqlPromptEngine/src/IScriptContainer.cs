/*
 * Holds a script whose text can be read, written out, cleared, or edited by insert, remove and
 * replace calls, each given the caret position to leave afterwards and a flag marking automated
 * edits. Line, column and ordinal index bases are settable properties, and a script provider with
 * a starting caret is attached through SetSqlScriptProvider.
 */
using System.IO;
using ZalriLio.SqlPrompt.Engine.Script;

namespace ZalriLio.SqlPrompt.Engine
{
    public interface IScriptContainer
    {
        int LineIndexBase { get; set; }

        int ColumnIndexBase { get; set; }

        int OrdinalIndexBase { get; set; }

        CaretPosition CaretPosition { get; set; }

        void SetSqlScriptProvider(IScriptProvider provider, CaretPosition caretPosition);

        void InsertIntoScript(string fragment, CaretPosition insertionPosition, CaretPosition caretPosition,
                              bool isAutomatedEdit);

        void RemoveFromScript(CaretPosition startPosition, CaretPosition endPosition, CaretPosition caretPosition,
                              bool isAutomatedEdit);

        void ReplaceInScript(string fragment, CaretPosition startInsertionPosition,
                             CaretPosition endInsertionPosition, CaretPosition caretPosition, bool isAutomatedEdit);

        void ClearScript();
        TextReader GetReader();
        void WriteOutScript(TextWriter writer);
    }
}
