/*
 * Carries the scripting options, the target database version and a name mapper, and exposes them
 * to the scripters through one object. Mapping calls are delegated to the wrapped mapper. When
 * ExcludeTargetSchemaName is set, the FQN overloads drop the schema and qualify only the name, or
 * table.column for columns. The name-choice hooks return false here and can be overridden.
 */
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;
using System;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public class ScriptInformation : IScriptInformation, IObjectMapper
    {
        private readonly ObjectModel.Options m_Options;
        private readonly IObjectMapper m_Mapper;
        private readonly DatabaseVersion m_Version;
        /// <summary>
        /// Without an explicit mapper, names and schemas are scripted exactly as they are in the
        /// model.
        /// </summary>
        public ScriptInformation(ObjectModel.Options options, DatabaseVersion targetVersion, bool useConstraintDefWithTableDef)
            : this(options, new IdentitySchemaMapper(), targetVersion, useConstraintDefWithTableDef)
        {
        }

        public ScriptInformation(ObjectModel.Options options, IObjectMapper mapper, DatabaseVersion targetVersion, bool useConstraintDefWithTableDef)
        {
            // The mapper is required because every mapping method delegates to it without checking
            // for null.
            if (null == mapper) throw new ArgumentNullException("mapper");

            m_Options = options;
            m_Mapper = mapper;
            m_Version = targetVersion;
            UseConstraintDefWithTableDef = useConstraintDefWithTableDef;
        }

        public virtual bool UseSystemConstraintName(string fqn)
        {
            return false;
        }

        /// <summary>
        /// IndexScripter asks this with the index's mapped FQN. Returning true makes it script a
        /// generated temporary name.
        /// </summary>
        public virtual bool UseGeneratedNameForIndex(string fqn)
        {
            return false;
        }

        public DatabaseVersion TargetDatabaseVersion
        {
            get { return m_Version; }
        }

        public ObjectModel.Options Options
        {
            get { return m_Options; }
        }

        public bool UseConstraintDefWithTableDef { get; }

        public string GetMappedFQN(IColumn obj)
        {
            if(!Options[Option.ExcludeTargetSchemaName])
                return m_Mapper.GetMappedFQN(obj);
            // With the schema excluded, a column renders as its parent's name and its own name,
            // each qualified, joined by a dot.
            return obj.Parent.Name.QualifyName() + "." + obj.Name.QualifyName();
        }

        public string GetMappedFQN(string schema, string name)
        {
            if(!Options[Option.ExcludeTargetSchemaName])
                return m_Mapper.GetMappedFQN(schema, name);            
            return name.QualifyName();
        }

        public bool IsMappedSchema(string schema)
        {
            return m_Mapper.IsMappedSchema(schema);
        }

        public string GetMappedSchema(string schema)
        {
            return m_Mapper.GetMappedSchema(schema);
        }

        public string GetMappedName(string name)
        {
            return m_Mapper.GetMappedName(name);
        }

        /// <summary>
        /// Unlike the FQN overloads, this ignores ExcludeTargetSchemaName and always returns the
        /// mapper's schema.
        /// </summary>
        public string GetMappedSchema(ISchemaObject obj)
        {
            return m_Mapper.GetMappedSchema(obj);
        }

        public string GetMappedFQN(ISchemaObject obj)
        {
            if(!Options[Option.ExcludeTargetSchemaName])
                return m_Mapper.GetMappedFQN(obj);
            return obj.Name.QualifyName();
        }
    }
}
