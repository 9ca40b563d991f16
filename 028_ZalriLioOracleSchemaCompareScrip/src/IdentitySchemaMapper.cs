/*
 * Leaves schema and object names unchanged. Because no schema counts as mapped, the base FQN
 * builder uses each schema as given.
 */
namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public class IdentitySchemaMapper : ObjectMapper
    {
        public override bool IsMappedSchema(string schema)
        {
            return false;
        }

        public override string GetMappedSchema(string schema)
        {
            return schema;
        }

        public override string GetMappedName(string name)
        {
            return name;
        }
    }
}
