/*
 * Holds a size made of precision and scale, with Length fixed at -1. Equals(object) requires the
 * exact same runtime type, while the interface overload compares only precision and scale. The
 * hash mixes the two as (precision hash * 397) xor scale hash.
 */
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using System;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public class ScalarDataTypeWithPrecisionAndScale : IScalarDataTypeSize, IEquatable<IScalarDataTypeSize>
    {
        public short Length => -1;
        public short Precision { get; }
        public short Scale { get; }

        public ScalarDataTypeWithPrecisionAndScale(short precision, short scale)
        {
            Precision = precision;
            Scale = scale;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
                return false;

            return Equals((IScalarDataTypeSize)obj);
        }

        public override int GetHashCode()
        {
            return Precision.GetHashCode() * 397 ^ Scale.GetHashCode();
        }

        public bool Equals(IScalarDataTypeSize other)
        {
            return Precision == other.Precision && Scale == other.Scale;
        }
    }
}
