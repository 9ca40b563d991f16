/*
 * A scalar parameter that returns a given sequence of candidates as ParameterCandidates, in place
 * of the empty sequence from the base class.
 */
namespace ZalriLio.SqlPrompt.Metadata.Candidates.Parameters
{
    using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
    using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
    using System.Collections.Generic;

    public class ScalarParameterCandidateWithStringSuggestions : ScalarParameterCandidate
    {
        private readonly IEnumerable<ICandidate> m_StringLiteralCandidates;

        /// <summary>
        /// colOrder is a short here and is widened to int for the base constructor.
        /// </summary>
        public ScalarParameterCandidateWithStringSuggestions(string name, IEnumerable<ICandidate> stringLiteralCandidates, IDataType datatype, IParameterHolder owner, bool isOutput, IScalarDataTypeSize scalarDataTypeSize, short colOrder)
            : base(name, datatype, owner, isOutput, scalarDataTypeSize, colOrder)
        {
            // The sequence is kept by reference and not copied, so a lazy sequence is evaluated
            // again on each read.
            this.m_StringLiteralCandidates = stringLiteralCandidates;
        }

        public override IEnumerable<ICandidate> ParameterCandidates
        {
            get { return m_StringLiteralCandidates; }
        }
    }
}
