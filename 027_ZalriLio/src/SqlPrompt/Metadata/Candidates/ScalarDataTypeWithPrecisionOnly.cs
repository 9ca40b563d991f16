/*
 * Holds a size given by precision alone, with Length and Scale both fixed at -1. Equality and the
 * hash use only precision. Equals(object) also requires the exact same runtime type, whereas the
 * interface overload accepts any size with the same precision.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public class ScalarDataTypeWithPrecisionOnly : IScalarDataTypeSize, IEquatable<IScalarDataTypeSize>
    {
        public short Length => -1;
        public short Precision { get; }
        public short Scale => -1;

        public ScalarDataTypeWithPrecisionOnly(short precision)
        {
            Precision = precision;
        }

        public bool Equals(IScalarDataTypeSize other)
        {
            return Precision == other.Precision;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
                return false;

            return Equals((IScalarDataTypeSize)obj);
        }

        public override int GetHashCode()
        {
            return Precision.GetHashCode();
        }
    }
}
