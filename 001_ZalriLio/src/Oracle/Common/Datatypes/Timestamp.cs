namespace ZalriLio.Oracle.Common.Datatypes
{
    /// <summary>
    /// TIMESTAMP, with or without (local) time zone; Scale is the fractional second precision.
    /// </summary>
    public sealed class Timestamp : Datatype
    {
        internal Timestamp(OracleType oracleType, int scale)
            : base(oracleType)
        {
            Scale = scale;
        }

        public int Scale { get; }

        public override bool HasGreaterOrEqualRangeThan(Datatype other)
        {
            return Scale >= ((Timestamp)other).Scale;
        }
    }
}
