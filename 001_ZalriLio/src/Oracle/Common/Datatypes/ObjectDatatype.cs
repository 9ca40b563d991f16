namespace ZalriLio.Oracle.Common.Datatypes
{
    /// <summary>
    /// A user-defined (object) type, named by its schema and name. RealType is false when the
    /// schema is not known (PUBLIC), so the schema does not take part in comparison.
    /// </summary>
    public abstract class ObjectDatatype : Datatype
    {
        protected ObjectDatatype(string typeSchema, string typeName)
            : base(OracleType.Other)
        {
            TypeSchema = typeSchema;
            TypeName = typeName;
            RealType = typeSchema != "PUBLIC";
        }

        public string TypeSchema { get; }

        public string TypeName { get; }

        public bool RealType { get; internal set; }

        public override string ToString()
        {
            return TypeName;
        }
    }
}
