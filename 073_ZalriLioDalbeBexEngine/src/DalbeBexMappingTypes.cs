using System;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Extensions for mappings between tables
    /// </summary>
    public static class DalbeBexTableMappingExtensions
    {
        /// <summary>
        /// Get the field mappings associated with this table mapping
        /// </summary>
        public static DalbeBexFieldMappings GetFieldMappings(this Mapping<ViewTableSuperClass> mapping)
        {
            // Mappings that are not already DalbeBexTableMapping get a new wrapper each call.
            // Field mappings for those mappings are therefore not kept between calls.
            var typedMapping = mapping as DalbeBexTableMapping ?? new DalbeBexTableMapping(mapping.Obj1, mapping.Obj2, DalbeBexTableMappingStatus.Success, false, true);
            return typedMapping.FieldMappings;
        }
    }

    /// <summary>
    /// A mapping between two owners
    /// </summary>
    [Obsolete("Please use Mapping<IOwner> instead", true)]
    public class DalbeBexOwnerMapping : Mapping<IOwner>
    {
        /// <summary>
        /// The copy constructor is used by Clone, so a clone keeps the derived type.
        /// </summary>
        protected DalbeBexOwnerMapping(Mapping<IOwner> copy) : base(copy)
        {
        }

        public DalbeBexOwnerMapping(IOwner obj1, IOwner obj2) : base(obj1, obj2)
        {
        }

        public override Mapping<IOwner> Clone()
        {
            // Overridden so that cloning does not fall back to a base Mapping<IOwner>.
            return new DalbeBexOwnerMapping(this);
        }
    }
}
