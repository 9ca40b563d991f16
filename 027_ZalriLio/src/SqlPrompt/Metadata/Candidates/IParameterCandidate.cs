using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    /// <summary>
    /// Defines a parameter candidate of a routine
    /// </summary>
    public interface IParameterCandidate : IDataType
    {
        /// <summary>
        /// Returns true if this parameter is an output parameter
        /// </summary>
        bool IsOutputParameter { get; }

        /// <summary>
        /// Returns parameter order
        /// </summary>
        int ParameterOrder { get; }

        /// <summary>
        /// Returns default value of the parameter. Returns null if not specified.
        /// </summary>
        string Default { get; }

        /// <summary>
        /// Returns the data type of the parameter
        /// </summary>
        IDataType DataType { get; }

        /// <summary>
        /// This parameter's data type's Length, e.g. -1 will mean "(max)"
        /// </summary>
        int Length { get; }

        /// <summary>
        /// True iff the data type is such that the length can be specified as e.g. "varchar(32)".
        /// </summary>
        bool Parametrizable { get; }
    }
}
