/*
 * A single shared instance; every ResolverProperty equals every other and all share one constant
 * hash, so it works as a marker.
 */
namespace ZalriLio.DalbeBex.ASTParser.Properties
{
    public sealed class ResolverProperty : Property
    {
        private ResolverProperty()
        {
        }

        public static ResolverProperty Value { get; } = new ResolverProperty();

        public override bool Equals(object obj)
        {
            return obj is ResolverProperty;
        }

        public override int GetHashCode()
        {
            return 197988916;
        }
    }
}
