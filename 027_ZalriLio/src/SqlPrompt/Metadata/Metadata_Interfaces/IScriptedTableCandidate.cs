/*
 * Exposes the table type held inside a scripted table.
 */
namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    public interface IScriptedTableCandidate
    {
        ITableDataType InnerTable { get; }
    }
}
