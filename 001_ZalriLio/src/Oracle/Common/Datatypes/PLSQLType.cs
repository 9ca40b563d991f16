namespace ZalriLio.Oracle.Common.Datatypes
{
    /// <summary>
    /// A column of an object type, or a REF to one.
    /// </summary>
    public sealed class PLSQLType : ObjectDatatype
    {
        public PLSQLType(string typeSchema, string typeName)
            : base(typeSchema, typeName)
        {
        }

        public bool Ref { get; internal set; }
    }
}
