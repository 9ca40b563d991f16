using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    /// <summary>
    /// Base for name mappers. A subclass supplies schema and name lookups, and this class builds
    /// fully qualified names from them. The schema is substituted only when IsMappedSchema reports
    /// it as mapped. The object name is never passed through GetMappedName here.
    /// </summary>
    public abstract class ObjectMapper : IObjectMapper
    {
        public string GetMappedFQN(IColumn obj)
        {
            // The parent goes through the virtual ISchemaObject overload, so a subclass that
            // changes table FQNs also changes how columns are prefixed.
            return string.Format("{0}.{1}", GetMappedFQN(obj.Parent), obj.Name.QualifyName());
        }

        public virtual string GetMappedFQN(string schema, string name)
        {
            return StringUtils.BuildFullyQualifiedName(IsMappedSchema(schema) ? GetMappedSchema(schema) : schema, name);
        }

        public abstract bool IsMappedSchema(string schema);
        public abstract string GetMappedSchema(string schema);
        public abstract string GetMappedName(string name);

        public string GetMappedSchema(ISchemaObject obj)
        {
            return GetMappedSchema(obj.Schema);
        }

        public virtual string GetMappedFQN(ISchemaObject obj)
        {
            return GetMappedFQN(obj.Schema, obj.Name);
        }
    }
}
