/*
 * Describes a scalar SQL type size that has a length only. Precision and Scale are fixed at -1,
 * and equality and hashing look at Length alone.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public class ScalarDataTypeWithLength : IScalarDataTypeSize, IEquatable<IScalarDataTypeSize>
    {
        public short Length { get; }
        public short Precision { get => -1; }
        public short Scale { get => -1; }

        public ScalarDataTypeWithLength(short length)
        {
            Length = length;
        }

        public bool Equals(IScalarDataTypeSize other)
        {
            return Length == other.Length;
        }

        public override bool Equals(object obj)
        {
            // Only an object of exactly this runtime type can be equal here. The typed Equals, by
            // contrast, accepts any IScalarDataTypeSize and compares Length alone.
            if (obj == null || obj.GetType() != GetType()) return false;
            return Equals((IScalarDataTypeSize)obj);
        }

        public override int GetHashCode()
        {
            // The short widens to an int, so equal lengths give equal hashes, which matches
            // Equals.
            return Length;
        }
    }
}
