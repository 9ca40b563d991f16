/*
 * Reports whether a completion candidate is a built-in scalar data type; any candidate that is not
 * an IScalarDataType yields false.
 */
using System.Diagnostics;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
    public static class DataTypeHelpers
    {
        public static bool IsBuiltInDataType(ICandidate potential)
        {
            // Debug builds assert that callers only pass data types.
            Debug.Assert(potential is IDataType);
            var scalarDataType= potential as IScalarDataType;
            return scalarDataType != null && scalarDataType.IsBuiltInDataType;
        }
    }
}
