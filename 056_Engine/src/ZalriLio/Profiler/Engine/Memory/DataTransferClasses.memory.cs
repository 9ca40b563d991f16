/*
 * Enumerates object difference outcomes, including NotCalculated when no comparison was made.
 */
using System;

namespace ZalriLio.Profiler.Engine.Memory {
    public enum ObjectDifferenceType {
        Equals,
        Created,
        Deleted,
        ModifiedDirectly,
        ModifiedIndirectly,
        NotCalculated
    }
}
