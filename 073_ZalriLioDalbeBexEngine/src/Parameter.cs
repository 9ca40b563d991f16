using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A parameter (or, with an empty name, the return value) of a procedure, function or
    /// partition function.
    /// </summary>
    public sealed class Parameter
    {
        internal Parameter(string name, Database database)
        {
            Name = name;
            Database = database;
        }

        internal Parameter(NullableBinaryReader reader)
        {
            Name = reader.ReadString();
            Ordinal = reader.ReadInt32();
            SqlType = (SqlType)reader.ReadSByte();
            TypeName = reader.ReadString();
            TypeSchemaName = reader.ReadString();
            DefinedSize = reader.ReadInt32();
            Precision = reader.ReadInt32();
            Scale = reader.ReadInt32();
            IsOutput = reader.ReadBoolean();
            HasDefaultValue = reader.ReadBoolean();
            DefaultValue = reader.ReadString();
            XmlDocument = reader.ReadBoolean();
            XmlCollectionFromDeserialization = reader.ReadString();
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(Name);
            writer.Write(Ordinal);
            writer.Write((sbyte)SqlType);
            writer.Write(TypeName);
            writer.Write(TypeSchemaName);
            writer.Write(DefinedSize);
            writer.Write(Precision);
            writer.Write(Scale);
            writer.Write(IsOutput);
            writer.Write(HasDefaultValue);
            writer.Write(DefaultValue);
            writer.Write(XmlDocument);
            // The collection is stored by name and found again once the whole model is read.
            writer.Write(XmlSchemaCollection != null ? XmlSchemaCollection.FullyQualifiedName : XmlCollectionFromDeserialization);
        }

        /// <summary>
        /// Resolves the XML schema collection named in scripts or a snapshot.
        /// </summary>
        internal void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            if (XmlCollectionFromDeserialization != null && database != null && database.XmlSchemaCollections != null)
            {
                foreach (var collection in database.XmlSchemaCollections)
                {
                    if (string.Equals(collection.FullyQualifiedName, XmlCollectionFromDeserialization,
                        database.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
                    {
                        XmlSchemaCollection = collection;
                        break;
                    }
                }
            }
        }

        public Database Database { get; private set; }
        public string Name { get; private set; }
        public int Ordinal { get; internal set; }
        public SqlType SqlType { get; internal set; }
        public string TypeName { get; internal set; }
        public string TypeSchemaName { get; internal set; }
        public int DefinedSize { get; internal set; }
        public int Precision { get; internal set; }
        public int Scale { get; internal set; }
        public bool IsOutput { get; internal set; }
        public bool HasDefaultValue { get; internal set; }
        public string DefaultValue { get; internal set; }

        /// <summary>
        /// True for xml(DOCUMENT ...), false for xml(CONTENT ...) or untyped xml.
        /// </summary>
        public bool XmlDocument { get; internal set; }

        internal string XmlCollectionFromDeserialization { get; set; }
        public XmlSchemaCollection XmlSchemaCollection { get; internal set; }

        /// <summary>
        /// [schema].[type] for user and CLR types; the plain type name for system types.
        /// </summary>
        public string FullyQualifiedTypeName
        {
            get { return TypeSchemaName == null ? TypeName : Utils.BuildFullyQualifiedName(TypeSchemaName, TypeName); }
        }

        /// <summary>
        /// Same type, size, direction and default. The name counts too: callers compare
        /// parameters by position.
        /// </summary>
        public bool Equals(Parameter other, Options options)
        {
            if (other == null)
                return false;
            return Utils.IdenticalStrings(Name, other.Name, options) &&
                   SqlType == other.SqlType &&
                   Utils.IdenticalStrings(TypeName, other.TypeName, options) &&
                   Utils.IdenticalStrings(TypeSchemaName, other.TypeSchemaName, options) &&
                   (!SqlType.HasLength() || DefinedSize == other.DefinedSize) &&
                   (!SqlType.HasPrecision() || Precision == other.Precision) &&
                   (!SqlType.HasScale() || Scale == other.Scale) &&
                   IsOutput == other.IsOutput &&
                   HasDefaultValue == other.HasDefaultValue &&
                   string.Equals(DefaultValue, other.DefaultValue, StringComparison.Ordinal) &&
                   XmlDocument == other.XmlDocument &&
                   Utils.IdenticalStrings(XmlCollectionName, other.XmlCollectionName, options);
        }

        private string XmlCollectionName
        {
            get { return XmlSchemaCollection != null ? XmlSchemaCollection.FullyQualifiedName : XmlCollectionFromDeserialization; }
        }

        public override string ToString()
        {
            return Name + " " + FullyQualifiedTypeName;
        }
    }

    /// <summary>
    /// The parameters of one module, in ordinal order.
    /// </summary>
    public sealed class Parameters : IEnumerable<Parameter>
    {
        private readonly List<Parameter> m_Parameters = new List<Parameter>();

        internal Parameters()
        {
        }

        internal Parameters(NullableBinaryReader reader)
        {
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                m_Parameters.Add(new Parameter(reader));
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(m_Parameters.Count);
            foreach (var parameter in m_Parameters)
                parameter.Serialize(writer);
        }

        internal void PatchUpAfterDeserialization(Database database)
        {
            foreach (var parameter in m_Parameters)
                parameter.PatchUpAfterDeserialization(database);
        }

        /// <summary>
        /// Puts the parameter at its ordinal; a later parameter with the same ordinal replaces it.
        /// </summary>
        internal void Add(Parameter parameter, int ordinal)
        {
            parameter.Ordinal = ordinal;
            int index = m_Parameters.FindIndex(p => p.Ordinal >= ordinal);
            if (index < 0)
                m_Parameters.Add(parameter);
            else if (m_Parameters[index].Ordinal == ordinal)
                m_Parameters[index] = parameter;
            else
                m_Parameters.Insert(index, parameter);
        }

        public int Count
        {
            get { return m_Parameters.Count; }
        }

        public Parameter this[int index]
        {
            get { return m_Parameters[index]; }
        }

        /// <summary>
        /// Same count and each parameter equal to the one in the same position.
        /// </summary>
        internal bool Equals(Parameters other, Options options)
        {
            if (other == null || other.Count != Count)
                return false;
            for (int i = 0; i < Count; i++)
            {
                if (!m_Parameters[i].Equals(other.m_Parameters[i], options))
                    return false;
            }
            return true;
        }

        public IEnumerator<Parameter> GetEnumerator()
        {
            return m_Parameters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
