/*
 * Base property type; GroupIdentifier is null unless a subclass overrides it.
 */
namespace ZalriLio.DalbeBex.ASTParser.Properties
{
    public class Property
    {
        public virtual object GroupIdentifier => null;
    }
}
