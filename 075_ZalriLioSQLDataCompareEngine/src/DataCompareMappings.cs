/*
 * Specializes the generic mapping base for data comparison by fixing its context type to
 * EngineDataCompareOptions, exposing that context as Options, and routing string preparation
 * through the mapping settings held in those options.
 */
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataCompare.Engine
{
    public abstract class DataCompareMappings<T> : Mappings<T, EngineDataCompareOptions> where T : class, IDatabaseObject
    {
        protected DataCompareMappings()
        {
        }

        protected DataCompareMappings(PrepareStringDelegate<T, EngineDataCompareOptions> prepareStringDelegate)
            : base(prepareStringDelegate)
        {
        }

        protected DataCompareMappings(Mappings<T, EngineDataCompareOptions> mappings)
            : base(mappings)
        {
        }

        /// <summary>
        /// Hides the inherited Options member and reads and writes the base Context instead, so
        /// both names always refer to the same options object.
        /// </summary>
        public new EngineDataCompareOptions Options
        {
            get
            {
                return base.Context;
            }
            set
            {
                base.Context = value;
            }
        }

        internal static string PrepareString(T element, bool isComparand, EngineDataCompareOptions options)
        {
            return EngineDataCompareOptions.PrepareString(options.MappingOptions, element, isComparand);
        }
    }
}
