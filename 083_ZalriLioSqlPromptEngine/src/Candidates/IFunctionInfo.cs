/*
 * Adds a function's kind, metadata object, name and returned column candidates to the
 * parameter-holder contract.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public interface IFunctionInfo : IParameterHolderInfo
    {
        FunctionType FunctionType { get; }
        Function Function { get; }
        IList<ICandidate> ReturnColumns { get; }
        string Name { get; }
    }
}
