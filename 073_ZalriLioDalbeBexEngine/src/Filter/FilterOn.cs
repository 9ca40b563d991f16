using System.ComponentModel;

namespace ZalriLio.DalbeBex.Engine.Filter {
    /// <summary>
    /// Indicates whether a filter targets an object's name or schema
    /// </summary>
    public enum FilterOn {
        /// <summary>
        /// When set, the filter applies to an object's name
        /// </summary>
        [Description("Object Name")]
        Name,

        /// <summary>
        /// When set, the filter applies to an object's schema
        /// </summary>
        [Description("Schema")]
        Schema
    }
}
