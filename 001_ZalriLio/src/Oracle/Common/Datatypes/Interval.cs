namespace ZalriLio.Oracle.Common.Datatypes
{
    /// <summary>
    /// INTERVAL YEAR TO MONTH and INTERVAL DAY TO SECOND: Precision is the leading field's
    /// precision, Scale the fractional second precision.
    /// </summary>
    public sealed class Interval : Datatype
    {
        internal Interval(OracleType oracleType, int precision, int scale)
            : base(oracleType)
        {
            Precision = precision;
            Scale = scale;
        }

        public int Precision { get; }

        public int Scale { get; }

        public override bool HasGreaterOrEqualRangeThan(Datatype other)
        {
            var interval = (Interval)other;
            return Precision >= interval.Precision && Scale >= interval.Scale;
        }
    }
}
