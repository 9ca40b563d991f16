namespace ZalriLio.Oracle.Common.Datatypes
{
    /// <summary>
    /// CHAR, NCHAR, VARCHAR2 and NVARCHAR2. CharLength tells that Length counts characters
    /// rather than bytes.
    /// </summary>
    public sealed class Character : Datatype
    {
        internal Character(OracleType oracleType, int length, bool charLength)
            : base(oracleType)
        {
            Length = length;
            CharLength = charLength;
        }

        public bool CharLength { get; }

        public override bool HasGreaterOrEqualRangeThan(Datatype other)
        {
            return Length >= other.Length;
        }
    }
}
