/*
 * Obsolete owner mapping that only wraps Mapping<IOwner>; any use is a compile error, and Clone
 * goes through the copy constructor.
 */
using System;
using ZalriLio.DalbeBex.Engine;


namespace ZalriLio.SQLDataCompare.Engine
{ 
    [Obsolete("Please use Mapping<IOwner> instead", true)]
    public class SchemaMapping : Mapping<IOwner>
    {
        public SchemaMapping(IOwner obj1, IOwner obj2) : base(obj1, obj2) {}

        public SchemaMapping(Mapping<IOwner> copy) : base(copy) {}

        public override Mapping<IOwner> Clone()
        {
            return new SchemaMapping(this);
        }

    }
}
