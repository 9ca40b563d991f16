using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// A column of table one paired with a column of table two (either may be missing), with the
    /// outcome of pairing them.
    /// </summary>
    public class FieldMapping : Mapping<IndexField>
    {
        public FieldMapping(IndexField obj1, IndexField obj2, FieldMappingStatus status)
            : base(obj1, obj2)
        {
            Status = status;
        }

        protected FieldMapping(FieldMapping copy)
            : base(copy)
        {
            Status = copy.Status;
        }

        public FieldMappingStatus Status { get; internal set; }

        /// <summary>
        /// Whether the pair can be part of a comparison key: it compares, and no side present is a
        /// column that SQL Server cannot index (text, ntext, image, xml, CLR or a (max) column).
        /// </summary>
        public bool ValidForMatching
        {
            get { return Status == FieldMappingStatus.Success && CanBeKey(Obj1) && CanBeKey(Obj2); }
        }

        public bool FieldsAreNotNull()
        {
            return Obj1 != null && Obj2 != null;
        }

        private static bool CanBeKey(IndexField indexField)
        {
            if (indexField == null)
                return true;
            switch (TypeMapping.GetSqlType(indexField))
            {
                case TypeMapping.SqlType.Text:
                case TypeMapping.SqlType.NText:
                case TypeMapping.SqlType.Image:
                case TypeMapping.SqlType.Xml:
                case TypeMapping.SqlType.Clr:
                    return false;
                case TypeMapping.SqlType.VarChar:
                case TypeMapping.SqlType.NVarChar:
                case TypeMapping.SqlType.VarBinary:
                    return indexField.Field.DefinedSize != -1;
            }
            return true;
        }

        public override Mapping<IndexField> Clone()
        {
            return new FieldMapping(this);
        }
    }
}
