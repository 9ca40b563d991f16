/*
 * Holds one extended-property row as a bindable component. The constructor copies each column out
 * of the current row of a DatabaseHelperResultSet into read-only fields. The row is then exposed
 * through typed properties and through GetTheValue by name. Subclasses supply the four abstract
 * name properties.
 */
using System;
using System.Text;
using System.Data;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal abstract class SCExtendedPropertyBase : SCCTBBindableComponent
    {
        /// <summary>
        /// Supplied by the caller rather than read from the row.
        /// </summary>
        protected readonly int m_id;
        protected readonly string m_ObjectName;
        protected readonly string m_ObjectOwner;
        protected readonly string m_ObjectType;
        protected readonly int m_smallid;
        protected readonly string m_PropertyName;
        protected readonly object m_PropertyValue;
        protected readonly string m_IndexName;
        protected readonly string m_ParentName;
        protected readonly string m_ParentOwner;
        protected readonly string m_ParentType;
        protected readonly int m__PropertyDataType;
        protected readonly byte m_type;
        /// <summary>
        /// These four values come from subclasses; GetTheValue dispatches to them by name.
        /// </summary>
        internal abstract string UserName { get; }
        internal abstract string UDTName { get; }
        internal abstract string UDTOwner { get; }
        internal abstract string FieldName { get; }

        /// <summary>
        /// The reader must already be positioned on a row. Missing values fall back to null for
        /// strings, 0 for smallid and type, and -1 for __PropertyDataType.
        /// </summary>
        internal SCExtendedPropertyBase(int id, DatabaseHelperResultSet reader)
        {
            m_id = id;
            m_ObjectName = DatabaseHelperResultSet.GetString(reader, "ObjectName", false, null);
            m_ObjectOwner = DatabaseHelperResultSet.GetString(reader, "ObjectOwner", false, null);
            m_ObjectType = DatabaseHelperResultSet.GetString(reader, "ObjectType", false, null);
            m_smallid = DatabaseHelperResultSet.GetInt(reader, "smallid", false, 0);
            m_PropertyName = DatabaseHelperResultSet.GetString(reader, "PropertyName", false, null);
            // Read through the indexer rather than a typed helper, so no fallback value is applied
            // and the result is kept as a plain object.
            m_PropertyValue = reader["PropertyValue"];
            m_IndexName = DatabaseHelperResultSet.GetString(reader, "IndexName", false, null);
            m_ParentName = DatabaseHelperResultSet.GetString(reader, "ParentName", false, null);
            m_ParentOwner = DatabaseHelperResultSet.GetString(reader, "ParentOwner", false, null);
            m_ParentType = DatabaseHelperResultSet.GetString(reader, "ParentType", false, null);
            m_type = DatabaseHelperResultSet.GetByte(reader, "type", false, 0);
            // The -1 fallback is distinct from any real type code, so callers can tell that the
            // column was empty.
            m__PropertyDataType = DatabaseHelperResultSet.GetInt(reader, "__PropertyDataType", false, -1);
        }

        /// <summary>
        /// Protected, yet still readable from outside by asking GetTheValue for "id".
        /// </summary>
        protected int id
        {
            get { return m_id; }
        }

        internal string ObjectName
        {
            get { return m_ObjectName; }
        }

        internal int __PropertyDataType
        {
            get { return m__PropertyDataType; }
        }
        internal string ObjectOwner
        {
            get { return m_ObjectOwner; }
        }

        internal byte type
        {
            get { return m_type; }
        }

        internal string ObjectType
        {
            get { return m_ObjectType; }
        }
        internal int smallid
        {
            get { return m_smallid; }
        }



        internal string PropertyName
        {
            get { return m_PropertyName; }
        }

        internal object PropertyValue
        {
            get { return m_PropertyValue; }
        }

        internal string IndexName
        {
            get { return m_IndexName; }
        }

        internal string ParentName
        {
            get { return m_ParentName; }
        }

        internal string ParentOwner
        {
            get { return m_ParentOwner; }
        }

        internal string ParentType
        {
            get { return m_ParentType; }
        }

        /// <summary>
        /// Maps a property name to its value by exact, case-sensitive string match. For example,
        /// "PropertyName" returns m_PropertyName, while "propertyname" falls through to the
        /// ArgumentException. Names served by the abstract members go to the subclass. saveMe is
        /// set to true for every name that is found.
        /// </summary>
        public override object GetTheValue(string propertyName, out bool saveMe)
        {
            saveMe = true;
            if (propertyName == "id")
                return id;
            else if (propertyName == "ObjectName")
                return ObjectName;
            else if (propertyName == "ObjectOwner")
                return ObjectOwner;
            else if (propertyName == "ObjectType")
                return ObjectType;
            else if (propertyName == "smallid")
                return smallid;
            else if (propertyName == "type")
                return type;
            else if (propertyName == "PropertyName")
                return PropertyName;
            else if (propertyName == "PropertyValue")
                return PropertyValue;
            else if (propertyName == "UserName")
                return UserName;
            else if (propertyName == "UDTName")
                return UDTName;
            else if (propertyName == "UDTOwner")
                return UDTOwner;
            else if (propertyName == "FieldName")
                return FieldName;
            else if (propertyName == "IndexName")
                return IndexName;
            else if (propertyName == "ParentName")
                return ParentName;
            else if (propertyName == "ParentOwner")
                return ParentOwner;
            else if (propertyName == "ParentType")
                return ParentType;
            else if (propertyName == "__PropertyDataType")
                return __PropertyDataType;
            else
                throw new ArgumentException("Property " + propertyName + " not valid!");
        }
    }
}
