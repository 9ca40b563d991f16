/*
 * Describes a column's SQL type: its kind, name, schema, size, precision, scale and XML settings.
 * Equals decides which of these matter from this instance's SqlType. ToString renders the type as
 * SQL text through an extension method.
 */
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;

namespace ZalriLio.DalbeBex.Engine.Model
{
	public class SqlTypeInfo
	{
		#region members
        public SqlType SqlType { get; set; }
	    private string m_TypeName;
        public string TypeName
        {
            get { return m_TypeName; }
            set { m_TypeName = Utils.Intern(value); }
        }

        private string m_TypeSchemaName;
        public string TypeSchemaName
        {
            // An unset or empty schema reads as "sys". The copy constructor goes through this
            // getter, so a null schema becomes "sys" in the copy.
            get { return string.IsNullOrEmpty(m_TypeSchemaName) ? "sys" : m_TypeSchemaName; }
            set { m_TypeSchemaName = Utils.Intern(value); }
        }
        public int DefinedSize { get; set; }
        public int Scale { get; set; }
        public int Precision { get; set; }
        public bool XmlDocument { get; set; }
        public XmlSchemaCollection XmlSchemaCollection { get; set; }

	    public SqlTypeInfo(SqlTypeInfo sqlTypeInfo)
        {
            this.SqlType = sqlTypeInfo.SqlType;
            this.TypeName = sqlTypeInfo.TypeName;
            this.TypeSchemaName = sqlTypeInfo.TypeSchemaName;
            this.DefinedSize = sqlTypeInfo.DefinedSize;
            this.Scale = sqlTypeInfo.Scale;
            this.Precision = sqlTypeInfo.Precision;
            this.XmlDocument = sqlTypeInfo.XmlDocument;
            this.XmlSchemaCollection = sqlTypeInfo.XmlSchemaCollection;
        }

		public SqlTypeInfo()
		{
		}
		#endregion

		public bool Equals(SqlTypeInfo other, Options options)
		{
            var differenceDetected = false;

            // For these kinds the type name tells types apart. For other kinds the SqlType value
            // itself is compared.
            if (this.SqlType == SqlType.Other 
                || this.SqlType == SqlType.SysName 
                || this.SqlType == SqlType.ClrType)
            {
                if (!Utils.IdenticalStrings(this.TypeName, other.TypeName, options))
                    differenceDetected = true;
            }
            else if (this.SqlType != other.SqlType)
            {
                differenceDetected = true;
            }

            //check for change in schema
            if (!Utils.IdenticalStrings(this.TypeSchemaName, other.TypeSchemaName, options))
                differenceDetected = true;

            // Size, precision and scale count only when this instance's SqlType uses them. For
            // example, a type without precision ignores differing Precision values.
            if (this.SqlType.HasLength() && other.DefinedSize != this.DefinedSize)
                differenceDetected = true;
            if (this.SqlType.HasPrecision() && other.Precision != this.Precision)
                differenceDetected = true;
            if (this.SqlType.HasScale() && other.Scale != this.Scale)
                differenceDetected = true;
            if (this.XmlDocument != other.XmlDocument)
                differenceDetected = true;

            // A difference is flagged when only one side has a collection. When both have one,
            // only their names are compared.
            if ((this.XmlSchemaCollection == null) != (other.XmlSchemaCollection == null))
                differenceDetected = true;
            else if (this.XmlSchemaCollection != null && other.XmlSchemaCollection != null)
                if (this.XmlSchemaCollection.Name != other.XmlSchemaCollection.Name)
                    differenceDetected = true;

            return !differenceDetected;
		}

        public override string ToString()
        {
            // The trailing false is passed straight to GetSqlForType along with the stored parts.
            return this.SqlType.GetSqlForType(this.TypeName, this.XmlSchemaCollection, this.XmlDocument, this.Precision, this.Scale, this.DefinedSize, false);
        }
    }
}
