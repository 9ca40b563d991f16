/*
 * A scalar parameter whose Default is the string given at construction, which may be null, instead
 * of one derived from the data type.
 */
namespace ZalriLio.SqlPrompt.Metadata.Candidates.Parameters
{
    using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

    public class ScalarParameterCandidateWithDefault : ScalarParameterCandidate
    {
        public override string Default { get; }

        public ScalarParameterCandidateWithDefault(string name, IDataType datatype, IParameterHolder owner, bool isOutput, IScalarDataTypeSize scalarDataTypeSize, int colOrder, string defaultValue)
            : base(name, datatype, owner, isOutput, scalarDataTypeSize, colOrder)
        {
            this.Default = defaultValue;
        }
    }
}
