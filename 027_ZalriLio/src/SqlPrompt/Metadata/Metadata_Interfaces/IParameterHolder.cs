using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    /// <summary>
    /// An object which can contain parameters; this could be a stored procedure, function, database or server.
    /// </summary>
    public interface IParameterHolder
    {
        /// <summary>
        /// Order of the list is the order in which parameters were added.
        /// </summary>
        IList<IParameterCandidate> Parameters { get;}
        void AddParameter(IParameterCandidate candidate);
    }
}
