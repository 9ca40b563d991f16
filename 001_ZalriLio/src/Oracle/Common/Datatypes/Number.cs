namespace ZalriLio.Oracle.Common.Datatypes
{
    /// <summary>
    /// NUMBER; a null precision is NUMBER without a precision (38 digits), a null scale is a
    /// floating scale.
    /// </summary>
    public sealed class Number : Datatype
    {
        internal Number(int? precision, int? scale)
            : base(OracleType.Number)
        {
            Precision = precision;
            Scale = scale;
        }

        public int? Precision { get; }

        public int? Scale { get; }

        public override bool HasGreaterOrEqualRangeThan(Datatype other)
        {
            var number = (Number)other;
            if (Precision == null && Scale == null)
            {
                return true;
            }
            if (number.Precision == null && number.Scale == null)
            {
                return false;
            }
            int scale = Scale ?? 0, otherScale = number.Scale ?? 0;
            return (Precision ?? 38) - scale >= (number.Precision ?? 38) - otherScale && scale >= otherScale;
        }
    }
}
