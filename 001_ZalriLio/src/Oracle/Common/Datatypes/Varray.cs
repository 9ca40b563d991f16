namespace ZalriLio.Oracle.Common.Datatypes
{
    /// <summary>
    /// A VARRAY column.
    /// </summary>
    public sealed class Varray : ObjectDatatype
    {
        public Varray(string typeSchema, string typeName)
            : base(typeSchema, typeName)
        {
        }
    }
}
