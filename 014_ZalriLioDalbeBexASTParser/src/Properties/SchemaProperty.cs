/*
 * A single shared instance; any SchemaProperty equals any other and all share one constant hash,
 * so it works as a marker.
 */
namespace ZalriLio.DalbeBex.ASTParser.Properties
{
    public sealed class SchemaProperty : Property
    {
        private SchemaProperty()
        {
        }

        public static SchemaProperty Value { get; } = new SchemaProperty();

        public override bool Equals(object obj)
        {
            return obj is SchemaProperty;
        }

        public override int GetHashCode()
        {
            return -1092698402;
        }
    }
}
