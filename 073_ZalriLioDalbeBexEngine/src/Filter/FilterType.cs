using System.ComponentModel;

namespace ZalriLio.DalbeBex.Engine.Filter {
    /// <summary>
    /// When multiple conditions exist for a filter object, OR is used between all
    /// EQ conditions and NLIKE conditions, whereas AND is used between all NEQ conditions and LIKE conditions.
    /// For example, if a filter object had the following conditions:
    /// EQ Foo
    /// EQ Bar
    /// NEQ Spam
    /// NEQ Eggs
    /// then the objects would be filtered away if:
    /// (name = Foo OR name = Bar) AND (name != Spam AND name != Eggs).
    /// </summary>
    public enum FilterType {
        /// <summary>
        /// Filter out any object which matches the filter object's value
        /// </summary>
        [Description("= 'Condition'")]
        EQ,

        /// <summary>
        /// Filter out any object which does not match the filter object's value
        /// </summary>
        [Description("!= 'Condition'")]
        NEQ,

        /// <summary>
        /// Filter out any object which doesn't match the filter object's wildcard value
        /// </summary>
        [Description("LIKE 'Condition'")]
        LIKE,

        /// <summary>
        /// Filter out any object which matches the filter object's wildcard value
        /// </summary>
        [Description("NOT LIKE 'Condition'")]
        NLIKE
    }
}
