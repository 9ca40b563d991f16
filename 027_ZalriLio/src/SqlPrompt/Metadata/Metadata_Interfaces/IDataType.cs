/*
 * Gives a data type a name through TypeName; both ITableDataType and IScalarDataType extend it.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    public interface IDataType
    {
        string TypeName { get; }
    }
}
