/*
 * A named data type candidate that supplies default text for parameters and inserts. It also
 * reports whether it is parametrizable, built in and comparable.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    public interface IScalarDataType : IDataType, ICandidate, IEquatable<ICandidate>
    {
        string ParameterDefault { get; }
        string InsertDefault { get; }

        bool Parametrizable { get; }
        bool IsBuiltInDataType { get; }
        bool IsComparable { get; }
    }
}
