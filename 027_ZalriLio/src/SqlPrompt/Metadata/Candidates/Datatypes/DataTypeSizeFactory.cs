using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes
{
    /// <summary>
    /// Picks the size kind a type takes: a length (char, binary families), precision and scale
    /// (decimal, numeric), or fractional-seconds precision (time, datetime2, datetimeoffset, which
    /// the catalog holds as the scale). Other types get a size whose parts are all -1.
    /// </summary>
    public class DataTypeSizeFactory
    {
        public IScalarDataTypeSize GetDatatypeSize(string typeName, short length, short precision, short scale)
        {
            var sqlType = Datatype.GetSqlType(typeName);
            if (Datatype.TypeHasLength(sqlType))
            {
                return new ScalarDataTypeWithLength(length);
            }
            if (Datatype.TypeHasPrecisionAndScale(sqlType))
            {
                return new ScalarDataTypeWithPrecisionAndScale(precision, scale);
            }
            if (Datatype.TypeHasPrecisionOnly(sqlType))
            {
                return new ScalarDataTypeWithPrecisionOnly(scale);
            }
            return new ScalarDataTypeWithLength(-1);
        }
    }
}
