/*
 * Maps schema and object names through one fixed dictionary. The sealed subclass also drops the
 * schema from the fully qualified names it builds. Schema lookups and name lookups read the same
 * table, and surrounding double quotes are stripped from keys, values and lookup arguments alike.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public class DictionaryObjectMapper : ObjectMapper
    {
        private readonly IDictionary<string, string> m_Mappings;
        public DictionaryObjectMapper(IDictionary<string, string> mappings)
        {
            // Quotes are trimmed once here, so an entry "\"HR\"" → "HR2" is stored as HR → HR2 and
            // matches lookups for both HR and "\"HR\"". Two keys that become equal after trimming
            // make ToDictionary throw.
            m_Mappings = mappings.ToDictionary(x => x.Key.Trim('"'), x => x.Value.Trim('"'));
        }

        public override bool IsMappedSchema(string schema)
        {
            return null != schema && m_Mappings.ContainsKey(schema.Trim('"'));
        }

        public override string GetMappedSchema(string schema)
        {
            string result = null;
            // A null schema returns null. An unmapped schema comes back exactly as passed, quotes
            // included.
            if (null != schema && !m_Mappings.TryGetValue(schema.Trim('"'), out result))
                result = schema;
            return result;
        }

        public override string GetMappedName(string name)
        {
            string result;
            if (!m_Mappings.TryGetValue(name.Trim('"'), out result))
                result = name;
            return result;
        }
    }

    public sealed class SchemaRemovingObjectMapper : DictionaryObjectMapper
    {
        public SchemaRemovingObjectMapper(IDictionary<string, string> mappings) : base(mappings)
        {
        }

        /// <summary>
        /// The schema argument is ignored. Only the name is qualified, whatever the dictionary
        /// holds.
        /// </summary>
        public override string GetMappedFQN(string schema, string name)
        {
            return name.QualifyName();
        }

        public override string GetMappedFQN(ISchemaObject obj)
        {
            return obj.Name.QualifyName();
        }
    }
}
