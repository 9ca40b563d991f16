/*
 * Numbers sixteen editor commands from 1 to 16 with no gaps. Because every value is explicit,
 * reordering the members keeps each name's number. No member has the value 0, so
 * default(EnvironmentSpecificCommandNames) matches no name.
 */
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata.Commands
{
    [DoNotObfuscateType]
    public enum EnvironmentSpecificCommandNames
    {
        FindInvalidObjects = 1,
        SmartRename = 2,
        SplitTable = 3,
        SelectInObjectExplorer = 4,
        SelectSynonymInObjectExplorer = 5,
        ExecuteCurrentStatement = 6,
        ExecuteCurrentBatch = 7,
        ExecuteToCursor = 8,
        RenameScriptedObject = 9,
        CloseAllUnmodifiedTabs = 10,
        ScriptAsAlter = 11,
        ScriptResultsAsInsert = 12,
        CopyAsInClause = 13,
        OpenInExcel = 14,
        ShowTabHistory = 15,
        ShowOpenTabs = 16
    }
}
