/*
 * Defines a Property subclass with no state or behaviour of its own; both constructors have empty
 * bodies, so the three-argument one ignores all its arguments.
 */
namespace ZalriLio.DalbeBex.ASTParser.Properties
{
    using ZalriLio.DalbeBex.ASTParser.Resolvers;
    using ZalriLio.DalbeBex.ASTParser.Syntax;
    using System;

    public class NewObjectProperty : Property
    {
        public NewObjectProperty()
        {
        }

        [Obsolete("Please use the no-args constructor as the constructor arguments are unused")]
        public NewObjectProperty(ISqlObject newObject, Element definition, bool isSpeculative)
        {
        }
    }
}
