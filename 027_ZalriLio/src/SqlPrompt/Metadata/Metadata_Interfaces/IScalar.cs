/*
 * Pairs a scalar data type with its size in length, precision and scale.
 */
namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    public interface IScalar
    {
        IScalarDataType DataType { get; }
        IScalarDataTypeSize ScalarDataTypeSize { get; }
    }
}
