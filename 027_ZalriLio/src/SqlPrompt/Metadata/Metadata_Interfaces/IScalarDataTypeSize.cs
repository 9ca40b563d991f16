/*
 * Holds length, precision and scale as shorts, and compares for equality with another size.
 */
using System;

namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    public interface IScalarDataTypeSize : IEquatable<IScalarDataTypeSize>
    {
        short Length { get; }
        short Precision { get; }
        short Scale { get; }
    }
}
