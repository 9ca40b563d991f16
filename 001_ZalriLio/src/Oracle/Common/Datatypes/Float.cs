namespace ZalriLio.Oracle.Common.Datatypes
{
    /// <summary>
    /// FLOAT with its binary precision (126 when none is given).
    /// </summary>
    public sealed class Float : Datatype
    {
        internal Float(int precision)
            : base(OracleType.Float)
        {
            Precision = precision;
        }

        public int Precision { get; }

        public override bool HasGreaterOrEqualRangeThan(Datatype other)
        {
            return Precision >= ((Float)other).Precision;
        }
    }
}
