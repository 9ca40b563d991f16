using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    /// <summary>
    /// A scalar or table-valued function; its parameters are prompted for as they are typed.
    /// </summary>
    public interface IFunctionCandidate : IDbObject, IParameterHolder
    {
    }
}
